/*
 * Reads Android system values and app directory paths through Unity's Java bridge, caching each in
 * a static field after its first successful read. Calls that need the app context go through
 * processActivity, which fetches UnityPlayer.currentActivity, runs a callback on it synchronously
 * and then disposes it. getPath builds on that to turn a returned Java File into an absolute path
 * string. apiLevel decides which permission check is used and whether the external-storage checks
 * run at all, so most other members read it first.
 */
using UnityEngine;
using System;

namespace PRITALIX
{
    /// <summary>
    /// Util "android" system info.
    /// </summary>
    public static class AndroidUtil
    {
        const int VERSION_CODE_K = 19;  // Build.VERSION_CODES.KITKAT
        const int VERSION_CODE_M = 23;  // Build.VERSION_CODES.M
        const int PERMISSION_GRANTED = 0;  // PackageManager.PERMISSION_GRANTED

        /// <summary>
        /// The path caches use null for "not fetched yet", and a fetch that yields null leaves them
        /// null, so the next read asks Java again.
        /// </summary>
        static string _internalFilesPath = null;
        static string _internalCachePath;
        static string _externalFilesPath;
        static string _externalCachePath;
        /// <summary>
        /// Zero doubles as "not read yet", so each int cache is filled on first access and then
        /// reused for the rest of the process.
        /// </summary>
        static int _apiLevel;
        static int _targetSdkVersion;

        public static int apiLevel
        {
            get
            {
                if (_apiLevel == 0)
                {
                    using (AndroidJavaClass versionClass = new AndroidJavaClass("android.os.Build$VERSION"))
                    {
                        _apiLevel = versionClass.GetStatic<int>("SDK_INT");
                    }
                }

                return _apiLevel;
            }
        }

        public static int targetSdkVersion
        {
            get
            {
                if (_targetSdkVersion == 0)
                {
                    // The callback runs inside processActivity before it returns, so the field is
                    // already set when the getter reaches its return.
                    processActivity((activity) =>
                    {
                        using (AndroidJavaObject info = activity.Call<AndroidJavaObject>("getApplicationInfo"))
                        {
                            _targetSdkVersion = info.Get<int>("targetSdkVersion");
                        }
                    });
                }

                return _targetSdkVersion;
            }
        }

        public static bool writeableExternalStorage
        {
            get
            {
                // SDK19(Kitkat)以降は外部ストレージにもアプリ専用パスが使えるのでパーミッションの要求ができない
                if (apiLevel >= VERSION_CODE_K)
                {
                    return true;
                }

                // Below that level, writing needs the state to be exactly "mounted" and
                // WRITE_EXTERNAL_STORAGE to be granted; if either is missing the result is false.
                if (getExternalStorageState() == "mounted" && checkSelfPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE))
                {
                    return true;
                }

                return false;
            }
        }

        public static bool readableExternalStorage
        {
            get
            {
                // SDK19(Kitkat)以降は外部ストレージにもアプリ専用パスが使えるのでパーミッションの要求ができない
                if (apiLevel >= VERSION_CODE_K)
                {
                    return true;
                }

                string state = getExternalStorageState();
                // Reading also accepts the read-only "mounted_ro" state, but it goes through the
                // same WRITE_EXTERNAL_STORAGE check as writing.
                if (state == "mounted" || state == "mounted_ro")
                {
                    if (checkSelfPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static string internalFilesPath
        {
            get
            {
                if (_internalFilesPath == null)
                {
                    _internalFilesPath = getPath(activity => activity.Call<AndroidJavaObject>("getFilesDir"));
                }

                return _internalFilesPath;
            }
        }

        public static string internalCachePath
        {
            get
            {
                if (_internalCachePath == null)
                {
                    _internalCachePath = getPath(activity => activity.Call<AndroidJavaObject>("getCacheDir"));
                }

                return _internalCachePath;
            }
        }

        public static string externalFilesPath
        {
            get
            {
                if (_externalFilesPath == null && writeableExternalStorage)
                {
                    // Passing null as the type argument asks for the root of the app's external
                    // files directory rather than a named subfolder.
                    _externalFilesPath = getPath(activity => activity.Call<AndroidJavaObject>("getExternalFilesDir", null));
                }

                return _externalFilesPath;
            }
        }

        public static string externalCachePath
        {
            get
            {
                if (_externalCachePath == null && writeableExternalStorage)
                {
                    _externalCachePath = getPath(activity => activity.Call<AndroidJavaObject>("getExternalCacheDir"));
                }

                return _externalCachePath;
            }
        }

        public static bool checkSelfPermission(AndroidPermission permission)
        {
            // The enum name is appended to the prefix, so AndroidPermission.WRITE_EXTERNAL_STORAGE
            // becomes "android.permission.WRITE_EXTERNAL_STORAGE". Enum member names must
            // therefore match Android's constant spelling exactly.
            return checkSelfPermission("android.permission." + permission.ToString());
        }

        public static bool checkSelfPermission(string permission)
        {
            // The lambdas below capture result and assign it during the synchronous
            // processActivity call. If no branch assigns it, it stays false.
            bool result = false;

            if (apiLevel >= VERSION_CODE_M)
            {
                processActivity((activity) =>
                {
                    result = (activity.Call<int>("checkSelfPermission", permission) == PERMISSION_GRANTED);
                });
            }
            else
            {
                // Android Marshmallow(api23)より前は、直接パッケージマネージャから取るしかない
                processActivity((activity) =>
                {
                    using (AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
                    {
                        result = (packageManager.Call<int>("checkPermission", permission, Application.bundleIdentifier) == PERMISSION_GRANTED);
                    }
                });
            }

            return result;
        }

        public static string getExternalStorageState()
        {
            using (AndroidJavaClass environmentClass = new AndroidJavaClass("android.os.Environment"))
            {
                return environmentClass.CallStatic<string>("getExternalStorageState");
            }
        }

        public static ulong getAvailableStorage()
        {
            ulong ret;
            // Both branches query StatFs for the filesystem that holds
            // Application.persistentDataPath and multiply the free block count by the block size.
            // From level 18 the long-returning getters are used.
            if (apiLevel >= 18)
            {
                using (AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", Application.persistentDataPath))
                {
                    long availableBlocks = statFs.Call<long>("getAvailableBlocksLong");
                    long blockSize = statFs.Call<long>("getBlockSizeLong");
                    ret = (ulong)(availableBlocks * blockSize);
                }
            }
            else
            {
                using (AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", Application.persistentDataPath))
                {
                    int availableBlocks = statFs.Call<int>("getAvailableBlocks");
                    int blockSize = statFs.Call<int>("getBlockSize");
                    // Each int is widened to ulong before the multiply, so 1000000 blocks of 4096
                    // bytes give 4096000000, which would not fit in an int.
                    ret = (ulong)availableBlocks * (ulong)blockSize;
                }
            }
            return ret;
        }

        static void processActivity(Action<AndroidJavaObject> func)
        {
            // currentActivity is fetched fresh on every call, and both Java handles are disposed
            // when func returns, so func must not keep the activity after its call ends.
            using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    func(activity);
                }
            }
        }

        static string getPath(Func<AndroidJavaObject, AndroidJavaObject> func)
        {
            string path = null;

            processActivity((activity) =>
            {
                // The File returned by func is disposed once its path has been read. A null File,
                // which the external directory calls can return, leaves path null.
                using (AndroidJavaObject dir = func(activity))
                {
                    if (dir != null)
                    {
                        path = dir.Call<string>("getAbsolutePath");
                    }
                }
            });

            return path;
        }
    }
}
