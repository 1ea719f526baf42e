/*
 * Wraps System.IO file access for a Unity app, rooting persistent files in
 * AndroidUtil.internalFilesPath and project listings in the folder that contains Assets. When
 * encrypt is true, MakeEncryptPath replaces each path segment with its
 * Cryptography.EncryptBase64UrlString form, and file contents pass through Cryptography with
 * commonRijndael. The compressed variants run UUCompression before encryption on write and after
 * decryption on read, so those two orders must stay mirrored. A file must also be read with the
 * same encrypt flag it was written with. Most read, write and delete methods catch any exception
 * and report it as false or null contents instead of throwing.
 */
using System.IO;

namespace PRITALIX
{
    public class FileUtility
    {
        /// <summary>
        /// Strips the trailing "/Assets" from dataPath, so "/proj/Assets" becomes "/proj". This
        /// requires dataPath to end with that suffix.
        /// </summary>
        public static readonly string ProjectPath = UnityEngine.Application.dataPath.Substring(0, UnityEngine.Application.dataPath.Length - "/Assets".Length);

        /// <summary>
        /// Persistent files go in Android's internal files directory rather than
        /// Application.persistentDataPath, so every persistent call depends on AndroidUtil's Java
        /// lookup.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                return PRITALIX.AndroidUtil.internalFilesPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                return UnityEngine.Application.temporaryCachePath;
            }
        }

        public static string GetRelativePath(string filespec, string folder)
        {
			System.Uri file = new System.Uri(filespec);
			// Without the trailing separator the Uri treats the last folder segment as a file
			// name. For file ".../a/b/c.txt" and folder ".../a/b", that would give "b/c.txt"
			// instead of "c.txt".
			if (!folder.EndsWith(
				Path.DirectorySeparatorChar.ToString()))
				folder += Path.DirectorySeparatorChar;
			System.Uri folderUri = new System.Uri(folder);
			// MakeRelativeUri produces '/'-separated, percent-escaped text, so the slashes are
			// mapped to the platform separator and escapes such as %20 are decoded.
			return System.Uri.UnescapeDataString(
				folderUri.MakeRelativeUri(file).ToString().Replace('/', Path.DirectorySeparatorChar));
		}

		public static string[] GetFileNamesWithoutExtension(string directory, string searchPattern = "*", bool all = false)
		{
			var projectDirectory = Path.Combine(ProjectPath, directory);
			var files = SafeGetFiles(projectDirectory, searchPattern, all);
			var names = new string[files.Length];
			for (var i = 0; i < names.Length; i++)
			{
				// Only bare names are kept, so with all true, files of the same name in different
				// subfolders show up as duplicates.
				names[i] = Path.GetFileNameWithoutExtension(files[i]);
			}
			return names;
		}

		public static string[] SafeGetFiles(string path, string searchPattern = "*", bool all = false)
		{
			string[] files;

			try
			{
				// Any failure, such as a missing directory or an invalid pattern, gives an empty
				// array. Callers then see the same result as for an empty folder.
				files = Directory.GetFiles(path, searchPattern, all ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
			}
			catch (System.Exception)
			{
				files = new string[0];
			}

			return files;
		}

		public static string[] GetFilePathList(string directory, string searchPattern = "*")
		{
			var projectDirectory = Path.Combine(ProjectPath, directory);
			var files = SafeGetFiles(projectDirectory, searchPattern);
			var names = new string[files.Length];
			for (var i = 0; i < names.Length; i++)
			{
				// Removes ProjectPath plus one separator, so "/proj/Assets/x.png" becomes
				// "Assets/x.png". This depends on the found paths beginning with ProjectPath, as
				// they do when directory is relative.
				names[i] = files[i].Substring(ProjectPath.Length + 1);
			}
			return names;
		}

		public static string[] GetFileFullPathList(string directory, string searchPattern = "*")
		{
			var projectDirectory = Path.Combine(ProjectPath, directory);
			var files = SafeGetFiles(projectDirectory, searchPattern);
			return files;
		}

		//=======================================================================
		//
		//  Persistent Data Path Accessor
		//
		//=======================================================================
		//=======================================================================

		public static string MakeEncryptPath(string path)
		{
			// Each '/'-separated segment is encrypted on its own and the pieces are rejoined with
			// '/'. The folder structure survives, so "save/slot1" becomes two encrypted names
			// joined by one slash.
			var pathArray = path.Split('/');
			if (pathArray.Length > 0)
			{
				var pathString = Cryptography.EncryptBase64UrlString(Cryptography.commonRijndael, pathArray[0]);
				for (var i = 1; i < pathArray.Length; i++)
				{
					pathString += "/" + Cryptography.EncryptBase64UrlString(Cryptography.commonRijndael, pathArray[i]);
				}
				return pathString;
			}
			return string.Empty;
		}

		public static bool ExistsPersistentFile(string directory, string fileName, bool encrypt)
		{
			var path = GetPersistentFilePath(directory, fileName, encrypt);
			return File.Exists(path);
		}

		public static string GetPersistentFilePath(string directory, string fileName, bool encrypt)
		{
			// directory and fileName are joined before encryption, so each becomes its own
			// encrypted segment. For a fileName without '/', this gives the same path that
			// CreatePersistentFilePath builds.
			return GetPersistentFilePath(Path.Combine(directory, fileName), encrypt);
		}

		public static string GetPersistentFilePath(string path, bool encrypt)
		{
			if (encrypt)
			{
				path = MakeEncryptPath(path);
			}
			return Path.Combine(persistentDataPath, path);
		}

		public static string GetTemporaryCachePath(string path, bool encrypt)
		{
			if (encrypt)
			{
				path = MakeEncryptPath(path);
			}
			return Path.Combine(temporaryCachePath, path);
		}

		public static string CreatePersistentFilePath(string directory, string fileName, bool encrypt)
		{
			if (encrypt)
			{
				directory = MakeEncryptPath(directory);
				fileName = Cryptography.EncryptBase64UrlString(Cryptography.commonRijndael, fileName);
			}

			directory = Path.Combine(persistentDataPath, directory);
			// Unlike GetPersistentFilePath, this creates a missing directory. That step is outside
			// any try block, so an IO failure here throws to the caller.
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			return Path.Combine(directory, fileName);
		}

		public static void SetNoBackupFlag(string path)
		{
		}

		public static bool WritePersistentString(string directory, string fileName, string dataString, bool encrypt, bool noBackup = true)
		{
			return WriteString(CreatePersistentFilePath(directory, fileName, encrypt), dataString, encrypt, noBackup);
		}

		public static bool WriteString(string path, string dataString, bool encrypt, bool noBackup = true)
		{
			try
			{
				if (encrypt)
				{
					// Encrypted text is stored as raw bytes, so it can only be read back through
					// ReadString or ReadFile with encrypt set to true.
					var bytes = Cryptography.EncryptBytes(Cryptography.commonRijndael, dataString);
					File.WriteAllBytes(path, bytes);
				}
				else
				{
					File.WriteAllText(path, dataString);
				}
			}
			catch (System.Exception)
			{
				return false;
			}

			// The flag is applied only after a successful write; a failed write returns false
			// before it gets here.
			if (noBackup)
			{
				SetNoBackupFlag(path);
			}

			return true;
		}

		public static bool WriteCompressPersistentString(string directory, string fileName, string dataString, bool encrypt, bool noBackup = true)
		{
			var path = CreatePersistentFilePath(directory, fileName, encrypt);

			try
			{
				// Compression comes first and encryption second; ReadCompressPersistentString
				// undoes them in reverse order.
				var bytes = PRITALIX.UUCompression.Compress(dataString);
				if (encrypt)
				{
					bytes = Cryptography.EncryptBytes(Cryptography.commonRijndael, bytes);
				}
				File.WriteAllBytes(path, bytes);
			}
			catch (System.Exception)
			{
				return false;
			}

			if (noBackup)
			{
				SetNoBackupFlag(path);
			}

			return true;
		}

		public static bool WritePersistentBytes(string directory, string fileName, byte[] bytes, bool encrypt, bool noBackup = true)
		{
			var path = CreatePersistentFilePath(directory, fileName, encrypt);
			try
			{
				if (encrypt)
				{
					bytes = Cryptography.EncryptBytes(Cryptography.commonRijndael, bytes);
				}
				File.WriteAllBytes(path, bytes);
			}
			catch (System.Exception)
			{
				return false;
			}

			if (noBackup)
			{
				SetNoBackupFlag(path);
			}

			return true;
		}

		public static bool WriteCompressPersistentBytes(string directory, string fileName, byte[] bytes, bool encrypt, bool noBackup = true)
		{
			var path = CreatePersistentFilePath(directory, fileName, encrypt);
			try
			{
				bytes = PRITALIX.UUCompression.Compress(bytes);
				if (encrypt)
				{
					bytes = Cryptography.EncryptBytes(Cryptography.commonRijndael, bytes);
				}
				File.WriteAllBytes(path, bytes);
			}
			catch (System.Exception)
			{
				return false;
			}

			if (noBackup)
			{
				SetNoBackupFlag(path);
			}

			return true;
		}

		public static string SafeReadAllText(string path)
		{
			try
			{
				return File.ReadAllText(path);
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		public static bool ReadPersistentString(string directory, string fileName, out string dataString, bool encrypt)
		{
			// Going through CreatePersistentFilePath creates the directory as a side effect, even
			// when the file turns out to be absent.
			return ReadString(CreatePersistentFilePath(directory, fileName, encrypt), out dataString, encrypt);
		}

		public static bool ReadPersistentString(string path, out string dataString, bool encrypt)
		{
			// This overload resolves the path without creating any folders.
			return ReadString(GetPersistentFilePath(path, encrypt), out dataString, encrypt);
		}

		public static bool ReadString(string path, out string dataString, bool encrypt)
		{
			try
			{
				if (encrypt)
				{
					var bytes = File.ReadAllBytes(path);
					dataString = Cryptography.DecryptString(Cryptography.commonRijndael, bytes);
				}
				else
				{
					dataString = File.ReadAllText(path);
				}
			}
			catch (System.Exception)
			{
				dataString = null;
				return false;
			}

			return true;
		}

		public static bool ReadCompressPersistentString(string directory, string fileName, out string dataString, bool encrypt)
		{
			string path = GetPersistentFilePath(directory, fileName, encrypt);
			try
			{
				var bytes = File.ReadAllBytes(path);
				if (encrypt)
				{
					bytes = Cryptography.DecryptBytes(Cryptography.commonRijndael, bytes);
				}
				dataString = PRITALIX.UUCompression.DecompressString(bytes);
			}
			catch (System.Exception)
			{
				dataString = null;
				return false;
			}
			return true;
		}

		public static bool ReadPersistentBytes(string directory, string fileName, out byte[] bytes, bool encrypt)
		{
			string path = GetPersistentFilePath(directory, fileName, encrypt);
			try
			{
				if (encrypt)
				{
					bytes = File.ReadAllBytes(path);
					bytes = Cryptography.DecryptBytes(Cryptography.commonRijndael, bytes);
				}
				else
				{
					bytes = File.ReadAllBytes(path);
				}
			}
			catch (System.Exception)
			{
				bytes = null;
				return false;
			}
			return true;
		}

		public static bool ReadCompressPersistentBytes(string directory, string fileName, out byte[] bytes, bool encrypt)
		{
			string path = GetPersistentFilePath(directory, fileName, encrypt);
			try
			{
				bytes = File.ReadAllBytes(path);
				if (encrypt)
				{
					bytes = Cryptography.DecryptBytes(Cryptography.commonRijndael, bytes);
				}
				bytes = PRITALIX.UUCompression.Decompress(bytes);
			}
			catch (System.Exception)
			{
				bytes = null;
				return false;
			}
			return true;
		}

		public static bool DeletePersistentFile(string path, bool encrypt)
		{
			if (encrypt)
			{
				path = MakeEncryptPath(path);
			}
			return DeleteFile(Path.Combine(persistentDataPath, path));
		}

		public static bool DeleteFile(string path)
		{
			try
			{
				// File.Delete does not throw for a missing file, so a nonexistent file still
				// returns true. False comes from errors such as a missing parent directory or
				// denied access.
				File.Delete(path);
			}
			catch (System.Exception)
			{
				return false;
			}

			return true;
		}

		public static bool DeletePersistentFile(string directory, string fileName, bool encrypt)
		{
			return DeletePersistentFile(Path.Combine(directory, fileName), encrypt);
		}

		public static bool DeletePersistentDirectory(string path, bool encrypt)
		{
			if (encrypt)
			{
				path = MakeEncryptPath(path);
			}

			path = Path.Combine(persistentDataPath, path);
			// A directory that does not exist counts as deleted and returns true. An existing one
			// is removed together with everything inside it.
			if (Directory.Exists(path))
			{
				try
				{
					Directory.Delete(path, true);
				}
				catch (System.Exception)
				{
					return false;
				}
			}
			return true;
		}

		public static bool DeletePersistentDirectory(string directory, string fileName, bool encrypt)
		{
			return DeletePersistentDirectory(Path.Combine(directory, fileName), encrypt);
		}

		public static string[] GetFileNameList(string directory, bool encrypt)
		{
			if (encrypt)
			{
				directory = MakeEncryptPath(directory);
			}
			else
			{
				directory += "/";
			}

			var path = persistentDataPath + "/" + directory;
			if (!Directory.Exists(path))
			{
				// A missing directory gives null while an empty one gives an empty array, so
				// callers must handle both. Directory.GetFiles below is not inside a try block, so
				// its errors throw.
				return null;
			}

			if (!encrypt)
			{
				// The unencrypted branch returns full paths, while the encrypted branch returns
				// decrypted bare file names, so the two modes return different shapes.
				return Directory.GetFiles(path);
			}

			var encrypted = Directory.GetFiles(path);
			if (encrypted.Length == 0)
			{
				return encrypted;
			}

			var decrypted = new string[encrypted.Length];

			var i = 0;
			foreach (var file in encrypted)
			{
				decrypted[i] = Cryptography.DecryptBase64UrlString(Cryptography.commonRijndael, Path.GetFileName(file));
				i++;
			}

			return decrypted;
		}

		//=======================================================================

		public static bool WriteFile(string path, string fileName, string dataString)
		{
			return WriteFile(Path.Combine(path, fileName), dataString);
		}

		public static bool WriteFile(string path, string dataString)
		{
			// The parent directory is created outside the try block, so a failure here throws
			// instead of returning false.
			var directory = Path.GetDirectoryName(path);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			try
			{
				File.WriteAllText(path, dataString);
			}
			catch (System.Exception)
			{
				return false;
			}

			return true;
		}

		public static bool WriteFile(string directory, string file, byte[] bytes)
		{
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			try
			{
				File.WriteAllBytes(Path.Combine(directory, file), bytes);
			}
			catch (System.Exception)
			{
				return false;
			}

			return true;
		}

		public static bool ReadFile(string path, string fileName, out string dataString, bool encrypt)
		{
			// A null fileName means that path already names the file.
			if (fileName != null)
			{
				path = Path.Combine(path, fileName);
			}

			try
			{
				if (encrypt)
				{
					var bytes = File.ReadAllBytes(path);
					dataString = Cryptography.DecryptString(Cryptography.commonRijndael, bytes);
				}
				else
				{
					dataString = File.ReadAllText(path);
				}
			}
			catch (System.Exception)
			{
				dataString = null;
				return false;
			}

			return true;
		}

		public static bool ReadFile(string path, string fileName, out byte[] bytes, bool encrypt)
		{
			if (fileName != null)
			{
				path = Path.Combine(path, fileName);
			}

			try
			{
				bytes = File.ReadAllBytes(path);
				if (encrypt)
				{
					bytes = Cryptography.DecryptBytes(Cryptography.commonRijndael, bytes);
				}
			}
			catch (System.Exception)
			{
				bytes = null;
				return false;
			}

			return true;
		}

		public static bool DeleteFile(string path, string fileName, bool encrypt)
		{
			path = Path.Combine(path, fileName);

			try
			{
				// The existence check makes a missing file return true.
				if (File.Exists(path))
                {
					File.Delete(path);
                }
			}
			catch (System.Exception)
			{
				return false;
			}

			return true;
		}
	}
}
