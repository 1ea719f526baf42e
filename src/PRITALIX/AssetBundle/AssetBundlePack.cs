/*
 * Builds and unpacks asset bundle packs. BuildPacks concatenates the bundle files of a folder into
 * packs of roughly 1 MiB, each entry written as a length-prefixed UTF-8 name followed by
 * length-prefixed data, with a CRC over the whole byte array. WriteStorage saves a pack and its
 * compressed JSON manifest. GetExpansionProc returns a step function that extracts one entry per
 * call into persistent storage, skipping files whose stored version is not older. TrySetBytes
 * accepts downloaded bytes only when their CRC matches the manifest.
 */
namespace PRITALIX.AssetBundle
{
	using UnityEngine;

	using System;
	using System.IO;
	using System.Text;
	using System.Collections.Generic;

	public static class Config
	{
		public const string AssetBundleDirectory = "AssetBundle";

		#region [Storage]

		public const string UUManifestExt = ".uuma";
		public const string AssetBundleInfoExt = ".uuabi";
		public const string AssetBundleVerExt = ".ver";

		/// <summary>
		/// This value is read from the settings singleton on every access, not cached.
		/// </summary>
		public static bool EncryptStorage
		{
			get { return UUSetting.instance.assetBundleSetting.encryptStorage; }
		}

		#endregion
	}
	
	public class AssetBundlePack : ManifestData
	{
		public const string KeyName = "uupk";
		
		public const string FileExtension = ".uupk";
		
		public class Packs : JWDataList<AssetBundlePack> {}

		public enum ResultCode
		{
			Success = 0,
			Error,
			Cancel,
		}

		/// <summary>
		/// This is the byte threshold that starts a new pack. It counts name and length headers as
		/// well as data.
		/// </summary>
		private const long MaxSize = 1048576L;
		
		private const int MaxFileNum = 100;

		private string _name;
		
		private string _groupName;

		private AssetBundleManifestDataList _assetBundleManifests;

		private byte[] _bytes;
		
		public static Packs BuildPacks(string groupName, string folderPath)
		{
			string[] paths = FileUtility.SafeGetFiles(folderPath, "*" + Config.UUManifestExt, false);
			Packs packs = new Packs();
			AssetBundleManifestDataList assetBundleManifests = new AssetBundleManifestDataList();
			List<byte> bytes = new List<byte>();
			AssetBundlePack pack = new AssetBundlePack();
			int count = 0;
			string folderName = Path.GetFileNameWithoutExtension(folderPath);
			
			Action action = delegate
			{
				// Packs are numbered from 1 with four digits, so folder "chara" yields
				// "chara_0001.uupk", "chara_0002.uupk", and so on.
				pack._name = string.Format("{0}_{1:D4}", folderName, count + 1) + FileExtension;
				pack._groupName = groupName;
				pack._assetBundleManifests = assetBundleManifests;
				pack._bytes = bytes.ToArray();
				pack._crc = UUCrc.Get(pack._bytes);
				packs.Add(pack);
				count++;
				
				// Fresh objects are created so the pack just stored keeps its own list and bytes.
				pack = new AssetBundlePack();
				assetBundleManifests = new AssetBundleManifestDataList();
				bytes = new List<byte>();
			};

			foreach (string path in paths)
			{
				AssetBundleManifestData data = LoadManifestData<AssetBundleManifestData>(path);

				if (data == null)
				{
					continue;
				}

				string name = Path.GetFileNameWithoutExtension(path);
				string dataPath = Path.Combine(folderPath, name);
				byte[] dataBytes;

				if (!FileUtility.ReadFile(dataPath, null, out dataBytes, false))
				{
					continue;
				}

				// The split check runs before adding the entry. A pack at 1,000,000 bytes still
				// takes a 200,000-byte file and ends at 1,200,000, and the next file then starts a
				// new pack. A pack also closes once it already holds 101 manifests.
				if (assetBundleManifests.Count > MaxFileNum || assetBundleManifests.Count > 0 && bytes.Count >= MaxSize)
				{
					action();
				}

				byte[] nameBytes = Encoding.UTF8.GetBytes(name);
				
				// BitConverter writes in the platform's byte order, and the expansion reader
				// decodes the same way.
				bytes.AddRange(BitConverter.GetBytes(nameBytes.Length));
				bytes.AddRange(nameBytes);
				bytes.AddRange(BitConverter.GetBytes(dataBytes.Length));
				bytes.AddRange(dataBytes);
				assetBundleManifests.Add(data);
				// _size sums only the data bytes, not the headers.
				pack._size += dataBytes.Length;
			}

			// This final flush always adds a pack, so a folder with no usable files still yields
			// one empty pack.
			action();
			return packs;
		}

		public string name
		{
			get { return _name; }
		}

		public string groupName
		{
			get { return _groupName; }
		}
		
		public JWDataCollectionReader<AssetBundleManifestData> assetBundleManifests
		{
			get { return _assetBundleManifests; }
		}
		
		public byte[] bytes
		{
			get { return _bytes; }
		}
		
		/// <summary>
		/// After writing, the size and timestamp are taken from the file on disk. They are set
		/// before serializing, so the manifest saved as name plus ".uuma" carries them.
		/// </summary>
		public void WriteStorage(string folderPath)
		{
			FileUtility.WriteFile(folderPath, _name, _bytes);

			FileInfo file = new FileInfo(Path.Combine(folderPath, _name));

			_lastUpdateTime = file.LastWriteTime;
			_size = file.Length;
			byte[] compressedBytes = UUCompression.Compress(GetJson());
			FileUtility.WriteFile(folderPath, _name + Config.UUManifestExt, compressedBytes);
		}
		
