/*
 * Runs the cast-list scene. It fetches actor profiles and voice situations from the server, loads
 * every canvas's resources in one group, then shows either the top menu or the screen named by a
 * SetupData. Screen switches go through the static ChangeCanvasAction, which only records the
 * target and an optional callback. On the next Update a coroutine fades an overlay in, runs the
 * callback, activates the target canvas and fades back out, with both canvases' buttons disabled
 * until it ends. Other handlers leave for the story, costume or home scenes.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Weltavan.ServerApi.SApis.CastList;
using Weltavan.ServerApi.SApis.Voice;

/// <summary>
/// キャスト一覧画面のマネージャー
/// </summary>
public class MUCastListManager : MUScene
{
	/// <summary>
	/// キャスト一覧画面の変更する項目
	/// </summary>
	public enum MUCastList_CHANGE_CANVAS
	{
		/// <summary>
		/// These values name the screens, but GetCanvas maps only TOP_MENU and SELECT_CAST to
		/// canvases. For PROFILE and Lenght it returns null.
		/// </summary>
		TOP_MENU = 0,
		SELECT_CAST,
		PROFILE,
		Lenght,
	}
	/// <summary>
	/// セットアップデータ
	/// </summary>
	public class	SetupData
	{
		/// <summary>
		/// キャラクターID
		/// </summary>
		public int	characterId;

		/// <summary>
		/// 開始するcanvas
		/// </summary>
		public MUCastListManager.MUCastList_CHANGE_CANVAS showCanvas;
	};
	/// <summary>
	/// キャスト一覧画面のUI画面
	/// </summary>
	[SerializeField]
	private MUCastListUIMenu _uiCanvas;

	/// <summary>
	/// キャスト一覧画面の背景画面
	/// </summary>
	[SerializeField]
	private MUCastListBackGround _bgCanvas;
	
	/// <summary>
	/// キャスト一覧画面のトップ画面
	/// </summary>
	[SerializeField]
	private MUCastListTopMenu _topMenuCanvas;

	/// <summary>
	/// キャスト一覧画面の選択画面
	/// </summary>
	[SerializeField]
	private MUCastListSelectCast _selectCastCanvas;
	
	[SerializeField]
	private MUCastListActor			_actorCanvas;

	/// <summary>
	/// キャスト一覧画面の切り替え項目リスト
	/// </summary>
	[SerializeField]
	private List<MUBaseCanvas>	_changeCanvasList;

	/// <summary>
	/// 現在の状態
	/// </summary>
	static public MUCastListManager.MUCastList_CHANGE_CANVAS _currentCanvas;
	
	/// <summary>
	/// These statics carry a pending switch from ChangeCanvasAction to Update and the coroutine.
	/// Being static, they are shared by every instance.
	/// </summary>
	static private MUCastListManager.MUCastList_CHANGE_CANVAS _setCanvas;
	static private bool _isChangeAction;
	static private System.Action _action;
	private MUCastListJWData.ActorProfile _actorProfile;

	/// <summary>
	/// Length in seconds of each half of the fade, so a full switch takes about 0.4 seconds.
	/// </summary>
	private readonly float _defaultDelayTime = 0.2f;
	
	/// <summary>
	/// ダイアログのルートを取得する
	/// </summary>
	/// <returns></returns>
	protected override GameObject GetDialogRoot()
	{
		return _uiCanvas.DialogRoot();
	}

	/// <summary>
	/// シーンをセットアップする
	/// </summary>
	/// <param name="data"></param>
	/// <param name="progress"></param>
	public override void SetupScene( object data, System.Action<float> progress, System.Action completion )
	{
		// Both server calls are sent in one InvokeWWW. The final callback receives no data of its
		// own; Init relies on _actorProfile and the voice data that the two response handlers
		// stored.
		MUServerApi.instance.InvokeWWW(
			new UUServerApi.IApi[]{
				new ActorMainList(
					(api, responce) =>{
						progress(0.1f);
						// JWData作成
						if(_actorProfile == null)
						{
							// The profile is built only once; when _actorProfile already exists, a
							// new response is not parsed.
							_actorProfile = PRITALIX.JWData.Create<MUCastListJWData.ActorProfile>(responce.data, null);
						}
					}
				),
				new SituationList("cast",
				    (api, responce) => {
						progress(0.2f);
						var result = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUVoiceJWData.VoiceSituationData>>(PRITALIX.SafeValue.AsDictionary(responce.data), "result");
						_selectCastCanvas.VoiceInit(result);
					})
			},
			() => {
				// Clearing the static flag here drops any switch left pending from an earlier
				// visit.
				_actorCanvas.SetVoiceEvent(OnPushVoiceButton);
				// ボタンが押されているのギミックを解除する
				_isChangeAction = false;
				
				// Resource progress pv (0 to 1) is mapped onto the remaining range. For example,
				// pv 0.5 reports 0.2 + 0.4 = 0.6, and pv 1 reports 1.0.
				var requests = new List<UUResources.IRequest>();
				
				// 初期化処理
				Init(data, (pv) => { progress(0.2f + (pv * 0.8f)); }, () => { completion(); }, requests);
			}
		);
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data"></param>
	/// <param name="progress"></param>
	/// <param name="completion"></param>
	/// <param name="requests"></param>
	private void Init( object data, System.Action<float> progress, System.Action completion, List<UUResources.IRequest> requests )
	{
		// リクエストを追加
		_uiCanvas.AddResourcesRequests(requests);
		// Every canvas appends to the same list, so one LoadGroup fetches all resources.
		_bgCanvas.AddResourcesRequests(requests);
		_selectCastCanvas.AddResource(requests);
		_topMenuCanvas.AddRequest(requests);
		
		MUTutorialSlide	tutorialSlide = null;
		//  チュートリアルの画像を追加する
		if( data == null )
		{
			// The tutorial slide is queued only when no SetupData was passed, which is the
			// top-menu entry. It is shown later in that branch's cmp.
			tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed( MUTutorialSlide.SlideType.Cast, requests );
		}

		UUResources.RequestGroup.LoadGroup(
			requests.ToArray(),
			delegate(UUResources.Result<UnityEngine.Object> result) {
				// 初期画面が設定されているならば
				if( data != null )
				{	// 指定された画面に設定する
					// data is expected to be a SetupData. Its showCanvas picks the background, the
					// current screen and the visible canvas.
					SetupData seatData = data as SetupData;
					
					_bgCanvas.UpdateImage(seatData.showCanvas);
					
					_currentCanvas = seatData.showCanvas;
					
					_uiCanvas.UpdateSceneLabel("Profile");
					
					System.Action cmp = () => {
						if( seatData.showCanvas == MUCastListManager.MUCastList_CHANGE_CANVAS.SELECT_CAST )
						{
							// For SELECT_CAST, completion is handed to CreateSpineData, so scene
							// setup only finishes once the model is built; other screens complete
							// straight away.
							_actorCanvas.ShowActor(false, seatData.characterId);
							_selectCastCanvas.SetActorImageActive(true);
							_selectCastCanvas.CreateSpineData( seatData.characterId, completion);
						}
						else
						{
							completion();
						}
						
						ShowCanvas(GetCanvas(_currentCanvas));
					};
					
					// Both branches wait for _selectCastCanvas.Init to call back. Then LvcInit
					// fills the top menu from _actorProfile and cmp finishes setup; the list
					// argument is not used.
					_selectCastCanvas.Init(
						(List<int> list) => {
							_topMenuCanvas.LvcInit(_actorProfile);
							cmp();
						}
					, _actorProfile);
				}
				else
				{	// TOPの画面を表示設定する
					_bgCanvas.UpdateImage(MUCastListManager.MUCastList_CHANGE_CANVAS.TOP_MENU);
					
					_currentCanvas = MUCastListManager.MUCastList_CHANGE_CANVAS.TOP_MENU;
					_uiCanvas.UpdateSceneLabel("CastSelect");
					
					System.Action cmp = () => {
						// tutorialSlide was queued above, because this branch only runs when data
						// is null.
						MUTutorialSlide.Show( tutorialSlide );
						completion();
						ShowCanvas(GetCanvas(_currentCanvas));
					};

					_selectCastCanvas.Init(
						(List<int> list) => {
							_topMenuCanvas.LvcInit(_actorProfile);
							cmp();
						},
						_actorProfile);
				}
			},
			delegate (float pv) {
				progress(pv);
			}
		);
	}
	
	private void Update()
	{
		// The flag is checked every frame. coChangeCanvas clears it in the part that
		// StartCoroutine runs at once, so each request starts one coroutine.
		if(_isChangeAction == false)
		{
			return ;
		}
		
		// キャストの切り替えを行う
		StartCoroutine( coChangeCanvas() );
	}
	
	/// <summary>
	/// 変更アクションを起こす
	/// </summary>
	/// <param name="c">Canvas</param>
	static public void	ChangeCanvasAction( MUCastList_CHANGE_CANVAS c, System.Action action = null )
	{
		// Only records the request; the switch happens on a later frame. A second call before then
		// overwrites the target and callback, so only the last request is carried out.
		_setCanvas = c;
		_isChangeAction = true;
		_action = null;
		_action = action;
	}
	
	/// <summary>
	/// 対象のcanvasを探し出す
	/// </summary>
	private MUBaseCanvas	GetCanvas( MUCastList_CHANGE_CANVAS target )
	{
		var canvas = null as MUBaseCanvas;
		
		// Any value other than the two handled cases leaves canvas null.
		switch( target )
		{
		case MUCastList_CHANGE_CANVAS.TOP_MENU:
			canvas = _topMenuCanvas;
			break;
		case MUCastList_CHANGE_CANVAS.SELECT_CAST:
			canvas = _selectCastCanvas;
			break;

		}
		
		return canvas;
	}
	
	/// <summary>
	/// 変更する
	/// </summary>
	private void	ChangeCanvas()
	{
		var canvas = GetCanvas(_setCanvas);
		
		// When the target has no canvas, _currentCanvas keeps its old value.
		if( canvas == null )
		{
			return ;
		}
		
		ShowCanvas( canvas );
		_currentCanvas = _setCanvas;
	}
	
	/// <summary>
	/// コルーチン
	/// </summary>
	private System.Collections.IEnumerator coChangeCanvas()
	{
		// ボタンが押されているのギミックを解除する
		_isChangeAction = false;
		
		//アクターの状態を見方別に画面を変更する
		switch (_setCanvas) {
		// Both cases start the same transition. Any other target starts nothing.
		case MUCastList_CHANGE_CANVAS.TOP_MENU:
			yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, _action));
			break;
		case MUCastList_CHANGE_CANVAS.SELECT_CAST:
			yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, _action));
			break;
		}
	}
	/// <summary>
	/// アニメーションを行う
	/// </summary>
	private System.Collections.IEnumerator coChangeCanvasAction( MUCastList_CHANGE_CANVAS from_, MUCastList_CHANGE_CANVAS to_, System.Action action = null )
	{
		// from_ is the screen in _currentCanvas and to_ is the target. When they are equal,
		// current and next are the same canvas.
		var	current = GetCanvas(from_);
		var next    = GetCanvas(to_);
		
		// クリック禁止
		current.SetButtonEnable(false);
		next.SetButtonEnable(false);
		
		// フェード画像の再生
		_uiCanvas.fadeImage.enabled = true;
		
		// Fades the overlay's alpha from 0 to 1 over _defaultDelayTime. The wait that follows lets
		// it cover the screen before the swap.
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0f, 0f, 1f);
		
		yield return new WaitForSeconds(_defaultDelayTime);
		
		current.group.alpha = 0f;
		next.group.alpha    = 1f;
		
		//アクション実行中なら実行する
		if(action != null)
		{
			// The callback runs while the overlay is opaque, so the background and model changes
			// it makes stay hidden. ChangeCanvas then updates _currentCanvas.
			action();
		}
		
		// canvasを変更する
		ChangeCanvas();
		
		// Fades the overlay back from 1 to 0. After the wait, input is enabled again on both
		// canvases.
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0f, 1f, 0f);
		
		yield return new WaitForSeconds(_defaultDelayTime);
		
		// フェード画像の終了
		_uiCanvas.fadeImage.enabled = false;
		
		// クリックを許可する
		current.SetButtonEnable(true);
		next.SetButtonEnable(true);
	}
	
	/// <summary>
	/// canvasを表示する
	/// </summary>
	private void ShowCanvas(MUBaseCanvas targetCanvas)
	{
		foreach (var elem in _changeCanvasList)
		{
			// Canvases are matched by canvasName. Those in _changeCanvasList that share the
			// target's name stay active; all others are deactivated.
			var active = (elem.canvasName == targetCanvas.canvasName) ? true : false;

			elem.gameObject.SetActive (active);
		}
	}
	
	// ----------------------------------------------
	/// <summary>
	/// 戻る処理
	/// </summary>
	public void		OnPushReturnButton()
	{
		// If the previous scene was CharacterStory or CharacterStatus, the button goes to Home
		// instead. Any other previous scene is returned to directly.
		if (MUGameManager.instance.prevScene != MUSceneID.CharacterStory && MUGameManager.instance.prevScene != MUSceneID.CharacterStatus ) {
			MUGame.ChangeScene(MUGameManager.instance.prevScene, MUSceneTransitionType.QuickStar);			
		} else {
			MUGame.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar);
		}
	}
	
	/// <summary>
	/// キャラクター選択ボタンを押した
	/// </summary>
	/// <param name="item"></param>
	public void OnPushCastSelect (MUCastListItemView	item)
	{
		MUCastList_CHANGE_CANVAS nextCanvas = MUCastList_CHANGE_CANVAS.SELECT_CAST;

		// The callback runs mid-fade to set the background and build the chosen actor's model.
		// Unlike during setup, no completion is passed to CreateSpineData.
		ChangeCanvasAction(nextCanvas , () => {
			
			_bgCanvas.UpdateImage(nextCanvas);
			
			_actorCanvas.ShowActor(false, item.actorId);
			_selectCastCanvas.SetActorImageActive(true);
			_selectCastCanvas.CreateSpineData(item.actorId);
			
		});
	}
	
	/// <summary>
	/// アクター立ち絵をクリックした時
	/// </summary>
	public void OnPushActorImage(MUCastListActorImageInfo info)
	{
		MUCharacterStoryManager.SetupData data = new MUCharacterStoryManager.SetupData();
		data.characterID = info.actorId;
		
		MUGame.ChangeScene( MUSceneID.CharacterStory, data, MUSceneTransitionType.QuickStar );
	}
	
	/// <summary>
	/// 着せ替え画面へ移行する
	/// </summary>
	public void	OnPushEditCostume()
	{
		// Passes the id of the actor that _actorCanvas currently shows as the scene data.
		MUGame.ChangeScene(MUSceneID.EditCostume, _actorCanvas.currentId, MUSceneTransitionType.QuickStar);
	}
	
	/// <summary>
	/// ストーリー画面へ遷移
	/// </summary>
	public void OnPushActorStory ()
	{
		MUCharacterStoryManager.SetupData data = new MUCharacterStoryManager.SetupData();
		data.characterID = _actorCanvas.currentId;
		
		MUGame.ChangeScene( MUSceneID.CharacterStory, data, MUSceneTransitionType.QuickStar );
	}
	
	/// <summary>
	/// Registered in SetupScene as _actorCanvas's voice event, and forwards the press to the
	/// select-cast canvas.
	/// </summary>
	public void OnPushVoiceButton()
	{
		_selectCastCanvas.OnPushVoiceButton();
	}
};
