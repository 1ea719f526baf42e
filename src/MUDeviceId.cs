/*
 * Returns a device id that is cached after first use. It comes from a debug setting when that is
 * set, otherwise from persistent storage, and otherwise it is a new hyphen-free GUID that is saved
 * for later runs.
 */
using System;
using PRITALIX;
using UnityEngine;

public static class MUDeviceId
{
	static string _id = null;
	public static string id
	{
		get
		{
			if(_id != null)
			{
				return _id;
			}
			_id = MUGameSetting.instance.debugDeviceId;
			if(_id != null)
			{
				return _id;
			}
			if(!PRITALIX.FileUtility.ReadPersistentString("DeviceInfo", "deviceId", out _id, true))
			{
				_id = Guid.NewGuid().ToString("N");
				FileUtility.WritePersistentString("DeviceInfo", "deviceId", _id, true, true );
			}
			return _id;
		}
	}
}
