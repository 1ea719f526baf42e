// Stand-in for the Unity engine: AndroidJavaObject/AndroidJavaClass, answering the game's Java calls from this machine and logging the rest.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		const long BlockSize = 4096;

		readonly string _className;
		readonly object[] _args;
		readonly string _path;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
			_args = args ?? new object[0];
			if (className == "java.io.File" || className == "android.os.StatFs")
				_path = _args.Length > 0 ? _args[0] as string : null;
		}

		internal AndroidJavaObject(string className, string path) : this(className, new object[] { path }) { }

		/// <summary>
		/// Releases nothing, where Unity's Dispose frees the underlying Java reference.
		/// </summary>
		public void Dispose() { }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) => Cast<ReturnType>(Answer(methodName, args, typeof(ReturnType), false));
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Cast<ReturnType>(Answer(methodName, args, typeof(ReturnType), true));
		public FieldType Get<FieldType>(string fieldName) => Cast<FieldType>(Answer(fieldName, null, typeof(FieldType), false));
		public FieldType GetStatic<FieldType>(string fieldName) => Cast<FieldType>(Answer(fieldName, null, typeof(FieldType), true));

		static T Cast<T>(object value)
		{
			if (value == null)
				return default;
			if (value is T t)
				return t;
			return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
		}

		static AndroidJavaObject Dir(string path)
		{
			// Directories handed to the game are real folders, created on demand under Unity's
			// data or cache path.
			Directory.CreateDirectory(path);
			return new AndroidJavaObject("java.io.File", path);
		}

		long FreeBytes()
		{
			try { return new DriveInfo(Path.GetFullPath(_path ?? Application.persistentDataPath)).AvailableFreeSpace; }
			catch (Exception) { return 0; }
		}

		long TotalBytes()
		{
			try { return new DriveInfo(Path.GetFullPath(_path ?? Application.persistentDataPath)).TotalSize; }
			catch (Exception) { return 0; }
		}

		object Answer(string member, object[] args, Type returnType, bool isStatic)
		{
			switch (_className + "." + member)
			{
			case "com.unity3d.player.UnityPlayer.currentActivity":
				return new AndroidJavaObject("android.app.Activity");
			case "android.os.Build$VERSION.SDK_INT":
				// Always reports Android 7.0, API level 24, whatever machine this runs on.
				return 24;
			case "android.os.Build$VERSION.RELEASE":
				return "7.0";
			case "android.app.Activity.getFilesDir":
				return Dir(Path.Combine(Application.persistentDataPath, "internal"));
			case "android.app.Activity.getCacheDir":
				return Dir(Path.Combine(Application.temporaryCachePath, "internal"));
			case "android.app.Activity.getExternalFilesDir":
				return Dir(Application.persistentDataPath);
			case "android.app.Activity.getExternalCacheDir":
				return Dir(Application.temporaryCachePath);
			case "android.app.Activity.getPackageName":
				return Application.identifier;
			case "android.app.Activity.getApplicationInfo":
				return new AndroidJavaObject("android.content.pm.ApplicationInfo");
			case "android.content.pm.ApplicationInfo.targetSdkVersion":
				return 24;
			case "android.app.Activity.getPackageManager":
				return new AndroidJavaObject("android.content.pm.PackageManager");
			case "android.content.pm.PackageManager.checkPermission":
			case "android.app.Activity.checkSelfPermission":
				// Every permission check answers 0, which is PERMISSION_GRANTED in Android, so all
				// permissions read as held.
				return 0;
			case "android.os.Environment.getExternalStorageState":
				return "mounted";
			case "android.os.Environment.getExternalStorageDirectory":
				return Dir(Application.persistentDataPath);
			case "java.io.File.getAbsolutePath":
			case "java.io.File.getPath":
			case "java.io.File.toString":
				return _path;
			case "java.io.File.exists":
				return Directory.Exists(_path) || File.Exists(_path);
			case "java.io.File.mkdirs":
				Directory.CreateDirectory(_path);
				return true;
			case "android.os.StatFs.getBlockSize":
			case "android.os.StatFs.getBlockSizeLong":
				return BlockSize;
			case "android.os.StatFs.getAvailableBlocks":
			case "android.os.StatFs.getAvailableBlocksLong":
			case "android.os.StatFs.getFreeBlocks":
			case "android.os.StatFs.getFreeBlocksLong":
				return returnType == typeof(int) ? Math.Min(FreeBytes() / BlockSize, int.MaxValue) : FreeBytes() / BlockSize;
			case "android.os.StatFs.getBlockCount":
			case "android.os.StatFs.getBlockCountLong":
				return returnType == typeof(int) ? Math.Min(TotalBytes() / BlockSize, int.MaxValue) : TotalBytes() / BlockSize;
			case "android.os.StatFs.getAvailableBytes":
			case "android.os.StatFs.getFreeBytes":
				return FreeBytes();
			case "android.os.StatFs.getTotalBytes":
				return TotalBytes();
			case "com.java.plugins.feature.JKFeature.GetFreeSpaceSize":
				return FreeBytes();
			case "com.java.plugins.feature.JKFeature.GetRealMemorySize":
			case "com.uei.unityandroidprofilerplugin.AndroidProfiler.getUsedMemorySize":
				return Environment.WorkingSet;
			case "com.java.plugins.feature.JKFeature.GetVirtualMemorySize":
				return GC.GetTotalMemory(false);
			}
			// Unknown members are logged and give null, so callers get default(T); Unity instead
			// throws an AndroidJavaException for a missing Java method or field.
			Debug.Log("AndroidJavaObject: no answer for " + _className + (isStatic ? "::" : ".") + member + "(" + string.Join(", ", args ?? new object[0]) + ")");
			return null;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