		/// <summary>
		/// Each call extracts one entry. It returns true while more entries remain, and false after
		/// reporting Success, Cancel or Error, having closed the reader and the stream.
		/// </summary>
		public static Func<bool> GetExpansionProc(UUIAsyncHandle handle, IAssetBundleInfo packInfo, byte[] bytes, Action<ResultCode, string> completion, Action<float> progress, bool encrypt)
		{
			MemoryStream ms = new MemoryStream(bytes, false);
			BinaryReader reader = new BinaryReader(ms);
			string directory = FileUtility.GetPersistentFilePath(Path.Combine(DeviceInfo.assetBundleDirectory, packInfo.groupName), encrypt);
			string name = string.Empty;
            int newVersion = packInfo.version;
            string newVersionStr = newVersion.ToString();

            Func<bool> proc = delegate()
			{
				if (handle.isCancel)
				{
					if (reader != null)
					{
						reader.Close();
					}

					if (ms != null)
					{
						ms.Dispose();
					}

					completion(ResultCode.Cancel, null);
					return false;
				}
				
				// Progress is reported before each read, so 1.0 is reported on the final call that
				// completes.
				progress((float)ms.Position / ms.Length);

				if (ms.Position >= ms.Length)
				{
					if (reader != null)
					{
						reader.Close();
					}

					if (ms != null)
					{
						ms.Dispose();
					}

					completion(ResultCode.Success, null);
					return false;
				}

				try
				{
					byte[] lengthBytes = reader.ReadBytes(4);
					int length = BitConverter.ToInt32(lengthBytes, 0);
					byte[] nameBytes = reader.ReadBytes(length);
					name = Encoding.UTF8.GetString(nameBytes);
					byte[] dataLengthBytes = reader.ReadBytes(4);
					int dataLength = BitConverter.ToInt32(dataLengthBytes, 0);
					byte[] dataBytes = reader.ReadBytes(dataLength);

					if (encrypt)
					{
						// When encryption is on, the entry name becomes an encrypted URL-safe
						// Base64 string before it is used in any path.
						name = Cryptography.EncryptBase64UrlString(Cryptography.commonRijndael, name);
					}

					string assetBundDirectory = Path.Combine(directory, UUResources.GetAssetBundleNameDirectory(name));
					string savedFilePath = Path.Combine(assetBundDirectory, name);
					string versionPath = savedFilePath + Config.AssetBundleVerExt;
					bool update = true;

					// This rejects names such as "../x" that would resolve outside the group
					// directory.
					if (!IsInsideDirectory(directory, savedFilePath))
					{
						throw new InvalidDataException("Invalid entry name");
					}

					// An existing file is replaced only when its stored version is lower. With
					// equal or higher versions, both the file and the version file are left
					// untouched.
					if (File.Exists(savedFilePath))
					{
						int version = UUResources.ReadAssetBundleVersion(versionPath);
						update = version < newVersion;

						if (update)
						{
							File.Delete(savedFilePath);
						}
					}

					if (update)
					{
						if (!Directory.Exists(assetBundDirectory))
						{
							Directory.CreateDirectory(assetBundDirectory);
						}

						File.WriteAllBytes(savedFilePath, dataBytes);
						FileUtility.WriteString(versionPath, newVersionStr, Config.EncryptStorage, true);
					}
				}
				catch (Exception e)
				{
					if (reader != null)
					{
						reader.Close();
					}

					if (ms != null)
					{
						ms.Dispose();
					}
					
					completion(ResultCode.Error, string.Format("Pack Expansion Error \"{0}\" {1}", Path.Combine(directory, name), e.Message));
					return false;
				}

				return true;
			};
			
			return proc;
		}

		/// <summary>
		/// A trailing separator is appended so that "/a/data2/x" does not count as inside
		/// "/a/data".
		/// </summary>
		private static bool IsInsideDirectory(string directory, string path)
		{
			string root = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
		}

		public static AssetBundlePack NewWithCompressedString(string str)
		{
			string val = FromCompressedString(str);

			AssetBundlePack assetBundlePack = new AssetBundlePack();

			assetBundlePack.ReadJson(val);

			return assetBundlePack;
		}

		public static AssetBundlePack NewWithBase64String(string str)
		{
			string val = FromBase64String(str);
			
			AssetBundlePack assetBundlePack = new AssetBundlePack();
			
			assetBundlePack.ReadJson(val);
			
			return assetBundlePack;
		}

		/// <summary>
		/// On a CRC mismatch, the previous bytes are kept and false is returned.
		/// </summary>
		public bool TrySetBytes(byte[] bytes)
		{
			uint crc = UUCrc.Get(bytes);

			if (crc != _crc)
			{
				return false;
			}

			_bytes = bytes;

			return true;
		}
		
		/// <summary>
		/// Only the name, the group name and the manifest list are serialized. The bytes are not.
		/// </summary>
		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			base.PropertyProcess(proc, parent);

			proc.Property("name", ref _name, string.Empty);
			proc.Property("groupName", ref _groupName, string.Empty);
			proc.DataProperty("assetBundleManifests", ref _assetBundleManifests, this);
		}
	}
}
