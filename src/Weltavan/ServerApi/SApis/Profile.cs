/*
 * Four profile requests, each sending one value set at construction: ProfileGet sends a user id,
 * SetFavoriteActor an actor id, and SetNickName and SetComment one string each.
 */
namespace Weltavan.ServerApi.SApis.Profile
{
	public class ProfileGet : SApi
	{
		private int _userId;
		
		public ProfileGet(int userId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_userId = userId;
		}
		
		public override string name
		{
			get { return "Profile/ProfileGet"; }
		}
		
		public override string json
		{
			// The key is profileUserId, unlike the Friend requests, which send user ids as
			// friendUserId.
			get { return SApiJson.Object("profileUserId", _userId); }
		}
	}
	
	public class SetFavoriteActor : SApi
	{
		private int _actorId;
		
		public SetFavoriteActor(int actorId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_actorId = actorId;
		}
		
		public override string name
		{
			get { return "Profile/SetFavoriteActor"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("actorId", _actorId); }
		}
	}
	
	public class SetNickName : SApi
	{
		private string _nickname;
		
		public SetNickName(string nickname, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_nickname = nickname;
		}
		
		public override string name
		{
			get { return "Profile/SetNickName"; }
		}
		
		public override string json
		{
			// SApiJson escapes quotes, backslashes and control characters in the nickname, so a
			// nickname with a quote still gives valid JSON; null is written as null.
			get { return SApiJson.Object("nickname", _nickname); }
		}
	}
	
	public class SetComment : SApi
	{
		private string _comment;
		
		public SetComment(string comment, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_comment = comment;
		}
		
		public override string name
		{
			get { return "Profile/SetComment"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("comment", _comment); }
		}
	}
}
