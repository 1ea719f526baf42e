/*
 * Novel requests across three namespaces: Start and Finish each send a novel number,
 * Novel.Actor.List sends an actor id and Novel.Event.List sends an event rendition id. Each stores
 * its one value at construction and writes it when json is read.
 */
namespace Weltavan.ServerApi.SApis.Novel
{
	public class Start : SApi
	{
		private int _novelNo;
		
		public Start(int novelNo, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_novelNo = novelNo;
		}
		
		public override string name
		{
			get { return "Novel/Start"; }
		}
		
		public override string json
		{
			// A novel number of 3 gives {"novelNo":3}; Finish sends the same body under its own
			// call name.
			get { return SApiJson.Object("novelNo", _novelNo); }
		}
	}
	
	public class Finish : SApi
	{
		private int _novelNo;
		
		public Finish(int novelNo, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_novelNo = novelNo;
		}
		
		public override string name
		{
			get { return "Novel/Finish"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("novelNo", _novelNo); }
		}
	}
}

namespace Weltavan.ServerApi.SApis.Novel.Actor
{
	/// <summary>
	/// Shares the name List with the event version below; only the namespace tells them apart.
	/// </summary>
	public class List : SApi
	{
		private int _actorId;
		
		public List(int actorId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_actorId = actorId;
		}
		
		public override string name
		{
			get { return "Novel/Actor/List"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("actorId", _actorId); }
		}
	}
}

namespace Weltavan.ServerApi.SApis.Novel.Event
{
	public class List : SApi
	{
		private int _eventRenditionId;
		
		public List(int eventRenditionId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_eventRenditionId = eventRenditionId;
		}
		
		public override string name
		{
			get { return "Novel/Event/List"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("eventRenditionId", _eventRenditionId); }
		}
	}
}
