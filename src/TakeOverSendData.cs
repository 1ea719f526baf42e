/*
 * Request data carrying os, ids, password and deviceid. PropertyProcess binds them to the keys
 * "os", "id", "password" and "deviceId", so the key names differ from the property names for ids
 * and deviceid.
 */
using UnityEngine;

public class TakeOverSendData : PRITALIX.JWData
{
	private string _os;
	private string _ids;
	private string _password;
	private string _deviceid;

	public TakeOverSendData()
	{
	}
	
	public string os
	{
		get { return _os; }
		set { _os = value; }
	}
	
	public string ids
	{
		get { return _ids; }
		set { _ids = value; }
	}
	
	public string password
	{
		get { return _password; }
		set { _password = value; }
	}

	public string deviceid
	{
		get { return _deviceid; }
		set { _deviceid = value; }
	}

	protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
	{
		proc.Property("deviceId", ref _deviceid);
		proc.Property("os", ref _os);
		proc.Property("id", ref _ids);
		proc.Property("password", ref _password);
	}

}
