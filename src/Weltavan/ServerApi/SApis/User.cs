/*
 * User requests: Create, Exists, PolicyAgree and CancelBan send a device id and other values given
 * at construction, while GeneralInfo and HomeData override only their call names. Create and
 * Exists also send the platform as text under the key os.
 */
namespace Weltavan.ServerApi.SApis.User
{
	public class Create : SApi
	{
		private string _deviceId;
		/// <summary>
		/// Kept as the enum and turned into text only when json is read.
		/// </summary>
		private PRITALIX.DeviceInfo.Platform _platform;
		private string _userName;
		private string _inviteCode;
		
		public Create(string deviceId, PRITALIX.DeviceInfo.Platform platform, string userName, string inviteCode, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_deviceId = deviceId;
			_platform = platform;
			_userName = userName;
			_inviteCode = inviteCode;
		}
		
		public override string name
		{
			get { return "User/Create"; }
		}
		
		public override string json
		{
			// The platform is sent as the lower-cased name of its enum member, not as its number,
			// and ToLower follows the current culture; a null userName or inviteCode is written as
			// JSON null.
			get { return SApiJson.Object("deviceId", _deviceId, "os", _platform.ToString().ToLower(), "name", _userName, "inviteCode", _inviteCode); }
		}
	}
	
	public class Exists : SApi
	{
		private string _deviceId;
		private PRITALIX.DeviceInfo.Platform _platform;
		
		public Exists(string deviceId, PRITALIX.DeviceInfo.Platform platform, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_deviceId = deviceId;
			_platform = platform;
		}
		
		public override string name
		{
			get { return "User/Exists"; }
		}
		
		public override string json
		{
			// Writes the device id and os the same way as Create, without the name or the invite
			// code.
			get { return SApiJson.Object("deviceId", _deviceId, "os", _platform.ToString().ToLower()); }
		}
	}
	
	public class GeneralInfo : SApi
	{
		public GeneralInfo(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "User/GeneralInfo"; }
		}
	}
	
	public class PolicyAgree : SApi
	{
		private string _deviceId;
		private int _policyVersion;
		
		public PolicyAgree(string deviceId, int policyVersion, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_deviceId = deviceId;
			_policyVersion = policyVersion;
		}
		
		public override string name
		{
			get { return "User/PolicyAgree"; }
		}
		
		public override string json
		{
			// A policy version of 2 gives the quoted device id followed by "policyVersion":2.
			get { return SApiJson.Object("deviceId", _deviceId, "policyVersion", _policyVersion); }
		}
	}
	
	public class CancelBan : SApi
	{
		private string _deviceId;
		
		public CancelBan(string deviceId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_deviceId = deviceId;
		}
		
		public override string name
		{
			get { return "User/CancelBan"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("deviceId", _deviceId); }
		}
	}
	
	public class HomeData : SApi
	{
		public HomeData(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "User/HomeData"; }
		}
	}
}
