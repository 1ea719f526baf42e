/*
 * Play requests in three namespaces: Play holds List, SingerList and Mission, Play.Rehearsal holds
 * a List, and Play.Event holds List, Info, Reward, BoostItemList and UseBoostItem. Only
 * SingerList, Mission and UseBoostItem override json; the rest keep the base one. The class
 * Play.Mission is a different type from the Mission namespace that holds the mission requests.
 */
namespace Weltavan.ServerApi.SApis.Play
{
	public class List : SApi
	{
		public List(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Play/List"; }
		}
	}
	
	public class SingerList : SApi
	{
		private int _singerId;
		
		public SingerList(int singerId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_singerId = singerId;
		}
		
		public override string name
		{
			get { return "Play/SingerList"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("singerId", _singerId); }
		}
	}
	
	public class Mission : SApi
	{
		private int _repertoireMissionId;
		/// <summary>
		/// Kept as the enum and written as its number when json is read.
		/// </summary>
		private MUStageDifficulty.Type _difficulty;
		
		public Mission(int repertoireMissionId, MUStageDifficulty.Type difficulty, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_repertoireMissionId = repertoireMissionId;
			_difficulty = difficulty;
		}
		
		public override string name
		{
			get { return "Play/Mission"; }
		}
		
		public override string json
		{
			// For id 10 and a difficulty whose value is 2 this gives
			// {"repertoireMissionId":10,"difficulty":2}; SApiJson would write the enum as its
			// number even without the cast.
			get { return SApiJson.Object("repertoireMissionId", _repertoireMissionId, "difficulty", (int)_difficulty); }
		}
	}
}

namespace Weltavan.ServerApi.SApis.Play.Rehearsal
{
	/// <summary>
	/// Another class named List; Play.List, Play.Rehearsal.List and Play.Event.List differ only by
	/// namespace and call name.
	/// </summary>
	public class List : SApi
	{
		public List(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Play/Rehearsal/List"; }
		}
	}
}

namespace Weltavan.ServerApi.SApis.Play.Event
{
	public class List : SApi
	{
		public List(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Play/Event/List"; }
		}
	}
	
	public class Info : SApi
	{
		public Info(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Play/Event/Info"; }
		}
	}
	
	public class Reward : SApi
	{
		public Reward(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Play/Event/Reward"; }
		}
	}
	
	public class BoostItemList : SApi
	{
		public BoostItemList(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Play/Event/BoostItemList"; }
		}
	}
	
	public class UseBoostItem : SApi
	{
		private int _itemId;
		
		public UseBoostItem(int itemId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_itemId = itemId;
		}
		
		public override string name
		{
			get { return "Play/Event/UseBoostItem"; }
		}
		
		public override string json
		{
			// An item id of 8 gives {"itemId":8}.
			get { return SApiJson.Object("itemId", _itemId); }
		}
	}
}
