/*
 * Declares native functions linked into the app binary, while the public methods return 0 on every
 * call.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class JKiOSPluginsUtil
{
	[DllImport ("__Internal")]
	private static extern long _GetFreeSpaceSize();
	[DllImport ("__Internal")]
	private static extern uint _GetRealMemorySize();
	[DllImport ("__Internal")]
	private static extern uint _GetVirtualMemorySize();

	public static long GetFreeSpaceSize()
	{
		long freeSpace = 0;
		return freeSpace;
	}

	public static uint GetRealMemorySize()
	{
		return 0;
	}

	public static uint GetVirtualMemorySize()
	{
		return 0;
	}
}
