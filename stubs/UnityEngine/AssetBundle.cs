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
		public static AssetBundle LoadFromMemory(byte[] binary) => binary == null ? null : Open("");
		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => Request(LoadFromFile(path));
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => Request(LoadFromMemory(binary));

		static AssetBundleCreateRequest Request(AssetBundle bundle)
		{
			var request = new AssetBundleCreateRequest { assetBundle = bundle };
			Runtime.AddOperation(request);
			return request;
		}

		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

		/// <summary>
		/// Falls back to Resources.Load in this stub, while Unity reads the asset from the bundle
		/// itself.
		/// </summary>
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

		/// <summary>
		/// This stub always returns an empty array, while Unity returns the bundle's assets of type
		/// T.
		/// </summary>
		public T[] LoadAllAssets<T>() where T : Object => new T[0];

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
}
