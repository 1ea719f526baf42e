/*
 * Runs a scene with a top menu canvas and a cast selection canvas, drives the actor and background
 * canvases, and finally builds start data for the action part scene. Setup fetches the costume
 * series list and the repertoire list from the server, then loads resources and initializes the
 * top menu. Canvas switches are requested through static fields by ChangeCanvasAction and picked
 * up in Update. Each switch runs as a coroutine that fades out, swaps canvases, runs the caller's
 * action, waits while _isApiConnecting is set, and fades back in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MUStory;
using Weltavan.ServerApi.SApis.MUServerApisEditCostume;
using Weltavan.ServerApi.SApis.Play;

public class MUStoryRegularManager : MUScene {
	[SerializeField]
	MUStoryRegularUIMenu _uiCanvas;

	[SerializeField]
	MUStoryRegularTopMenu _topMenuCanvas;

	[SerializeField]
	MUStoryRegularSelectCast _selectCastCanvas;

	[SerializeField]
	MUStoryRegularActor _actorCanvas;

	[SerializeField]
	MUStoryRegularBackGround _bgCanvas;

	/// <summary>
	/// Every canvas that ShowCanvas toggles. Matching is by canvasName, so a target absent from
	/// this list leaves every listed canvas hidden.
	/// </summary>
	[SerializeField]
	List<MUBaseCanvas> _changeCanvasList;

	[SerializeField]
	List<StageIconData> _stageIconList;

	[SerializeField]
	MUActorCastSelect _castSelectCanvas;

	public enum MUSTORY_COMMON_CHANGE_CANVAS
	{
		TOP_MENU = 0,
		SELECT_CAST,

		Length,
	}

	/// <summary>
	/// Static because ChangeCanvasAction is static, so the value outlives the instance; SetupScene
	/// resets it to TOP_MENU.
	/// </summary>
	public static MUSTORY_COMMON_CHANGE_CANVAS _currentCanvas;

	static MUSTORY_COMMON_CHANGE_CANVAS _setCanvas;

	static MUSTORY_COMMON_CHANGE_CANVAS _prevCanvas;

	/// <summary>
	/// Set by ChangeCanvasAction and cleared as the first step of coChangeCanvas, so each request
	/// starts exactly one transition.
	/// </summary>
	static bool _isChangeAction = false;

	/// <summary>
	/// Shared by both setup requests: each sets it when it starts and clears it on completion, and
	/// the transition coroutine waits on it before fading back in.
	/// </summary>
	static bool _isApiConnecting = false;

	MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList;

	/// <summary>
	/// Length in seconds of each fade half, so a transition spends about 0.4 s fading plus any API
	/// wait.
	/// </summary>
	float _defaultDelayTime = 0.2f;

	//finish setup scene
	public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
	{
		// The series list request runs alongside the repertoire request with no completion work;
		// _seriesList is filled in its response callback and later feeds the status windows.
		CallCostumeMasterSeriesListDataApi(() =>
		{
		});

		//Call Api
		CallRepertoireApi(()=>
		{
			// Progress is split: 10% once the repertoire list arrives, and the remaining 90%
			// tracks resource loading. For example, half loaded reports 0.1 + 0.5 * 0.9 = 0.55.
			progress(0.1f);
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			_topMenuCanvas.AddResource(requests);
			_bgCanvas.AddResource(requests);
			_uiCanvas.AddResourcesRequests(requests);
			UUResources.RequestGroup.LoadGroup(requests.ToArray(),
				result =>
				{
					_topMenuCanvas.Init(_stageIconList);
					// The performer is restored from the repertoire log only after the move
					// action, and completion fires last.
					_topMenuCanvas.FinishMoveAction(true,()=>
					{
						_topMenuCanvas.Init(_stageIconList);
						_uiCanvas.UpdateSceneLabel("Top");
						_actorCanvas.SetPerformer(_topMenuCanvas.logData);
						completion();
					},string.Empty);
				},
				secondDownloadProgress =>
				{
					progress(0.1f + secondDownloadProgress * (1.0f - 0.1f));
				});
		});

		
		
		// These run at once, before either API call returns, so the top menu canvas is shown while
		// data loads.
		_isChangeAction = false;
		_currentCanvas = MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU;
		ShowCanvas(_topMenuCanvas);
	}

	void CallCostumeMasterSeriesListDataApi( System.Action completion )
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
		{
			new MasterSeriesList(new MUCostumeSettingJWData.CostumeSettingSeriesListSendData(),
			(api, responce) => 
			{
				_seriesList = PRITALIX.SafeValue.AsDictionary(responce.data,null).Create<MUCostumeSettingJWData.CostumeSettingSeriesList>("result");
			})
		},() => { _isApiConnecting = false; completion(); });
	}

	void CallRepertoireApi(System.Action completion)
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] 
		{
			new List(
			(api,responce) => 
			{	
					// The repertoire list and last play log go straight into the top menu canvas,
					// where SetPerformer later reads the log.
					MUSelectPerformanceJWData.RepertoireListData data = responce.data.Create<MUSelectPerformanceJWData.RepertoireListData>();
					_topMenuCanvas.repertoireList = data.repertoireList;
					_topMenuCanvas.logData = data.logData;
			}	
			)
		},
		() => { _isApiConnecting = false; completion(); }	
			);
	}


	protected override GameObject GetDialogRoot()
	{
		return _uiCanvas.GetDialogRoot();
	}

	void Update()
	{
		// Turns a pending static request into a coroutine; coChangeCanvas clears the flag before
		// its first yield, so the same request is not started twice.
		if (!_isChangeAction)
		{
			return;
		}
		StartCoroutine(coChangeCanvas(_action));
	}

	static System.Action _action;
	public static void ChangeCanvasAction(MUSTORY_COMMON_CHANGE_CANVAS c, System.Action a = null)
	{
		// Only records the request. A second call before the next Update overwrites both target
		// and action, so only the last one runs.
		_setCanvas = c;
		_isChangeAction = true;
		_action = null;
		_action = a;
	}

	MUBaseCanvas GetCanvas(MUSTORY_COMMON_CHANGE_CANVAS c)
	{
		// Length or any other value yields null, which ChangeCanvas ignores.
		switch( c )
		{
			case MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU:
				return _topMenuCanvas;
			case MUSTORY_COMMON_CHANGE_CANVAS.SELECT_CAST:
				return _selectCastCanvas;
			default:
				return null;
		}
	}

	void ChangeCanvas()
	{
		MUBaseCanvas target = GetCanvas(_setCanvas);
		if (target == null)
		{
			return;
		}
		ShowCanvas(target);
	}

	void ShowCanvas(MUBaseCanvas target)
	{
		//target以外は非表示に
		for (int n = 0; n < _changeCanvasList.Count; n++)
		{
			// Compares by canvasName rather than by reference.
			bool isActive = _changeCanvasList[n].canvasName == target.canvasName ? true : false;
			_changeCanvasList[n].gameObject.SetActive(isActive);
		}
	}

	IEnumerator coChangeCanvas(System.Action action = null)
	{
		// Only the two known canvases transition; any other target is dropped without a fade.
		_isChangeAction = false;
		switch (_setCanvas)
		{
		case MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU:
		case MUSTORY_COMMON_CHANGE_CANVAS.SELECT_CAST:
			yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas,action));
			break;
		default:
			break;
		}
	}

	IEnumerator coChangeCanvasAction(MUSTORY_COMMON_CHANGE_CANVAS from_, MUSTORY_COMMON_CHANGE_CANVAS to_,System.Action action = null)
	{
		// Buttons on both canvases are disabled for the whole transition. The fade image goes from
		// alpha 0 to 1 over _defaultDelayTime, and the swap and the caller's action happen while
		// it is opaque.
		MUBaseCanvas current = GetCanvas(from_);
		MUBaseCanvas next = GetCanvas(to_);

		current.SetButtonEnable(false);
		next.SetButtonEnable(false);
		_uiCanvas.fadeImage.enabled = true;

		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 0.0f, 1.0f);
		yield return new WaitForSeconds(_defaultDelayTime);

		current.group.alpha = 0.0f;
		next.group.alpha = 1.0f;

		ChangeCanvas();

		if (action != null)
		{
			action();
		}

		// _currentCanvas is updated after the action runs, so during the action it still names the
		// canvas being left.
		_prevCanvas = _currentCanvas;
		_currentCanvas = _setCanvas;

		// Holds the screen faded out until every flagged API call has completed.
		while (_isApiConnecting)
		{
			yield return null;
		}

		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 1.0f, 0.0f);
		yield return new WaitForSeconds(_defaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;

		current.SetButtonEnable(true);
		next.SetButtonEnable(true);
		yield break;
	}

	//SDK maneger call callback
	public void OnPushReturn()
	{
		// Back from the top menu leaves the scene; from cast selection it returns to the top menu,
		// hiding the actor camera and restoring the top label and background.
		switch (_currentCanvas)
		{
			case MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU:
				MUGameManager.instance.GoBackToPrevScene();
				break;
			case MUSTORY_COMMON_CHANGE_CANVAS.SELECT_CAST:
				ChangeCanvasAction(MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU,()=>
				{
					_actorCanvas.SetCameraActive(false);
					_uiCanvas.UpdateSceneLabel("Top");
					_bgCanvas.UpdateBG(MUStoryRegularBackGround.TextureType.TOP);
				});
				break;
		}
	}

	public void OnPushSelectSingerActor()
	{
		// Choosing a singer updates the top menu and the actor first. It then fetches that
		// singer's list for the cast canvas and refreshes the status window once the call
		// completes.
		MUSelectPerformanceDialogs.ShowSelectSinger(_topMenuCanvas.GetMusicUnit().repertoire.GetSingerList(), _topMenuCanvas.GetMusicUnit().currentSelectSinger, (id) =>
		{
			_topMenuCanvas.GetMusicUnit().currentSelectSinger = id;
			_actorCanvas.SetSingerAppearance(id);
			_topMenuCanvas.UpdateDetailWindowInfo();
			_topMenuCanvas.SetSingerName(id);

			MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
					new SingerList(
						id,
						(api, responce) =>
						{
							PRITALIX.JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerData = responce.data.Create<PRITALIX.JWDataList<MUSelectPerformanceJWData.PlaySingerList>>("list");
							_selectCastCanvas.singerList = singerData;
						})
			},
			() =>
			{
				_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
			});
		}, () => {},null);
	}

	public void OnPushMusicMission()
	{
		MURepertoireMissionData missionData = null;

		// Fetches missions for the current repertoire and stage difficulty, then loads the reward
		// icon of the first combo entry plus the mission list's own resources before showing the
		// dialog. The response must hold at least one combo entry; if loading fails, the method
		// only logs.
		int id = _topMenuCanvas.GetMusicUnit().repertoire.repertoireMissionId;
		MUStageDifficulty.Type stageDifficulty = _topMenuCanvas.GetMusicUnit().currentStage.difficulty;
		//difficulty
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
		{
			new Mission(id, stageDifficulty, (api,responce) =>
			{
				missionData = responce.data.Create<MURepertoireMissionData>();
			})
		},() =>
		{
			//load resources
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			requests.Add(new UUResources.Request<Texture2D>(
				Path.Combine("icon", missionData.missionDataList.comboList[0].reward.resourceId),
				(result) => {}));
			missionData.missionDataList.AddResourcesRequests(requests);
			UUResources.RequestGroup.LoadGroup(requests.ToArray(),
											   (UUResources.OnCompletion<UnityEngine.Object>)((UUResources.Result<UnityEngine.Object> result) => {
					if (result.code == UUResources.ResultCode.Success)
					{
						MUDialogs.ShowSongMissions(missionData.missionDataList);
						return;
					}
					Debug.Log(result.asset.name);
				}
			));
		});
	}

	/// <summary>
	/// Show Cast Select Window
	/// </summary>
	public void OnPushSelectMusic()
	{
		// Runs while the screen is faded out: the singer is set from the chosen id, then the
		// performer is replaced if it matches the singer, so GetPerformerId is settled before the
		// status refresh.
		ChangeCanvasAction(MUSTORY_COMMON_CHANGE_CANVAS.SELECT_CAST, () =>
		{
			_uiCanvas.UpdateSceneLabel("SelectCast");
			_actorCanvas.SetSingerAppearance(_topMenuCanvas.GetMusicUnit().currentSelectSinger);
			_actorCanvas.SetPerformerAppearance();
			_actorCanvas.SetCameraActive(true);
			_bgCanvas.UpdateBG(MUStoryRegularBackGround.TextureType.CAST);
			//Call Api
			MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
					new SingerList(
						_topMenuCanvas.GetMusicUnit().currentSelectSinger,
						(api, responce) => 
						{
							PRITALIX.JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerData = responce.data.Create<PRITALIX.JWDataList<MUSelectPerformanceJWData.PlaySingerList>>("list");
							_selectCastCanvas.singerList = singerData;
						})
			},
			() =>
			{
				_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr );
			});
		});
	}

	/// <summary>
	/// Show Select Singers Dialog
	/// </summary>
	public void OnPushSelectCastSinger()
	{
		// The chosen singer record becomes current; the start data later takes its singer type and
		// owner fields from it.
		MUSelectPerformanceSelectFriendDialogContent.Show(_selectCastCanvas.singerList,(MUSelectPerformanceJWData.PlaySingerList singerData) => 
			{
				_actorCanvas.SetSingerAppearance(singerData);
				_selectCastCanvas.currentSingerData = singerData;
				_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
			});
	}

	/// <summary>
	/// Show Select Performer Dialog
	/// </summary>
	public void OnPushSelectCastActor()
	{
		MUCastSelectDialog.GetContentDialog(false).ShowWithButton("パフォーマー選択", () => {
			// The character list given to the cast select canvas depends on the repertoire: with
			// eventRenditionId 0 it holds only the singer's id, otherwise ids 1 to 8 minus the
			// repertoire's performer list. Confirming applies the chosen appearance and refreshes
			// the status; both buttons reset the draw mode.
			if (_topMenuCanvas.GetMusicUnit().repertoire.eventRenditionId == 0)
			{
				List<int> select = new List<int>() { _actorCanvas.GetSingerId() };
				_castSelectCanvas.SetDrawMode(true, select, _actorCanvas.GetPerformerId());
			}
			else
			{
				List<int> allCharaList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
				foreach (int performerId in _topMenuCanvas.GetMusicUnit().repertoire.GetPerformerList())
				{
					allCharaList.Remove(performerId);
				}

				_castSelectCanvas.SetDrawMode(true, allCharaList, _actorCanvas.GetPerformerId());
			}	
		},
		() => {
			_actorCanvas.SetPerformerAppearance(_castSelectCanvas.GetAppearance());
			_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
			_castSelectCanvas.SetDrawMode(false, null);
		},
		"決定",
		() => {
			_castSelectCanvas.SetDrawMode(false, null);
		},
		"戻る");
	}

	/// <summary>
	/// Show Performer's AP Status Dialog
	/// </summary>
	public void OnPushShowStatusDetailButton()
	{
		MUSelectPerformanceDialogs.ShowStatusDetail(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
	}

	/// <summary>
	/// Move Game Play Scene
	/// </summary>
	public void OnPushSelectCastButton()
	{
		MUACStartData startData = new MUACStartData();
		// Start data is built only inside the callback passed to the start dialog. With enough
		// tickets for the stage cost, the performer's costumes are collected, and exactly two
		// costumes sharing a series id pull that series into the status calculation; otherwise the
		// series stays null. When tickets are short, a dialog offers the shop.
		System.Action start = () =>
		{
			if (MUGameManager.instance.ownUserData.ticket >= _topMenuCanvas.GetMusicUnit().currentStage.cost)
			{
				MUActorData performer = MUGameManager.instance.ownUserData.GetActorData(_actorCanvas.GetPerformerId());
				List<MUCostumeData> performerCostumes = new List<MUCostumeData>();
				foreach (int costumeId in performer.costumes)
				{
					performerCostumes.Add(MUGameManager.instance.ownUserData.costumes.AtId(costumeId));
				}
				MUCostumeSettingJWData.CostumeSettingSeriesListInfo SeriesData = null;
				if (performerCostumes.Count == 2 && performerCostumes[0].seriesid == performerCostumes[1].seriesid)
				{
					// The loop does not break, so if series ids repeat, the last match wins.
					foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo SeriesList in _seriesList.result)
					{
						if (SeriesList.costumeseriesid == performerCostumes[0].seriesid)
						{
							SeriesData = SeriesList;
						}
					}
				}
				MUOutputStatus.Status outputStatus = new MUOutputStatus.Status(performer, performer.costumes, SeriesData, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
				startData.singerType = _selectCastCanvas.currentSingerData.singerType;
				startData.singerId = _topMenuCanvas.GetMusicUnit().currentSelectSinger;
				startData.stageName = GetStageName(startData.singerId);
				startData.singerOwnerRank = _selectCastCanvas.currentSingerData.singerOwnerRank;
				startData.singerOwnerName = _selectCastCanvas.currentSingerData.singerOwnerName;
				startData.singerOwnerId = _selectCastCanvas.currentSingerData.singerOwnerId;
				// A single singer costume sets only tops; otherwise tops and bottoms come from the
				// first two singer appearances.
				if (_selectCastCanvas.currentSingerData.costumes.Count == 1)
				{
					startData.singerTops = _actorCanvas.GetSingerApparances()[0].id;
				}
				else
				{
					startData.singerTops = _actorCanvas.GetSingerApparances()[0].id;
					startData.singerBottoms = _actorCanvas.GetSingerApparances()[1].id;
				}
				startData.actStatus = new MUActStatus
				{
					rhythm = outputStatus.rhythm,
					technique = outputStatus.technique,
					physical = outputStatus.physical,
					charisma = outputStatus.charisma,
				};
				startData.repertoireId = _topMenuCanvas.GetMusicUnit().repertoire.repertoireId;
				startData.difficulty = _topMenuCanvas.GetMusicUnit().currentStage.difficulty;
				startData.stageDisplayName = _topMenuCanvas.GetMusicUnit().repertoire.music.title;
				startData.isSingerFollowed = false;
				startData.eventRenditionId = _topMenuCanvas.GetMusicUnit().repertoire.eventRenditionId;
				startData.performerId = (MUChara.ID)_actorCanvas.GetPerformerId();
				MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, startData, MUSceneTransitionType.ActionPart);
			}
			else
			{
				MUDialogs.Show("チケット不足", "チケットが不足しています", () => {
					MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket, null, "閉じる", null, null);
				},
				"チケット購入へ",
				null,
				"閉じる",
				null);
			}
		};
		MUSelectPerformanceDialogs.ShowStart(_topMenuCanvas.GetMusicUnit(), start);
	}

	string GetStageName(int singerId)
	{
		// Returns the resource id of the first stage entry for this singer, or an empty string
		// when the current stage has none.
		foreach(MUSelectPerformanceJWData.StageResourceData resource in _topMenuCanvas.GetMusicUnit().currentStage.stageResourceList)
		{
			if (singerId == resource.singerId)
			{
				return resource.resourceId;
			}
		}
		return string.Empty;
	}
}
