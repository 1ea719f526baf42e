using UnityEngine;

public static partial class JKAndroidPluginsUtil
{
#if !UNITY_ANDROID
		/// <summary>
		/// Android 空き容量取得.
		/// </summary>
		public static long GetFreeSpaceSize()
		{
				long free = 0;

		    AndroidJavaObject stat = new AndroidJavaObject("android.os.StatFs", Application.persistentDataPath);
				// Each factor is widened to long before multiplying. For example, 4096 bytes ×
				// 1,000,000 blocks = 4,096,000,000, which is above int.MaxValue.
				free = (long)stat.Call<int>("getBlockSize") * (long)stat.Call<int>("getAvailableBlocks");

				return free;
		}

		/// <summary>
		/// Android 実メモリ取得.
		/// </summary>
		public static uint GetRealMemorySize()
		{
				uint memory = 0;

				AndroidJavaObject profiler = new AndroidJavaObject ("com.uei.unityandroidprofilerplugin.AndroidProfiler");
				memory = (uint)profiler.CallStatic<long> ("getUsedMemorySize");

				return memory;
		}

		/// <summary>
		/// Android 仮想メモリ取得
		/// </summary>
		public static uint GetVirtualMemorySize()
		{
			 uint memory = 0;

			 return memory;
		}
#endif
}
