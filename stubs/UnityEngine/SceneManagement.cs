// Stand-in for the Unity engine: UnityEngine.SceneManagement, loading the scenes the host registers (scene name -> root components).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Keeps scenes as plain data. LoadScene queues a registered name until ProcessPending runs it,
	/// and LoadSceneAsync loads once its operation steps with activation allowed. Load builds the
	/// registered entries into one root object, after unloading every loaded scene in Single mode.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	internal sealed class SceneData
	{
		static int s_nextHandle;

		internal readonly int handle = ++s_nextHandle;
		internal readonly string name;
		internal readonly int buildIndex;
		internal readonly List<GameObject> roots = new List<GameObject>();
		internal bool isLoaded;
		internal bool unloaded;

		internal SceneData(string name, int buildIndex)
		{
			this.name = name;
			this.buildIndex = buildIndex;
		}
	}

	public struct Scene : IEquatable<Scene>
	{
		readonly SceneData _data;

		internal Scene(SceneData data) { _data = data; }

		internal SceneData data => _data;
		public int handle => _data?.handle ?? 0;
		public string name => _data?.name;
		public bool isLoaded => _data != null && _data.isLoaded;
		public bool IsValid() => _data != null && !_data.unloaded;
		/// <summary>
		/// An invalid default Scene gives an empty array here, where Unity throws an
		/// ArgumentException.
		/// </summary>
		public GameObject[] GetRootGameObjects() => _data == null ? new GameObject[0] : _data.roots.ToArray();

		public bool Equals(Scene other) => _data == other._data;
		public override bool Equals(object other) => other is Scene s && Equals(s);
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, List<PrefabEntry>> s_table = new Dictionary<string, List<PrefabEntry>>();
		static readonly List<string> s_order = new List<string>();
		static readonly List<SceneData> s_loaded = new List<SceneData>();
		static readonly List<(string name, LoadSceneMode mode)> s_pending = new List<(string, LoadSceneMode)>();
		static SceneData s_active;
		static SceneData s_dontDestroy;

		static SceneManager() => Reset();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		internal static void Reset()
		{
			s_table.Clear();
			s_order.Clear();
			s_loaded.Clear();
			s_pending.Clear();
			s_dontDestroy = null;
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
			// The scene present before any load has an empty name and build index -1 here, whereas
			// Unity starts in the first scene of the build.
			s_active = new SceneData("", -1) { isLoaded = true };
			s_loaded.Add(s_active);
		}

		internal static void Register(string name, List<PrefabEntry> entries)
		{
			if (!s_table.ContainsKey(name))
				s_order.Add(name);
			s_table[name] = entries;
		}

		internal static bool IsRegistered(string name) => s_table.ContainsKey(name);

		public static Scene GetActiveScene() => new Scene(s_active);

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData s in s_loaded)
				if (s.name == name)
					return new Scene(s);
			return default;
		}

		static bool Check(string name)
		{
			if (name != null && s_table.ContainsKey(name))
				return true;
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (Check(sceneName))
				s_pending.Add((sceneName, mode));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Check(sceneName))
				return null;
			var op = new SceneLoadOperation(sceneName, mode);
			Runtime.AddOperation(op);
			return op;
		}

		sealed class SceneLoadOperation : AsyncOperation
		{
			readonly string _name;
			readonly LoadSceneMode _mode;

			internal SceneLoadOperation(string name, LoadSceneMode mode)
			{
				_name = name;
				_mode = mode;
			}

			internal override bool Step()
			{
				progress = 0.9f;
				if (!allowSceneActivation)
					return false;
				Load(_name, _mode);
				Finish();
				return true;
			}
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(Scene scene) => UnloadNow(scene.data);

		static bool UnloadNow(SceneData scene)
		{
			if (!CanUnload(scene))
				return false;
			Unload(scene);
			return true;
		}

		static bool CanUnload(SceneData scene)
		{
			if (scene == null || !s_loaded.Contains(scene))
			{
				Debug.LogError("Scene to unload is invalid");
				return false;
			}
			if (s_loaded.Count <= 1)
			{
				Debug.LogWarning("Unloading the last loaded scene " + scene.name + ", is not supported.");
				return false;
			}
			return true;
		}

		internal static void ProcessPending()
		{
			while (s_pending.Count > 0)
			{
				var (name, mode) = s_pending[0];
				s_pending.RemoveAt(0);
				Load(name, mode);
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (SceneData s in s_loaded.ToArray())
					Unload(s);
			var scene = new SceneData(name, s_order.IndexOf(name));
			s_loaded.Add(scene);
			if (mode == LoadSceneMode.Single || s_active == null)
			{
				Scene old = GetActiveScene();
				s_active = scene;
				activeSceneChanged?.Invoke(old, new Scene(scene));
			}
			GameObject root = Prefab.Build(name, s_table[name], null);
			root._scene = scene;
			scene.roots.Add(root);
			scene.isLoaded = true;
			Runtime.Refresh(root);
			sceneLoaded?.Invoke(new Scene(scene), mode);
		}

		static void Unload(SceneData scene)
		{
			if (!s_loaded.Contains(scene))
				return;
			foreach (GameObject go in scene.roots.ToArray())
				Runtime.DestroyNow(go);
			scene.isLoaded = false;
			scene.unloaded = true;
			s_loaded.Remove(scene);
			if (s_active == scene)
				s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
			sceneUnloaded?.Invoke(new Scene(scene));
		}

		internal static void AddRoot(GameObject go)
		{
			if (s_active == null)
			{
				s_active = new SceneData("", -1) { isLoaded = true };
				s_loaded.Add(s_active);
			}
			go._scene = s_active;
			s_active.roots.Add(go);
		}

		internal static void MoveToDontDestroyOnLoad(GameObject go)
		{
			if (s_dontDestroy == null)
				s_dontDestroy = new SceneData("DontDestroyOnLoad", -1) { isLoaded = true };
			if (go._scene == s_dontDestroy)
				return;
			go._scene?.roots.Remove(go);
			go._scene = s_dontDestroy;
			s_dontDestroy.roots.Add(go);
		}

		internal static IEnumerable<GameObject> AllRoots(bool newestFirst)
		{
			var all = new List<GameObject>();
			foreach (SceneData s in s_loaded)
				all.AddRange(s.roots);
			if (s_dontDestroy != null)
				all.AddRange(s_dontDestroy.roots);
			if (newestFirst)
				all.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
			return all;
		}

		internal static IEnumerable<GameObject> ActiveRoots()
		{
			var roots = new List<GameObject>();
			if (s_active != null)
				roots.AddRange(s_active.roots);
			if (s_dontDestroy != null)
				roots.AddRange(s_dontDestroy.roots);
			return roots;
		}
	}
}
