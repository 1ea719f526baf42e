/*
 * Friend list row. FriendInfo keeps the follower data and uses the nickname as the row text, and
 * UpdateStatus shows the level in the rank field.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フォロー一覧の一行. プレイヤー名とランクを見せる.
/// </summary>
public class MUFriendFollowListItemView : MUUIListItemView {
	public class FriendInfo : MUUIListItemView.Info {
		private MUFriendJWData.FollowerData _friendData;

		public FriendInfo(MUFriendJWData.FollowerData friendData) : base(friendData.nickName) {
			_friendData = friendData;
		}

		public MUFriendJWData.FollowerData friendData {
			get { return _friendData; }
		}
	}

	[SerializeField] private Text _rank;

	public override void UpdateStatus() {
		base.UpdateStatus();
		// Assumes the row's info is a FriendInfo.
		_rank.text = (info as FriendInfo).friendData.level.ToString();
	}
}
