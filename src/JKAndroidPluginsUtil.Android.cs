using UnityEngine;

#if UNITY_ANDROID
public static partial class JKAndroidPluginsUtil
{
	private static AndroidJavaClass _jkFeatureClass = null;
	private static AndroidJavaClass jkFeatureClass {
		get {
			_jkFeatureClass = new AndroidJavaClass("com.java.plugins.feature.JKFeature");
			return _jkFeatureClass;
		}
	}

	public static long GetFreeSpaceSize()
	{
		return jkFeatureClass.CallStatic<long> ("GetFreeSpaceSize");
	}

	public static uint GetRealMemorySize()
	{
		return (uint)jkFeatureClass.CallStatic<long> ("GetRealMemorySize");
	}

	public static uint GetVirtualMemorySize()
	{
		return (uint)jkFeatureClass.CallStatic<long> ("GetVirtualMemorySize");
	}
}
#endif
