/*
 * Holds data for one other player, read by key through PropertyProcess. The fields start at 0, an
 * empty string, false or null, and the scalar properties take the same values as defaults when
 * their keys are read.
 */
using System.Collections.Generic;

namespace MUFriendJWData {
	/// <summary>
	/// 他のプレイヤー1人分(検索結果、フォロー、フォロワー). followingは自分がフォロー中、followedは相手からフォローされている.
	/// </summary>
	public class FollowerData : PRITALIX.JWData {
		private int _userId = 0;
		public int userId {
			get { return _userId; }
		}
		private string _nickName = string.Empty;
		public string nickName {
			get { return _nickName; }
		}
		private int _level = 0;
		public int level {
			get { return _level; }
		}
		private string _comment = string.Empty;
		public string comment {
			get { return _comment; }
		}
		private bool _following = false;
		public bool following {
			get { return _following; }
		}
		private bool _followed = false;
		public bool followed {
			get { return _followed; }
		}
		private List<MUCostumeMasterData> _costumeInfoList = null;
		public List<MUCostumeMasterData> costumeInfoList {
			get { return _costumeInfoList; }
		}
		private MUProfileJWData.FavoriteActorData _favoriteActor = null;
		public MUProfileJWData.FavoriteActorData favoriteActor {
			get { return _favoriteActor; }
		}

		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent) {
			proc.Property("userId", ref _userId, 0);
			// The key is "nickname" in lower case, while the property is nickName.
			proc.Property("nickname", ref _nickName, string.Empty);
			proc.Property("level", ref _level, 0);
			proc.Property("comment", ref _comment, string.Empty);
			proc.Property("following", ref _following, false);
			proc.Property("followed", ref _followed, false);
			// Costume and favorite-actor entries are nested data objects read with this object
			// passed as the parent.
			proc.DataProperty<MUCostumeMasterData>("costumes", ref _costumeInfoList, this);
			proc.DataProperty<MUProfileJWData.FavoriteActorData>("favoriteActor", ref _favoriteActor, this);
		}
	}
}
