// Stand-in for the Unity engine: Resources (prefab, asset, animator controller and text data files beside the build; blank placeholders for art and sound), ScriptableObject, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		internal static readonly List<string> s_folders = new List<string>();

		static Resources() => Reset();

		internal static void Reset()
		{
			s_cache.Clear();
			s_folders.Clear();
			s_folders.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
		}

		static string FindFile(string path, params string[] extensions)
		{
			for (int i = s_folders.Count - 1; i >= 0; i--)
				foreach (string ext in extensions)
				{
					string file = Path.Combine(s_folders[i], path + ext);
					if (File.Exists(file))
						return file;
				}
			return null;
		}

		static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = (path ?? "").Replace('\\', '/').Trim('/');
			Type type = systemTypeInstance ?? typeof(Object);
			if (typeof(Component).IsAssignableFrom(type))
				return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
			string file;
			if (type.IsAssignableFrom(typeof(GameObject)) && (file = FindFile(path, ".prefab")) != null)
				return Cached(file, () => LoadPrefab(file, LastPart(path)));
			if (type == typeof(GameObject))
				return null;
			if (typeof(RuntimeAnimatorController).IsAssignableFrom(type) && (file = FindFile(path, ".controller")) != null)
				return Cached(file, () => AnimatorControllerData.Load(File.ReadAllText(file), LastPart(path)));
			if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
			{
				if ((file = FindFile(path, ".asset")) != null)
				{
					Object asset = Cached(file, () => LoadAsset(file, type, LastPart(path)));
					return type.IsInstanceOfType(asset) ? asset : null;
				}
				if (type != typeof(Object))
					return null;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				file = FindFile(path, s_textExtensions);
				return file == null ? null : Cached(file, () => LoadText(file, LastPart(path)));
			}
			if (type == typeof(Texture))
				type = typeof(Texture2D);
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
				return null;
			// Any other concrete type gets a blank placeholder, cached per type and path, even
			// when no file exists at the path; Unity returns null for a missing asset.
			return Cached(type.FullName + "|" + path, () =>
			{
				var placeholder = (Object)Serializer.New(type);
				placeholder.name = LastPart(path);
				string data = FindFile(path, ".asset");
				if (data != null)
					Serializer.Apply(placeholder, File.ReadAllText(data), null);
				return placeholder;
			});
		}

		static Object Cached(string key, Func<Object> load)
		{
			if (s_cache.TryGetValue(key, out Object cached) && cached)
				return cached;
			Object result = load();
			if (result != null)
				s_cache[key] = result;
			return result;
		}

		static GameObject LoadPrefab(string file, string name) => Prefab.Build(name, Prefab.Parse(File.ReadAllText(file), file), null);

		static TextAsset LoadText(string file, string name)
		{
			byte[] bytes = File.ReadAllBytes(file);
			return new TextAsset(bytes) { name = name };
		}

		static Object LoadAsset(string file, Type type, string name)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), Serializer.JsonOptions))
			{
				JsonElement root = doc.RootElement;
				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out JsonElement t))
					type = TypeResolver.Find(t.GetString()) ?? type;
				if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
					return null;
				ScriptableObject so = ScriptableObject.CreateRaw(type);
				so.name = name;
				Serializer.Apply(so, root, null);
				ScriptableObject.Awaken(so);
				return so;
			}
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = (path ?? "").Replace('\\', '/').Trim('/');
			var names = new SortedSet<string>(StringComparer.Ordinal);
			foreach (string folder in s_folders)
			{
				string dir = Path.Combine(folder, path);
				if (!Directory.Exists(dir))
					continue;
				foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				{
					string rel = Path.GetRelativePath(folder, f).Replace('\\', '/');
					names.Add(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length));
				}
			}
			var list = new List<Object>();
			foreach (string name in names)
			{
				Object o = Load(name, systemTypeInstance);
				if (o != null && systemTypeInstance.IsInstanceOfType(o))
					list.Add(o);
			}
			return list.ToArray();
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var request = new ResourceRequest(path, type);
			Runtime.AddOperation(request);
			return request;
		}

		/// <summary>
		/// This only queues an operation and unloads nothing, and the cache keeps every loaded
		/// object; Unity frees assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			Runtime.AddOperation(op);
			return op;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		readonly string _path;
		readonly Type _type;
		Object _asset;
		bool _loaded;

		internal ResourceRequest(string path, Type type)
		{
			_path = path;
			_type = type;
		}

		public Object asset
		{
			get
			{
				if (!_loaded)
				{
					_loaded = true;
					_asset = Resources.Load(_path, _type);
				}
				return _asset;
			}
		}

		internal override bool Step()
		{
			_ = asset;
			Finish();
			return true;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateRaw(type);
			Awaken(so);
			return so;
		}

		internal static ScriptableObject CreateRaw(Type type)
		{
			var so = (ScriptableObject)Serializer.New(type);
			Serializer.Fill(so, null);
			return so;
		}

		internal static void Awaken(ScriptableObject so)
		{
			foreach (string message in new[] { "Awake", "OnEnable" })
				for (Type t = so.GetType(); t != typeof(ScriptableObject); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m != null)
					{
						Runtime.Call(so, m);
						break;
					}
				}
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		internal TextAsset(byte[] bytes) { _bytes = bytes; }

		public string text
		{
			get
			{
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}

		public byte[] bytes => _bytes;
		public override string ToString() => text;
	}
}
