/*
 * Five friend requests: Search, Follow and Unfollow each send one user id, while FollowList and
 * FollowerList override only their call names.
 */
namespace Weltavan.ServerApi.SApis.Friend
{
	public class Search : SApi
	{
		/// <summary>
		/// The id of the other user, sent under the key friendUserId.
		/// </summary>
		private int _userId;
		
		public Search(int userId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_userId = userId;
		}
		
		public override string name
		{
			get { return "Friend/Search"; }
		}
		
		public override string json
		{
			// An id of 42 gives {"friendUserId":42}; Follow and Unfollow build the same body.
			get { return SApiJson.Object("friendUserId", _userId); }
		}
	}
	
	public class FollowList : SApi
	{
		public FollowList(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Friend/FollowList"; }
		}
	}
	
	public class FollowerList : SApi
	{
		public FollowerList(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Friend/FollowerList"; }
		}
	}
	
	public class Follow : SApi
	{
		private int _userId;
		
		public Follow(int userId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_userId = userId;
		}
		
		public override string name
		{
			get { return "Friend/Follow"; }
		}
		
		public override string json
		{
			// Same body as Search and Follow; only the call name differs.
			get { return SApiJson.Object("friendUserId", _userId); }
		}
	}
	
	public class Unfollow : SApi
	{
		private int _userId;
		
		public Unfollow(int userId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_userId = userId;
		}
		
		public override string name
		{
			get { return "Friend/Unfollow"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("friendUserId", _userId); }
		}
	}
}
