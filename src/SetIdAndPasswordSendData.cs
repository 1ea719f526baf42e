/*
 * Request data whose ids and password properties are bound by PropertyProcess to the JSON keys
 * "id" and "password".
 */
using UnityEngine;

public class SetIdAndPasswordSendData : PRITALIX.JWData
{
	private string _ids;
	private string _password;

	public SetIdAndPasswordSendData()
	{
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
	
	protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
	{
		proc.Property("id", ref _ids);
		proc.Property("password", ref _password);
	}

}
