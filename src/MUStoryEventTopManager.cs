/*
 * Sets up the event top scene in two rounds of server calls. The first round fetches the event
 * info and its rewards; if no event is running, the scene shows a closing dialog and moves to the
 * story top. The second round fetches the event's novel list and the master data of the reward
 * costumes. After that, the texts, story list and reward windows are filled in and the menu
 * resources are loaded. Progress reports 0.5 after the first round and climbs to 1 while the
 * resources load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PRITALIX;

/// <summary>
/// イベントトップ. イベントの情報、ストーリー一覧、報酬衣装を出し、ストーリーはノベルで開く
/// </summary>
public class MUStoryEventTopManager : MUScene
{
	[SerializeField] private GameObject _dialogRoot;
	[SerializeField] private MUUIMenuRef _uiMenuRef;
	[SerializeField] private Text _eventName;
	[SerializeField] private Text _term;
	[SerializeField] private Text _point;
	[SerializeField] private MUUIListViewController _storyList;
	[SerializeField] private MUStoryEventTopRewardDetailWindow _pointReward;
	[SerializeField] private MUStoryEventTopRewardDetailWindow _rankingReward;

	private MUSelectPerformanceJWData.EventRenditionData _rendition;
	private MUSelectPerformanceJWData.EventRewardData _reward;

	protected override GameObject GetDialogRoot()
	{
		return _dialogRoot;
	}

	/// <summary>
	/// イベントが無ければ期間外のダイアログを出してストーリートップへ戻る
	/// </summary>
	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		_storyList.onClickItem.AddListener(OnClickStory);
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
			new Weltavan.ServerApi.SApis.Play.Event.Info((api, response) => {
				// A failed info call leaves _rendition null, which the check below treats as no
				// event.
				_rendition = response.code == 0 ? JWData.Create<MUSelectPerformanceJWData.EventRenditionData>(response.data) : null;
			}),
			new Weltavan.ServerApi.SApis.Play.Event.Reward((api, response) => {
				_reward = JWData.Create<MUSelectPerformanceJWData.EventRewardData>(response.data);
			})
		}, () => {
			progress(0.5f);
			// Compares local time with the end date, so an event that has already ended also
			// counts as outside its period.
			if (_rendition == null || DateTime.Now > _rendition.endDate)
			{
				MUDialogs.Show("イベント開催期間外", "イベントの開催期間が終了しました。", () => {
					MUGame.ChangeScene(MUSceneID.StoryTop, MUSceneTransitionType.QuickStar);
				}, "閉じる", null, null, null);
				// completion is called right away so scene setup finishes, while the scene change
				// waits for the dialog to close.
				completion();
				return;
			}
			var costumes = new List<int>();
			// Collects the costume ids of every reward feature so their master data is loaded in
			// the next round.
			foreach (var feature in _reward.featureList)
			{
				costumes.AddRange(feature.GetCostumes());
			}
			var stories = new List<MUUIListItemView.Info>();
			// The novel call adds one story row per novel; the rows are put on the list only after
			// both calls finish.
			MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
				new Weltavan.ServerApi.SApis.Novel.Event.List(_rendition.eventRenditionId, (api, response) => {
					foreach (var novel in JWData.Create<JWDataList<MUSelectPerformanceJWData.EventNovelData>>(response.data, "list"))
					{
						stories.Add(new MUSelectPerformanceEventStoryItemListView.EventStoryInfo(novel));
					}
				}),
				new Weltavan.ServerApi.SApis.Costume.MasterList(costumes, null)
			}, () => {
				_eventName.text = _rendition.name;
				_term.text = _rendition.startDate.ToString("yyyy/MM/dd HH:mm") + " 〜 " + _rendition.endDate.ToString("yyyy/MM/dd HH:mm");
				_point.text = "イベントポイント " + _rendition.point.now + "pt  次の報酬まで " + _rendition.point.next + "pt";
				_storyList.SetItemInfos(stories);
				_pointReward.SetInfo(_reward, true);
				// The ranking window shows only when isRanking is 1.
				_rankingReward.gameObject.SetActive(_rendition.isRanking == 1);
				if (_rendition.isRanking == 1)
				{
					_rankingReward.SetRankingInfo(_reward, true);
				}
				var requests = new List<UUResources.IRequest>();
				_uiMenuRef.AddResourcesRequests(requests);
				// Maps resource progress from the 0–1 range into 0.5–1, so loading halfway reports
				// 0.75.
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => completion(), pv => progress(0.5f + pv * 0.5f));
			});
		});
	}

	/// <summary>
	/// 押された行のストーリーを開く (ロック中の行は押せない)
	/// </summary>
	void OnClickStory(int index)
	{
		// index is not used; rows are found by their selected flag, and every selected row opens
		// its novel.
		foreach (var row in _storyList.GetComponentsInChildren<MUSelectPerformanceEventStoryItemListView>())
		{
			if (row.selected)
			{
				row.OnPushEventNovel();
			}
		}
	}

	public void OnPushReturn()
	{
		// Falls back to the home scene when there is no previous scene to return to.
		if (!MUGameManager.instance.GoBackToPrevScene())
		{
			MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar, true);
		}
	}
}
