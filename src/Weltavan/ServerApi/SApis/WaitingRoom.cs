/*
 * Request for the WaitingRoom/ActorRoomList endpoint. Its json property wraps the actor id given
 * to the constructor under the "actorId" key through SApiJson.Object, and onResponse is passed to
 * the SApi base.
 */
namespace Weltavan.ServerApi.SApis.WaitingRoom
{
	public class ActorRoomList : SApi
	{
		private int _actorId;
		
		public ActorRoomList(int actorId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_actorId = actorId;
		}
		
		public override string name
		{
			get { return "WaitingRoom/ActorRoomList"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("actorId", _actorId); }
		}
	}
}
