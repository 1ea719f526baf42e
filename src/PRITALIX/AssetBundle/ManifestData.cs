/*
 * Manifest records describe stored files by CRC, size and update time, and asset bundle records
 * add the bundle name, the main asset and a version. Every field maps to JSON through
 * PropertyProcess. The Base64 helpers move that JSON as text, while files on disk hold it
 * compressed. The list and group types hold many records for lookup.
 */
namespace PRITALIX.AssetBundle
{
	using System;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Checksum, size and time of a stored file. Travels as Base64 of its JSON, or as Base64 of the
	/// compressed JSON.
	/// </summary>
	public class ManifestData : JWData
	{
		protected uint _crc;

		protected long _size;

		protected DateTime _lastUpdateTime;

		public uint crc
		{
			get { return _crc; }
		}

		public long size
		{
			get { return _size; }
		}

		public static string FromBase64String(string str)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(str));
		}

		public static string FromCompressedString(string str)
		{
			return UUCompression.DecompressString(Convert.FromBase64String(str));
		}

		public static T NewWithBase64String<T>(string str) where T : ManifestData, new()
		{
			T data = new T();
			// The ReadJson result is ignored, so decoded text that is not a JSON object still
			// yields a new object with unset fields.
			data.ReadJson(FromBase64String(str));
			return data;
		}

		public static T LoadManifestData<T>(string path) where T : ManifestData, new()
		{
			try
			{
				// Any failure, such as a missing file or bad compressed data, gives null, as does
				// JSON that is not an object.
				return CreateWithJsonString<T>(UUCompression.DecompressString(File.ReadAllBytes(path)));
			}
			catch (Exception)
			{
				return null;
			}
		}

		public string ToBase64String()
		{
			// The JSON is not compressed, so this pairs with NewWithBase64String rather than
			// FromCompressedString.
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(GetJson()));
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("crc", ref _crc, 0u);
			proc.Property("size", ref _size, 0L);
			proc.Property("lastUpdateTime", ref _lastUpdateTime, default(DateTime));
		}
	}

	public class AssetBundleManifestData : ManifestData
	{
		private string _assetBundleName;

		private string _mainAssetName;

		private int _version;

		public string assetBundleName
		{
			get { return _assetBundleName; }
		}

		public string mainAssetName
		{
			get { return _mainAssetName; }
		}

		public int version
		{
			get { return _version; }
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			// The base keys go into the same JSON object as these, so one record stays flat.
			base.PropertyProcess(proc, parent);

			proc.Property("assetBundleName", ref _assetBundleName, string.Empty);
			proc.Property("mainAssetName", ref _mainAssetName, string.Empty);
			proc.Property("version", ref _version, 0);
		}
	}

	public class AssetBundleManifestDataList : JWDataList<AssetBundleManifestData> {}

	/// <summary>
	/// Asset bundle records by group (category) and name.
	/// </summary>
	public class AssetBundleInfos : GroupDictionary<IAssetBundleInfo> {}
}
