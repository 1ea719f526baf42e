/*
 * Runs the friend scene. SetupScene fetches the follow and follower lists through CallListApi,
 * loads UI and tutorial resources, then shows the follow list; CallListApi is called again after
 * each follow change to refresh the counts and reload the detail. The scene swaps between a list
 * view and a detail canvas. ShowList fills the list from _follows or _followers and binds the
 * touch actors to followers, while the ShowDetail overloads hide the list and fill the detail
 * canvas. _listType remembers the last list shown, for the return button and row taps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Weltavan.ServerApi.SApis.Friend;

/// <summary>
/// フレンド画面. フォロー・フォロワーの一覧、ID検索、プレイヤー詳細とフォローの切り替え.
/// </summary>
public class MUFriendManager : MUScene {

	[SerializeField]
	private MUFriendUIMenu _uiCanvas = null;

	[SerializeField]
	private MUFriendTopMenu _topMenuCanvas = null;

	[SerializeField]
	private MUFriendPlayerDetail _detailCanvas = null;

	[SerializeField]
	private MUUIListViewController _listView = null;

	[SerializeField]
	private GameObject _noneText = null;

	[SerializeField]
	private List<MUFriendTouchActor> _touchActors = null;

	/// <summary>
	/// These stay null until the first CallListApi completes; ShowList and the count labels read
	/// them, so they must run after it.
	/// </summary>
	private PRITALIX.JWDataList<MUFriendJWData.FollowerData> _follows = null;
	private PRITALIX.JWDataList<MUFriendJWData.FollowerData> _followers = null;
	private MUFriendPlayerDetail.SelectType _listType = MUFriendPlayerDetail.SelectType.FOLLOW;

	protected override GameObject GetDialogRoot() {
		return _uiCanvas.GetDialogRoot();
	}

	public override void SetupScene(object data, Action<float> progress, Action completion) {
		_listView.onClickItem.AddListener(OnSelectListItem);
		// No search is made here, so onSearch is null and userId stays 0.
		CallListApi(null, () => {
			progress(0.2f);
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			_uiCanvas.AddResourcesRequests(requests);
			MUTutorialSlide tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Friend, requests);

			UUResources.RequestGroup.LoadGroup(requests.ToArray(),
				(result) => {
					ShowList(MUFriendPlayerDetail.SelectType.FOLLOW);
					completion();
					MUTutorialSlide.Show(tutorialSlide);
				},
				(pv) => {
					// Example: pv 0.5 gives 0.2 + 0.4 = 0.6.
					progress(0.2f + (pv * 0.8f));
				}
			);
		});
	}

	/// <summary>
	/// フォロー・フォロワー一覧を取り直す. userIdを渡すとそのプレイヤーも検索し直してonSearchに渡す.
	/// </summary>
	private void CallListApi(Action<MUFriendJWData.FollowerData> onSearch, Action completion, int userId = 0) {
		MUFriendJWData.FollowerData searched = null;
		List<UUServerApi.IApi> apis = new List<UUServerApi.IApi>() {
			new FollowList((api, responce) => {
				_follows = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUFriendJWData.FollowerData>>(responce.data, "list");
			}),
			new FollowerList((api, responce) => {
				_followers = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUFriendJWData.FollowerData>>(responce.data, "list");
			}),
		};
		// userId 0 means no search; the Search call is added only for a nonzero id.
		if (userId != 0) {
			apis.Add(new Search(userId, (api, responce) => {
				searched = PRITALIX.JWData.Create<MUFriendJWData.FollowerData>(responce.data, "user");
			}));
		}
		MUServerApi.instance.InvokeWWW(apis.ToArray(), () => {
			_topMenuCanvas.followText = _follows.Count.ToString();
			_topMenuCanvas.followerText = _followers.Count.ToString();
			// A skipped or failed search leaves searched null, so onSearch is not called;
			// completion runs either way.
			if (onSearch != null && searched != null) {
				onSearch(searched);
			}
			completion();
		});
	}

	private void ShowList(MUFriendPlayerDetail.SelectType type) {
		_listType = type;
		_detailCanvas.SetActive(false);
		_listView.SetActive(true);
		_uiCanvas.UpdateSceneLabel(type.ToString());

		List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
		foreach (var data in type == MUFriendPlayerDetail.SelectType.FOLLOW ? _follows : _followers) {
			infos.Add(new MUFriendFollowListItemView.FriendInfo(data));
		}
		_listView.SetItemInfos(infos);
		_noneText.SetActive(infos.Count == 0);

		for (int i = 0; i < _touchActors.Count; i++) {
			MUFriendTouchActor touchActor = _touchActors[i];
			// Touch actors show followers only, whichever list is selected. For example, with 3
			// actors and 1 follower, actor 0 is shown and actors 1 and 2 are hidden.
			touchActor.SetActive(i < _followers.Count);
			if (i < _followers.Count) {
				touchActor.followerData = _followers[i];
				touchActor.UpdateInfo(_followers[i].following);
				touchActor._showDetailCanvas = ShowDetail;
				touchActor._updateSelectActor = (actor) => { };
				touchActor._updateSceneLabel = _uiCanvas.UpdateSceneLabel;
			}
		}
	}

	private void OnSelectListItem(int index) {
		var info = _listView.GetItemInfo<MUFriendFollowListItemView.FriendInfo>(index);
		// Follow rows pass the whole FriendInfo to the detail canvas, and follower rows pass only
		// the follower data; detailData reads back whichever was used.
		if (_listType == MUFriendPlayerDetail.SelectType.FOLLOW) {
			ShowDetail(() => _detailCanvas.SetFriendInfo(info));
		} else {
			ShowDetail(info.friendData);
		}
	}

	private void ShowDetail(MUFriendJWData.FollowerData data) {
		ShowDetail(() => _detailCanvas.SetFriendInfo(data));
	}

	private void ShowDetail(Action setInfo) {
		_listView.SetActive(false);
		_noneText.SetActive(false);
		_detailCanvas.SetActive(true);
		setInfo();
		_uiCanvas.UpdateSceneLabel("DETAIL");
	}

	private MUFriendJWData.FollowerData detailData {
		get {
			return _detailCanvas.type == MUFriendPlayerDetail.SelectType.FOLLOW ? _detailCanvas.info.friendData : _detailCanvas.followerInfo;
		}
	}

	public void OnPushFollowListButton() {
		ShowList(MUFriendPlayerDetail.SelectType.FOLLOW);
	}

	public void OnPushFollowerListButton() {
		ShowList(MUFriendPlayerDetail.SelectType.FOLLOWER);
	}

	public void OnPushSearchButton() {
		MUFriendSearchIdDialog.GetContentDialog().ShowWithButton((userId) => {
			MUServerApi.instance.InvokeWWW(new Search(userId, (api, responce) => {
				// Code 0 is success, and a missing user shows a not-found dialog; other codes show
				// nothing here.
				if (responce.code == 0) {
					ShowDetail(PRITALIX.JWData.Create<MUFriendJWData.FollowerData>(responce.data, "user"));
				} else if (responce.code == MUServerApi.ResponseCode.DB_NOT_FOUND_USER_DATA) {
					MUDialogs.Show("ID検索", "ID:" + userId + " のプレイヤーは見つかりませんでした");
				}
			}));
		});
	}

	/// <summary>
	/// 詳細のボタン. フォロー中なら外し、そうでなければフォローする.
	/// </summary>
	public void OnPushFollowButton() {
		var data = detailData;
		// Unfollows when the detail came from the follow list or the player is already followed;
		// otherwise it follows.
		bool unfollow = _detailCanvas.type == MUFriendPlayerDetail.SelectType.FOLLOW || data.following;
		UUServerApi.IApi api = unfollow
			? (UUServerApi.IApi)new Unfollow(data.userId, (a, responce) => OnFollowResponce(responce.code, data.nickName + "さんのフォローを外しました"))
			: new Follow(data.userId, (a, responce) => OnFollowResponce(responce.code, data.nickName + "さんをフォローしました"));
		// After the call, both lists are fetched again with this user searched anew, and
		// ShowDetail(FollowerData) reopens the detail with the fresh following state.
		MUServerApi.instance.InvokeWWW(api, () => {
			CallListApi(ShowDetail, () => { }, data.userId);
		});
	}

	private void OnFollowResponce(int code, string message) {
		// Codes not listed here show no dialog.
		switch (code) {
		case MUServerApi.ResponseCode.Success:
			MUDialogs.Show("フォロー", message);
			break;
		case MUServerApi.ResponseCode.FRIEND_FOLLOW_MAX:
			MUDialogs.Show("フォロー失敗", "これ以上フォローできません");
			break;
		case MUServerApi.ResponseCode.FRIEND_FOLLOWER_MAX:
			MUDialogs.Show("フォロー失敗", "このプレイヤーはこれ以上フォローされることができません");
			break;
		case MUServerApi.ResponseCode.FRIEND_ALREADY_FOLLOW:
			MUDialogs.Show("フォロー失敗", "既にフォローしています");
			break;
		case MUServerApi.ResponseCode.FRIEND_NOT_FOLLOW:
			MUDialogs.Show("フォロー失敗", "フォローしていません");
			break;
		}
	}

	public void OnPushReturnButton() {
		// On the detail canvas, return goes back to the list last shown. Otherwise it goes to the
		// previous scene, or to Home when GoBackToPrevScene returns false.
		if (_detailCanvas.gameObject.activeSelf) {
			ShowList(_listType);
		} else if (!MUGameManager.instance.GoBackToPrevScene()) {
			MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar);
		}
	}
}
