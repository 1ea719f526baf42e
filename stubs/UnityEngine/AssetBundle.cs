// Stand-in for the Unity engine: AssetBundle, whose art and sound come back as blank placeholders as from Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
		readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		static AssetBundle Open(string name)
		{
			var bundle = new AssetBundle { name = name };
			s_loaded.Add(bundle);
			return bundle;
		}

		public static AssetBundle LoadFromFile(string path) => System.IO.File.Exists(path) ? Open(System.IO.Path.GetFileName(path)) : null;
		public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path);
		public static AssetBundle LoadFromMemory(byte[] binary) => binary == null ? null : Open("");
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc) => LoadFromMemory(binary);
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => Request(LoadFromFile(path));
		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => Request(LoadFromFile(path));
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Request(LoadFromMemory(binary));
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => Request(LoadFromMemory(binary));

		static AssetBundleCreateRequest Request(AssetBundle bundle)
		{
			var request = new AssetBundleCreateRequest { assetBundle = bundle };
			Runtime.AddOperation(request);
			return request;
		}

		public bool Contains(string name) => true;
		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

		public Object LoadAsset(string name, Type type)
		{
			string key = type.FullName + "|" + name;
			if (_assets.TryGetValue(key, out Object found) && found)
				return found;
			if (type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
				return Resources.Load(name, type);
			Object o = Resources.Load(name, type);
			if (o != null)
				_assets[key] = o;
			return o;
		}

		public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
		public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var request = new AssetBundleRequest { asset = LoadAsset(name, type) };
			Runtime.AddOperation(request);
			return request;
		}

		public Object[] LoadAllAssets() => new List<Object>(_assets.Values).ToArray();
		public T[] LoadAllAssets<T>() where T : Object => new T[0];
		public Object[] LoadAllAssets(Type type) => new Object[0];

		public void Unload(bool unloadAllLoadedObjects)
		{
			s_loaded.Remove(this);
			_destroyed = true;
		}

		internal static void Reset() => s_loaded.Clear();
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
