using System.Collections.Generic;

namespace Weltavan.ServerApi.SApis.Costume
{
	/// <summary>
	/// Answers the owned costumes as a JWDataList&lt;MUCostumeData&gt; in response.data, after
	/// adding the master records sent with them to the costume master cache, so each owned costume
	/// finds its master record when it is read.
	/// </summary>
	public class UserList : SApi
	{
		private bool _diff;
		
		public UserList(bool diff, UUServerApi.OnResponse onResponse) : base(delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				if (response.code == 0)
				{
					MasterList.AddCache(response.data, "master");
					response.data = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUCostumeData>>(response.data, "list");
				}
				
				if (onResponse != null)
				{
					onResponse(api, response);
				}
			})
		{
			_diff = diff;
		}
		
		public override string name
		{
			get { return "Costume/UserList"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("diff", _diff); }
		}
	}
	
	/// <summary>
	/// Adds the master records to MUCostumeMasterData.cache and hands them on as a
	/// JWDataList&lt;MUCostumeMasterData&gt; in response.data.
	/// </summary>
	public class MasterList : SApi
	{
		private List<int> _costumeIds;
		
		public MasterList(List<int> costumeIds, UUServerApi.OnResponse onResponse) : base(delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				if (response.code == 0)
				{
					response.data = AddCache(response.data, "list");
				}
				
				if (onResponse != null)
				{
					onResponse(api, response);
				}
			})
		{
			_costumeIds = costumeIds;
		}
		
		public override string name
		{
			get { return "Costume/MasterList"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("costumeIds", _costumeIds); }
		}
		
		internal static PRITALIX.JWDataList<MUCostumeMasterData> AddCache(object data, string key)
		{
			PRITALIX.JWDataList<MUCostumeMasterData> list = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUCostumeMasterData>>(data, key);
			PRITALIX.JWDataList<MUCostumeMasterData> added = new PRITALIX.JWDataList<MUCostumeMasterData>();
			
			if (list == null)
			{
				return new PRITALIX.JWDataList<MUCostumeMasterData>();
			}
			
			foreach (MUCostumeMasterData master in list)
			{
				if (MUCostumeMasterData.cache.AtId(master.id) == null)
				{
					added.Add(master);
				}
			}
			
			MUCostumeMasterData.AddCache(added);
			
			return list;
		}
	}
}
