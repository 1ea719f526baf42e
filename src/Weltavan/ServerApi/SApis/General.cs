/*
 * Login reads the device id from MUDeviceId.id each time json is read, not at construction.
 */
namespace Weltavan.ServerApi.SApis.General
{
	public class Login : SApi
	{
		public Login(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "General/Login"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("deviceId", MUDeviceId.id); }
		}
	}
}
