/*
 * Runs the costume gacha scene. SetupScene chains three steps: it fetches the series list, then
 * fetches master data for every featured costume while queuing banner requests, then loads those
 * resources and shows the top menu. A draw goes from OnPushGacha to a confirmation dialog, then to
 * Draw, then to coShowPerformance, which plays the draw effect, switches to the result canvas and
 * shows grade-up dialogs one by one. Canvas switches are requested through static fields that
 * ChangeCanvasAction sets and Update picks up on a later frame, so any caller can start a
 * fade-and-swap without a reference to the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRITALIX;

/// <summary>
/// 衣装作成 (衣装ガチャ) 画面のマネージャー: シリーズ一覧、引く、演出、結果
/// </summary>
public class MUCreateCostumeManager : MUScene
{
	[SerializeField] MUCreateCostumeUIMenu _uiCanvas;
	[SerializeField] MUCreateCostumeCharacterManager _characterCanvas;
	[SerializeField] MUCostumeGachaTopMenu _topMenuCanvas;
	[SerializeField] MUCostumeGachaResult _resultCanvas;
	[SerializeField] GameObject _showPrefab;

	/// <summary>
	/// _currentCanvas is the canvas on screen and _setCanvas the one requested. Both are static, so
	/// they are shared by every instance.
	/// </summary>
	static MUCreateCostume_CHANGE_CANVAS _currentCanvas;
	static MUCreateCostume_CHANGE_CANVAS _setCanvas;
	/// <summary>
	/// ChangeCanvasAction sets this flag and coChangeCanvas clears it as its first step, so one
	/// request starts one transition.
	/// </summary>
	static bool _isChangeAction;
	static System.Action _action;

	readonly float _defaultDelayTime = 0.2f;
	List<MUCostumeGachaJWData.GachaSeriesData> _seriesList;

	protected override GameObject GetDialogRoot()
	{
		return _uiCanvas.GetDialogRoot();
	}

	public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
	{
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.CostumeGacha.SeriesList((api, response) =>
		{
			progress(0.1f);
			_seriesList = JWData.Create<MUCostumeGachaJWData.GachaSeriesListData>(response.data).seriesList;
		}), () =>
		{
			var costumeIds = new List<int>();
			var requests = new List<UUResources.IRequest>();
			foreach (var series in _seriesList)
			{
				// Every featured costume id of every series is collected for the MasterList
				// request that follows.
				series.mainCostumeData.costumeDataList.ForEach(c => costumeIds.Add(c.costumeId));
				// target holds this iteration's series for the banner callback below.
				var target = series;
				requests.Add(new UUResources.Request<Texture2D>("banner/" + series.bannerResourceId, r =>
				{
					// A missing banner texture leaves that series' banner unset instead of failing
					// the load.
					if (r.asset != null)
					{
						target.banner = r.asset.ToSprite();
					}
				}));
			}
			_uiCanvas.AddResourcesRequests(requests);
			MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.MasterList(costumeIds, (api, response) => progress(0.2f)), () =>
			{
				// Progress goes to 0.1 after the series list, 0.2 after the master data, then 0.2
				// + pv * 0.8 while loading; for example, pv 0.5 gives 0.6.
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), r =>
				{
					_topMenuCanvas._changeActor = _characterCanvas.ChangeActor;
					// _changeActor takes a list of ids, while the third argument dresses the actor
					// in a single costume; both end in ChangeActor.
					_topMenuCanvas.GachaWindowInit(OnPushGacha, _seriesList, costumeId => _characterCanvas.ChangeActor(new List<int> { costumeId }));
					_uiCanvas.UpdateSceneLabel("CreateCostume");
					_isChangeAction = false;
					_currentCanvas = MUCreateCostume_CHANGE_CANVAS.TOP_MENU;
					ShowCanvas(GetCanvas(_currentCanvas));
					completion();
				}, pv => progress(0.2f + pv * 0.8f));
			});
		});
	}

	void Update()
	{
		// Update polls the static flag because ChangeCanvasAction is static and cannot start a
		// coroutine itself.
		if (!_isChangeAction)
		{
			return;
		}
		StartCoroutine(coChangeCanvas());
	}

	/// <summary>
	/// 画面を切り替える (次のフレームでフェードして切り替え、その途中で action を実行)
	/// </summary>
	public static void ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS c, System.Action action = null)
	{
		_setCanvas = c;
		_isChangeAction = true;
		_action = action;
	}

	MUBaseCanvas GetCanvas(MUCreateCostume_CHANGE_CANVAS target)
	{
		switch (target)
		{
		case MUCreateCostume_CHANGE_CANVAS.TOP_MENU:
			return _topMenuCanvas;
		case MUCreateCostume_CHANGE_CANVAS.RESULT_ITEM:
			return _resultCanvas;
		}
		return null;
	}

	void ShowCanvas(MUBaseCanvas targetCanvas)
	{
		foreach (var canvas in new MUBaseCanvas[] { _topMenuCanvas, _resultCanvas })
		{
			canvas.gameObject.SetActive(canvas == targetCanvas);
		}
	}

	IEnumerator coChangeCanvas()
	{
		// Clearing the flag first stops Update from starting a second transition on the next
		// frame.
		_isChangeAction = false;
		var current = GetCanvas(_currentCanvas);
		var next = GetCanvas(_setCanvas);
		// An unmapped target leaves the current canvas in place, and the action is not run.
		if (next == null)
		{
			yield break;
		}
		// The action is copied now, so a newer request made during the fade does not change the
		// action run here.
		var action = _action;
		// The outgoing canvas has its buttons disabled for the whole transition; they are enabled
		// again at the end, after that canvas is already hidden.
		current.SetButtonEnable(false);
		_uiCanvas.fadeImage.enabled = true;
		// The cover fades from 0 to 1 over 0.2 s, and the swap happens while the screen is fully
		// covered. The cover then fades back out, for about 0.4 s in total.
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0f, 0f, 1f);
		yield return new WaitForSeconds(_defaultDelayTime);
		if (action != null)
		{
			action();
		}
		ShowCanvas(next);
		_currentCanvas = _setCanvas;
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0f, 1f, 0f);
		yield return new WaitForSeconds(_defaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;
		current.SetButtonEnable(true);
	}

	/// <summary>
	/// 引くボタン: 足りなければ不足のダイアログ、足りれば確認してから引く
	/// </summary>
	void OnPushGacha(string title, MUCostumeGachaJWData.GachaButtonData button)
	{
		// A first-free button costs 0, so the dialog shows no change in the balance. Example: have
		// 300 and mainUseAmount 250 show "300→50"; have 200 shows the lack dialog instead.
		int amount = button.isFirstFree ? 0 : button.mainUseAmount;
		// Without itemData, the draw is priced in tacarat and checked against the user's tacarat.
		string currency = button.itemData != null ? button.itemData.name : "タカラット";
		int have = button.itemData != null ? button.itemData.have : MUGameManager.instance.ownUserData.tacarat;
		if (have < amount)
		{
			ShowLackDialog(currency);
			return;
		}
		MUDialogs.Show(title, string.Format("{0}を{1}個使って{2}回引きますか？\n所持 {3}→{4}", currency, amount, button.drawCount, have, have - amount),
			() => Draw(button, currency), "引く", () => { }, "やめる");
	}

	void ShowLackDialog(string currency)
	{
		MUDialogs.Show(currency + "不足", currency + "が不足しています", null, "閉じる");
	}

	void Draw(MUCostumeGachaJWData.GachaButtonData button, string currency)
	{
		MUCostumeGachaJWData.DrawCostumeData result = null;
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.CostumeGacha.Draw(button.gachaId, (api, response) =>
		{
			// On GEM_LACK, result stays null, so the completion callback returns without updating
			// anything.
			if (response.code == MUServerApi.ResponseCode.GEM_LACK)
			{
				ShowLackDialog(currency);
				return;
			}
			result = JWData.Create<MUCostumeGachaJWData.DrawCostumeData>(SafeValue.AsDictionary(response.data), "result");
		}), () =>
		{
			if (result == null)
			{
				return;
			}
			var own = MUGameManager.instance.ownUserData;
			own.freeTacarat = result.freeTacarat;
			if (button.isFirstFree)
			{
				// The first free draw is used up locally, and the top menu is rebuilt at the
				// current gacha order so the button reflects the change.
				button.isFirstFree = false;
				_topMenuCanvas.GachaWindowInit(OnPushGacha, _seriesList, costumeId => _characterCanvas.ChangeActor(new List<int> { costumeId }), _topMenuCanvas.GetCurrentGachaOrderNo());
			}
			if (button.itemData != null && result.itemData != null)
			{
				button.itemData.have = result.itemData.have;
			}
			var updates = new List<MUCostumeGachaResult.CostumeUpdateInfo>();
			var items = new List<MUCostumeGachaItemData>();
			foreach (var costume in result.costumeList)
			{
				// Costumes not yet owned are added, and owned ones are updated.
				if (own.costumes.AtId(costume.id) == null)
				{
					own.SafeAddCostume(costume);
				}
				else
				{
					own.UpdateCostumeData(costume);
				}
				var grade = result.gradeList.Find(g => g.costumeId == costume.id);
				// Only costumes whose grade changed go into the grade-up list, for example before
				// 1 and after 2.
				if (grade != null && grade.after != grade.before)
				{
					updates.Add(new MUCostumeGachaResult.CostumeUpdateInfo(costume.name, costume.appearanceId, costume.actorid, grade.before, grade.after, costume.rarity));
				}
				items.Add(new MUCostumeGachaItemData(costume));
			}
			_resultCanvas.SetUpdateCostumeInfo(updates);
			_resultCanvas.SetCostumeMaterialInfo(result.givedMaterialList);
			_resultCanvas.SetExtraBonusInfo(result.extraBonusList);
			StartCoroutine(coShowPerformance(items.ToArray(), result.costumeList));
		});
	}

	/// <summary>
	/// 引いた衣装の演出 (終わるかスキップまで)、結果の一覧、グレードアップの知らせ
	/// </summary>
	IEnumerator coShowPerformance(MUCostumeGachaItemData[] items, JWDataList<MUCostumeData> costumes)
	{
		_uiCanvas.fadeImage.enabled = true;
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, 0.5f, 0f, 0f, 1f);
		yield return new WaitForSeconds(0.5f);
		var showObj = Instantiate(_showPrefab, Vector3.right * 4000, Quaternion.identity) as GameObject;
		var manager = showObj.GetComponent<MUCostumeGachaCompletionManager>();
		manager.Init(items);
		showObj.SetActive(true);
		_uiCanvas.fadeImage.enabled = false;
		// Waits frame by frame until the effect reports it has finished. FadeOout returns the fade
		// length, which is waited out before the effect is destroyed.
		while (!manager.isFinish)
		{
			yield return null;
		}
		yield return new WaitForSeconds(manager.FadeOout());
		Destroy(showObj);
		ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.RESULT_ITEM, () =>
		{
			_resultCanvas.SetResultIcon(costumes);
			_uiCanvas.UpdateSceneLabel("Result");
		});
		// Waits 0.2 * 2 + 0.1 = 0.5 s, a little longer than the two 0.2 s fades in coChangeCanvas,
		// so the grade-up dialogs open on the result canvas.
		yield return new WaitForSeconds(_defaultDelayTime * 2 + 0.1f);
		// A copy is passed because ShowUpdateDialogLoop removes entries as it goes.
		ShowUpdateDialogLoop(new List<MUCostumeGachaResult.CostumeUpdateInfo>(_resultCanvas.updateCostumeInfoList));
	}

	void ShowUpdateDialogLoop(List<MUCostumeGachaResult.CostumeUpdateInfo> updates)
	{
		// Each OK shows the next update; the list shrinks by one per dialog, and an empty list
		// ends the chain.
		if (updates.Count == 0)
		{
			return;
		}
		var content = MUCostumeGachaUpdateCostumeDialogContent.GetContent();
		content.SetContent(updates[0]);
		updates.RemoveAt(0);
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("グレードアップ", content, () => ShowUpdateDialogLoop(updates), "OK");
	}

	/// <summary>
	/// 結果からシリーズ一覧へ戻る、一覧ならひとつ前の画面へ
	/// </summary>
	public void OnPushReturnButton()
	{
		if (_currentCanvas == MUCreateCostume_CHANGE_CANVAS.RESULT_ITEM)
		{
			ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.TOP_MENU, () => _uiCanvas.UpdateSceneLabel("CreateCostume"));
		}
		else
		{
			MUGameManager.instance.GoBackToPrevScene();
		}
	}
}
