/*
 * Three mission requests: MissionList sends a type string, MissionAccept sends one mission id, and
 * MissionAcceptAll overrides only its call name.
 */
namespace Weltavan.ServerApi.SApis.Mission
{
	public class MissionList : SApi
	{
		private string _type;
		
		public MissionList(string type, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_type = type;
		}
		
		public override string name
		{
			get { return "Mission/MissionList"; }
		}
		
		public override string json
		{
			// A null type is written as JSON null.
			get { return SApiJson.Object("type", _type); }
		}
	}
	
	public class MissionAccept : SApi
	{
		private int _missionId;
		
		public MissionAccept(int missionId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_missionId = missionId;
		}
		
		public override string name
		{
			get { return "Mission/MissionAccept"; }
		}
		
		public override string json
		{
			// An id of 5 gives {"missionId":5}.
			get { return SApiJson.Object("missionId", _missionId); }
		}
	}
	
	/// <summary>
	/// Takes no id, unlike MissionAccept.
	/// </summary>
	public class MissionAcceptAll : SApi
	{
		public MissionAcceptAll(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Mission/MissionAcceptAll"; }
		}
	}
}
