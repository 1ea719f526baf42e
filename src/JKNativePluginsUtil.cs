public static class JKNativePluginsUtil
{
	public static long GetFreeSpaceSize()
	{
		#if UNITY_EDITOR
		#elif UNITY_ANDROID
		return JKAndroidPluginsUtil.GetFreeSpaceSize ();
		#elif UNITY_IOS
		return -1;
		#endif
		return -1;
	}

	public static uint GetRealMemorySize()
	{
		#if UNITY_EDITOR
		#elif UNITY_ANDROID
		return JKAndroidPluginsUtil.GetRealMemorySize ();
		#elif UNITY_IOS
		return JKiOSPluginsUtil.GetRealMemorySize ();
		#endif
		return 0;
	}

	public static uint GetVirtualMemorySize()
	{
		#if UNITY_EDITOR
		#elif UNITY_ANDROID
		return JKAndroidPluginsUtil.GetVirtualMemorySize ();
		#elif UNITY_IOS
		return JKiOSPluginsUtil.GetVirtualMemorySize ();
		#endif
		return 0;
	}
}
