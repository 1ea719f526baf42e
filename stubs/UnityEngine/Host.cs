// Stand-in for the Unity engine: the host's side of the player (scene table, frames, reset, and the typed input: tap, drag, key, type, call, screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		static Host() => Reset();

		public static void Reset()
		{
			foreach (GameObject root in SceneManager.AllRoots(false))
				Runtime.DestroyNow(root);
			Runtime.Reset();
			SceneManager.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			WWW.Reset();
			Networking.UnityWebRequest.Reset();
			AssetBundle.Reset();
			Application.Reset();
			Input.s_mousePosition = Vector3.zero;
			Input.s_keyFrame = -1;
		}

		public static void AddResourceFolder(string path) => Resources.s_folders.Add(path);

		public static void RegisterScene(string name, Type rootType) => SceneManager.Register(name, new List<PrefabEntry> { new PrefabEntry { path = "", typeName = rootType.FullName } });

		public static bool RegisterScene(string name, string rootTypeName)
		{
			Type t = TypeResolver.Find(rootTypeName);
			if (t == null || !typeof(Component).IsAssignableFrom(t))
				return false;
			RegisterScene(name, t);
			return true;
		}

		public static List<string> RegisterScenes(string table)
		{
			var scenes = new Dictionary<string, List<PrefabEntry>>();
			var order = new List<string>();
			foreach (PrefabEntry e in Prefab.Parse(table, "scene table"))
			{
				int slash = e.path.IndexOf('/');
				string scene = slash < 0 ? e.path : e.path.Substring(0, slash);
				if (scene.Length == 0 || (e.typeName.Length > 0 && TypeResolver.Find(e.typeName) == null))
					continue;
				if (!scenes.ContainsKey(scene))
				{
					if (slash >= 0 || e.typeName.Length == 0)
						continue;
					scenes[scene] = new List<PrefabEntry>();
					order.Add(scene);
				}
				e.path = slash < 0 ? "" : e.path.Substring(slash + 1);
				scenes[scene].Add(e);
			}
			foreach (string scene in order)
				SceneManager.Register(scene, scenes[scene]);
			return order;
		}

		public static bool IsSceneRegistered(string name) => SceneManager.IsRegistered(name);

		public static void RunFrame() => Runtime.RunFrame();

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
				Runtime.RunFrame();
		}

		public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / Runtime.FrameSeconds - 1e-6));

		public static GameObject Find(string name, Func<GameObject, bool> hit = null)
		{
			foreach (GameObject root in SceneManager.AllRoots(true))
			{
				GameObject found = GameObject.FindActive(root, name, hit);
				if (found != null)
					return found;
			}
			return null;
		}

		public static string Tap(string name)
		{
			GameObject go = Find(name, g => g.GetComponent<Graphic>()?.raycastTarget != false) ?? FindShowing(name);
			if (go == null)
				return "no active object named " + name;
			Collider collider = go.GetComponentInChildren<Collider>();
			Camera camera = collider != null ? Array.Find(go.transform.root.GetComponentsInChildren<Camera>(), c => c.enabled) : null;
			if (camera != null)
			{
				Vector2 point = camera.WorldToScreenPoint(collider.transform.TransformPoint(collider.Center));
				Guard(() => EventSystem.Tap(EventSystem.GraphicAt(point) ?? collider.gameObject, point));
				return "tapped " + PathOf(go) + " at " + point;
			}
			Guard(() => EventSystem.Tap(go));
			return "tapped " + PathOf(go);
		}

		/// <summary>The first active object whose Text shows exactly this text: what a player sees and taps.</summary>
		static GameObject FindShowing(string text)
		{
			foreach (GameObject root in SceneManager.AllRoots(true))
				foreach (Transform t in root._transform.Walk())
				{
					if (!t._gameObject.activeInHierarchy)
						continue;
					Text label = t._gameObject.GetComponent<Text>();
					if (label != null && label.enabled && label.text == text)
						return t._gameObject;
				}
			return null;
		}

		public static string Drag(string name, float dx, float dy)
		{
			GameObject go = Find(name);
			if (go == null)
				return "no active object named " + name;
			Guard(() => EventSystem.Drag(go, new Vector2(dx, dy), 10, Runtime.RunFrame));
			return "dragged " + PathOf(go);
		}

		public static string Type(string name, string text)
		{
			GameObject go = Find(name);
			InputField field = go != null ? go.GetComponent<InputField>() : null;
			Slider slider = go != null ? go.GetComponent<Slider>() : null;
			if (field == null && slider != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
			{
				Guard(() => slider.value = value);
				return "slid " + PathOf(go) + " to " + slider.value.ToString(CultureInfo.InvariantCulture);
			}
			if (field == null)
				return "no active InputField named " + name;
			Guard(() => field.Type(text));
			return "typed into " + PathOf(go);
		}

		public static string Key(string name)
		{
			if (!Enum.TryParse(name, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key))
				return "no KeyCode named " + name;
			Input.s_key = key;
			Input.s_keyFrame = Runtime.s_frame + 1;
			return "pressed " + key;
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		public static List<string> Call(string method, string name = null)
		{
			var done = new List<string>();
			GameObject named = name != null ? Find(name) ?? FindShowing(name) : null;
			GameObject owner = named;
			while (owner != null && !Array.Exists(owner.GetComponents<MonoBehaviour>(), b => PublicMethod(b.GetType(), method) != null))
				owner = owner._transform._parent?._gameObject;
			foreach (GameObject root in SceneManager.AllRoots(false))
				foreach (Transform t in root._transform.Walk())
				{
					if (!t._gameObject.activeInHierarchy)
						continue;
					foreach (Component c in t._gameObject._components.ToArray())
					{
						if (!(c is MonoBehaviour) || c._destroyed)
							continue;
						MethodInfo m = PublicMethod(c.GetType(), method);
						if (m == null || !TryArgument(m, name, named, out object[] args))
							continue;
						if (args.Length == 0 && name != null && t._gameObject != (owner ?? named))
							continue;
						Runtime.Call(c, m, args);
						done.Add(c.GetType().Name + "." + method + " on " + PathOf(t._gameObject));
					}
				}
			return done;
		}

		static MethodInfo PublicMethod(Type type, string name)
		{
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
				if (m.Name == name && m.DeclaringType.Assembly != typeof(Host).Assembly && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					return m;
			return null;
		}

		static bool TryArgument(MethodInfo m, string name, GameObject named, out object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			args = new object[ps.Length];
			if (ps.Length == 0)
				return true;
			Type p = ps[0].ParameterType;
			if (p == typeof(GameObject))
				args[0] = named;
			else if (typeof(Component).IsAssignableFrom(p))
				args[0] = named != null ? named.GetComponent(p) : null;
			else if (name != null && (p == typeof(string) || p.IsPrimitive || p.IsEnum))
				args[0] = p == typeof(string) ? name : p.IsEnum ? Enum.Parse(p, name, true) : Convert.ChangeType(name, p, CultureInfo.InvariantCulture);
			else
				return false;
			return args[0] != null;
		}

		public static List<string> Screen()
		{
			var lines = new List<string>();
			foreach (GameObject root in SceneManager.ActiveRoots())
				foreach (Transform t in root._transform.Walk())
				{
					GameObject go = t._gameObject;
					if (!go.activeInHierarchy)
						continue;
					foreach (Component c in go._components.ToArray())
					{
						string value = Shown(c);
						if (value != null)
							lines.Add(PathOf(go) + ": " + value);
						foreach (string gui in Gui(c))
							lines.Add(PathOf(go) + ": " + gui);
					}
				}
			return lines;
		}

		static List<string> Gui(Component c)
		{
			var shown = new List<string>();
			if (!(c is MonoBehaviour b) || !b.enabled || c._destroyed)
				return shown;
			MethodInfo m = Runtime.FindMethod(c.GetType(), "OnGUI", null);
			if (m == null || m.GetParameters().Length != 0)
				return shown;
			GUILayout.s_shown = shown;
			try
			{
				Runtime.Call(c, m);
			}
			finally
			{
				GUILayout.s_shown = null;
			}
			return shown;
		}

		static string Shown(Component c)
		{
			if (c is Behaviour b && !b.enabled)
				return null;
			switch (c)
			{
			case InputField f: return "[" + f.text + "]";
			case Text x: return x.text.Length > 0 && x.GetComponentInParent<InputField>() == null ? x.text.Replace("\n", "\\n") : null;
			case Image i: return i.sprite != null ? "<" + i.sprite.name + ">" : null;
			case Toggle g: return g.isOn ? "(on)" : "(off)";
			case Slider s: return "{" + s.value.ToString(CultureInfo.InvariantCulture) + "}";
			case Graphic g when g.GetType().Assembly != typeof(Graphic).Assembly && g.mainTexture != null: return "<" + g.mainTexture.name + ">";
			default: return null;
			}
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go._transform._parent; t != null; t = t._parent)
				path = t.name + "/" + path;
			return path;
		}

		public static void Quit() => Application.Quit();
	}
}
