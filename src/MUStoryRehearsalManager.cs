/*
 * Runs the story rehearsal scene, moving between a top menu and a cast-select canvas. SetupScene
 * starts a costume-series call and a repertoire call. Once the repertoire arrives, it loads the
 * canvases' resources and then finishes after the top menu's move action. A canvas change is
 * requested through the static ChangeCanvasAction, and Update starts a coroutine for it on the
 * next frame. That coroutine fades out, swaps the active canvas, runs the callback, waits while an
 * API flag is set, and fades back in. Button handlers open dialogs, call the server, and build the
 * start data that sends the player to the action part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Weltavan.ServerApi.SApis.Play.Rehearsal;

using Weltavan.ServerApi.SApis.MUServerApisEditCostume;
using PRITALIX;

public class MUStoryRehearsalManager : MUScene {

	[SerializeField]
	private MUStoryRehearsalUIMenu _uiCanvas;

	[SerializeField]
	private MUStoryRehearsalTopMenu _topMenuCanvas;

	[SerializeField]
	private MUStoryRehearsalSelectCast _selectCastCanvas;

	[SerializeField]
	private MUStoryRehearsalActor _actorCanvas;

	[SerializeField]
	private MUStoryRehearsalBackGround _bgCanvas;

	/// <summary>
	/// These are the canvases that ShowCanvas toggles. They are matched to a target by canvasName,
	/// not by reference.
	/// </summary>
	[SerializeField]
	private List<MUBaseCanvas> _changeCanvasList;

	[SerializeField]
	private List<MUStory.StageIconData> _stageIconList;

	[SerializeField]
	private MUActorCastSelect _castSelectCanvas;

	/// <summary>
	/// These three fields are static so the static ChangeCanvasAction can set the target.
	/// _currentCanvas is the shown canvas, _setCanvas is the requested one and _prevCanvas is the
	/// one shown before the last change.
	/// </summary>
	public static MUSTORY_REHEARSAL_CHANGE_CANVAS _currentCanvas;
	private static MUSTORY_REHEARSAL_CHANGE_CANVAS _setCanvas;
	private static MUSTORY_REHEARSAL_CHANGE_CANVAS _prevCanvas;
	
	public enum MUSTORY_REHEARSAL_CHANGE_CANVAS{
		TOP_MENU,
		SELECT_CAST,
		/// <summary>
		/// Length is not a real canvas. GetCanvas returns null for it.
		/// </summary>
		Length
	};


	/// <summary>
	/// ChangeCanvasAction sets this flag and coChangeCanvas clears it. Update polls it.
	/// </summary>
	private static bool _isChangeAction;

	/// <summary>
	/// Each API helper sets this when its call starts and clears it when the call completes. The
	/// canvas coroutine will not fade back in while it is true.
	/// </summary>
	private static bool _isApiConnecting;

	private MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList;

	protected override GameObject GetDialogRoot(){
		return this._uiCanvas.GetDialogRoot ();
	}

	/// <summary>
	/// Length in seconds of each half of the canvas fade.
	/// </summary>
	private float _defaultDelayTime = 0.2f;
	/// <summary>
	/// Progress reaches 0.1 once the repertoire is received, then follows 0.1 + pv * 0.9 during
	/// loading. For example, pv 0.5 reports 0.55 and pv 1 reports 1.0. completion runs only after
	/// the top menu's move action has finished and the performer has been set from the last play
	/// log.
	/// </summary>
	public override void SetupScene(object data, Action<float> progress, Action completion){
		CallCostumeMasterSeriesListDataApi (() => {

		});
		CallRepertoireApi(() =>{
			progress(0.1f);
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			_topMenuCanvas.AddResource(requests);
			_bgCanvas.AddResource(requests);
			_uiCanvas.AddResourcesRequests(requests);
			UUResources.RequestGroup.LoadGroup(requests.ToArray(),
	 		result =>{
				this._topMenuCanvas.Init(this._stageIconList);
				this._topMenuCanvas.FinishMoveAction(true,()=>{
					this._topMenuCanvas.Init(this._stageIconList);
					this._uiCanvas.UpdateSceneLabel("Top");
					_actorCanvas.SetPerformer(_topMenuCanvas.logData);
					completion();
				}, string.Empty);
			},
			pv => progress(0.1f + pv * 0.9f), loadCapacity_: 5);
		});
		// These lines run before either server call returns, so the top menu is active at once and
		// the flags start cleared.
		_isChangeAction = false;
		_currentCanvas = MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU;
		ShowCanvas (_topMenuCanvas);


	}

	private void CallCostumeMasterSeriesListDataApi(Action completion) {
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{
			new MasterSeriesList(new MUCostumeSettingJWData.CostumeSettingSeriesListSendData(), (UUServerApi.IApi api, UUServerApi.Response responce) => {
				// The series list is taken from the "result" entry of the response. The status
				// windows and the start data read it later.
				_seriesList = JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(PRITALIX.SafeValue.AsDictionary(responce.data ),"result");
			})
		},() =>
		{
			_isApiConnecting = false;
			completion();
		});

	}

	private void CallRepertoireApi(Action completion){
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{
			new List((UUServerApi.IApi api, UUServerApi.Response responce) =>{
				// The repertoire list and the last play log go onto the top menu. SetupScene then
				// passes logData to SetPerformer.
				var listData = JWData.Create<MUSelectPerformanceJWData.RepertoireListData>(responce.data);
				this._topMenuCanvas.repertoireList = listData.repertoireList;
				this._topMenuCanvas.logData = listData.logData;
			})
		},() => {
			_isApiConnecting = false;
			completion();
		});
	}



	/// <summary>
	/// StartCoroutine runs coChangeCanvas up to its first yield immediately, and that code clears
	/// _isChangeAction. So each request starts exactly one coroutine.
	/// </summary>
	private void Update() {
		if (_isChangeAction) {
			StartCoroutine(coChangeCanvas(_action));
		}
	}

	/// <summary>
	/// A second request made before the next Update replaces both the target canvas and this
	/// callback.
	/// </summary>
	static System.Action _action;

	/// <summary>
	/// Only records the request. The transition itself starts on the next Update of this manager.
	/// </summary>
	public static void ChangeCanvasAction(MUSTORY_REHEARSAL_CHANGE_CANVAS c,System.Action a = null) {

		_setCanvas = c;
		_isChangeAction = true;

		_action = null;
		_action = a;
	}

	/// <summary>
	/// Maps a canvas enum to its serialized canvas. Length or any other value gives null.
	/// </summary>
	private MUBaseCanvas GetCanvas(MUSTORY_REHEARSAL_CHANGE_CANVAS c) {
		switch (c) {
		case MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU:
			return (_topMenuCanvas as MUBaseCanvas);
		case MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST:
			return (_selectCastCanvas as MUBaseCanvas);
		default:
			return null;
		}
	}

	/// <summary>
	/// An unmapped target leaves the active canvases as they are.
	/// </summary>
	private void ChangeCanvas() {
		MUBaseCanvas tmp = GetCanvas (_setCanvas);
		if (tmp == null) {
			return;
		}

		ShowCanvas (tmp);
	}

	/// <summary>
	/// A canvas is active only when its canvasName equals the target's. If the target is not in the
	/// list, every listed canvas is deactivated.
	/// </summary>
	private void ShowCanvas(MUBaseCanvas target){
		foreach (var _canvas in _changeCanvasList) {
			var _enabled = _canvas.canvasName == target.canvasName ? true : false;
			_canvas.gameObject.SetActive (_enabled);
		}
	}


	/// <summary>
	/// Both cases pass the current canvas as the source and differ only in the target. Any other
	/// value starts no transition.
	/// </summary>
	private IEnumerator coChangeCanvas(Action action = null) {
		
		// メニューのアニメーションが終わったら遷移
		_isChangeAction = false;
		switch (_setCanvas) {
			case MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU:
				yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU, action));
				break;
			case MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST:
				yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST, action));
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The whole transition takes at least two fades of 0.2 s each, plus any wait for API calls.
	/// Buttons on both canvases stay disabled for the entire time.
	/// </summary>
	private IEnumerator coChangeCanvasAction(MUSTORY_REHEARSAL_CHANGE_CANVAS from_, MUSTORY_REHEARSAL_CHANGE_CANVAS to_, Action action = null) {
		MUBaseCanvas current = GetCanvas(from_);
		MUBaseCanvas next = GetCanvas(to_);

		current.SetButtonEnable (false);
		next.SetButtonEnable (false);

		_uiCanvas.fadeImage.enabled = true;
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject,_defaultDelayTime,0.0f,0.0f, 1.0f);

		yield return new WaitForSeconds(_defaultDelayTime);
		// The alphas are switched while the fade image fully covers the screen, so the swap is not
		// visible.
		current.group.alpha = 0.0f;
		next.group.alpha = 1.0f;



		//画面遷移
		ChangeCanvas();

		// コールバック
		if (action != null) {
			action();
		}

		// The state is updated after the callback runs, so the callback still sees the previous
		// _currentCanvas.
		_prevCanvas = _currentCanvas;
		_currentCanvas = _setCanvas;

		// Keeps the screen covered while an API helper call is in flight, so the new canvas is not
		// revealed with stale data.
		while (_isApiConnecting) {
			yield return null;
		}

		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject,_defaultDelayTime,0.0f,1.0f, 0.0f);
		yield return new WaitForSeconds(_defaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;

		current.SetButtonEnable (true);
		next.SetButtonEnable (true);

	}

	/// <summary>
	/// On the top menu, Return leaves the scene. On cast select, it goes back to the top menu with
	/// the camera off, the Top label and the TOP background.
	/// </summary>
	public void OnPushReturn(){
		switch (_currentCanvas) {
		case MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU:
			MUGameManager.instance.GoBackToPrevScene ();
			break;
		case MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST:
			ChangeCanvasAction ( MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU,() => { 
				_actorCanvas.SetCameraActive(false);
				this._uiCanvas.UpdateSceneLabel("Top");
				_bgCanvas.UpdateBG(MUStoryRehearsalBackGround.TextureType.TOP);
			});
			break;
		default:
			break;
		}
	}


	/// <summary>
	/// Uses the mission id and difficulty of the currently selected music unit. After the response
	/// arrives, it loads the first combo reward's icon and the mission list's resources, then shows
	/// the missions dialog.
	/// </summary>
	public void OnPushMusicMission(){
		MURepertoireMissionData missionData = null;

		var Id = this._topMenuCanvas.GetMusicUnit ().repertoire.repertoireMissionId;
		var diffculty = this._topMenuCanvas.GetMusicUnit ().currentStage.difficulty;

		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{
			new Weltavan.ServerApi.SApis.Play.Mission(Id,diffculty,(UUServerApi.IApi api, UUServerApi.Response responce) => {
				missionData = JWData.Create<MURepertoireMissionData>(responce.data);
			})
		},()=>{
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			// This reads comboList[0], so the response must contain at least one combo entry.
			requests.Add (new UUResources.Request<Texture2D> (System.IO.Path.Combine("icon",missionData.missionDataList.comboList[0].reward.resourceId),
			                                               result => { })); 

			missionData.missionDataList.AddResourcesRequests(requests);
			UUResources.RequestGroup.LoadGroup(requests.ToArray(),
			               result => { 	MUDialogs.ShowSongMissions(missionData.missionDataList,null,null);},
			               loadCapacity_:5);
		});
	

	}

	/// <summary>
	/// The callback runs while the fade covers the screen. It updates the status window once with
	/// the data already held, then again when the singer list arrives.
	/// </summary>
	public void OnPushSelectMusic(){
		ChangeCanvasAction (MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST, () => { 

			MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{
				new Weltavan.ServerApi.SApis.Play.SingerList(0,(UUServerApi.IApi api, UUServerApi.Response responce) => {
					PRITALIX.JWDataList<MUSelectPerformanceJWData.PlaySingerList> list = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUSelectPerformanceJWData.PlaySingerList>>(PRITALIX.SafeValue.AsDictionary(responce.data ), "list");
				_selectCastCanvas.singerList = list;
				})
			}, () =>
			{
				_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
			});

			this._uiCanvas.UpdateSceneLabel("SelectCast");
			_actorCanvas.SetPerformerAppearance ();
			_actorCanvas.SetCameraActive(true);
			this._bgCanvas.UpdateBG( MUStoryRehearsalBackGround.TextureType.CAST);
			_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
		});
	}




	/// <summary>
	/// The dialog's first callback starts the cast selector with an exclusion list. The callback
	/// paired with the decide label applies the chosen appearance and refreshes the status window.
	/// The back callback only closes the selector.
	/// </summary>
	public void OnPushSelectCastActor(){
		MUCastSelectDialog.GetContentDialog(false).ShowWithButton("パフォーマー選択", new Action( () => {
			// Starts from ids 1 to 8 and removes the repertoire's performers. For example,
			// performers 2 and 5 leave {1,3,4,6,7,8}. Ids outside 1 to 8 remove nothing.
			List<int> _exIds = new List<int>{1,2,3,4,5,6,7,8};
			foreach (var id in this._topMenuCanvas.GetMusicUnit().repertoire.GetPerformerList()) {
				_exIds.Remove((int)id);
			}
			this._castSelectCanvas.SetDrawMode(true, _exIds ,_actorCanvas.GetPerformerId());
		}), new Action(() => {
			this._actorCanvas.SetPerformerAppearance (this._castSelectCanvas.GetAppearance());
			_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);

			this._castSelectCanvas.SetDrawMode(false, null,0);
		}), "決定", new Action(() => {
			this._castSelectCanvas.SetDrawMode(false, null,0);
		}), "戻る", null);



	}

	/// <summary>
	/// Opens the status detail with the same three inputs that the cast status window uses.
	/// </summary>
	public void OnPushShowStatusDetailButton(){

		MUSelectPerformanceDialogs.ShowStatusDetail(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);

	}

	/// <summary>
	/// The start data is built only inside the callback given to ShowStart.
	/// </summary>
	public void OnPushSelectCastButton(){

		var _startData = new MUACStartData ();



		Action back = () => {
			// The stage starts when the tickets reach the cost. For example, 3 tickets against a
			// cost of 3 proceeds, while 2 shows the shortage dialog with a link to the ticket
			// shop.
			if (MUGameManager.instance.ownUserData.ticket >= _topMenuCanvas.GetMusicUnit().currentStage.cost) {
				var _useActor = MUGameManager.instance.ownUserData.GetActorData(_actorCanvas.GetPerformerId());
				var _useCostumeList = new List<MUCostumeData>();
				foreach (var x in _useActor.costumes) {
					_useCostumeList.Add(MUGameManager.instance.ownUserData.costumes.AtId(x));
				}
				
						MUCostumeSettingJWData.CostumeSettingSeriesListInfo _tmpSeries = null;
						// A series is passed only when there are exactly two costumes with the
						// same seriesid. The loop keeps the last matching series, and in every
						// other case null is passed.
						if (_useCostumeList.Count == 2) {
							// All costume items are member of same series?
							if (_useCostumeList [0].seriesid == _useCostumeList [1].seriesid) {
								foreach (var series in _seriesList.result) {
									if (series.costumeseriesid == _useCostumeList [0].seriesid)
										_tmpSeries = series;
								}
							}
						}
						var status = new MUOutputStatus.Status (_useActor, _useActor.costumes, _tmpSeries, _topMenuCanvas.GetMusicUnit().repertoire.starAttr, null);
				
				_startData.singerType = _selectCastCanvas.currentSingerData.singerType;
				// The singer type and owner details come from the current singer data, but
				// singerId is always 0.
				_startData.singerId = 0;
				
				// The stage name is the first stage resource id, so currentStage needs at least
				// one resource.
				_startData.stageName = _topMenuCanvas.GetMusicUnit().currentStage.stageResourceList[0].resourceId;
				
				_startData.singerOwnerRank = _selectCastCanvas.currentSingerData.singerOwnerRank;
				_startData.singerOwnerName = _selectCastCanvas.currentSingerData.singerOwnerName;
				_startData.singerOwnerId = _selectCastCanvas.currentSingerData.singerOwnerId;


				// Copies the four stats computed above into the start data.
				var _actStatus = new MUActStatus();
				_actStatus.rhythm = status.rhythm;
				_actStatus.technique = status.technique;
				_actStatus.physical = status.physical;
				_actStatus.charisma = status.charisma;

				_startData.actStatus = _actStatus;
				
				_startData.repertoireId = _topMenuCanvas.GetMusicUnit().repertoire.repertoireId;

				_startData.difficulty = _topMenuCanvas.GetMusicUnit().currentStage.difficulty;
				_startData.stageDisplayName = _topMenuCanvas.GetMusicUnit().repertoire.music.title;
				
				
				
				
				_startData.isSingerFollowed = false;
				_startData.eventRenditionId = _topMenuCanvas.GetMusicUnit().repertoire.eventRenditionId;

				
				_startData.performerId = (MUChara.ID)_actorCanvas.GetPerformerId();


				// Moves to the action part scene, handing it the start data.
				MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, _startData, MUSceneTransitionType.ActionPart);
			}
			else{
				MUDialogs.Show("チケット不足", "チケットが不足しています", () => {
					MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket, null, "閉じる", null);
				}, "チケット購入へ", null, "閉じる", null);
			}
		};
		MUSelectPerformanceDialogs.ShowStart(_topMenuCanvas.GetMusicUnit(),back);
	}
}
