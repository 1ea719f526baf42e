/*
 * Lays out one window per gacha series side by side in a container and lets the player page
 * between them by sliding the container. GachaWindowInit rebuilds the windows, can jump to the
 * series with a given order number, and then refreshes the arrows, raycast targets and shown actor
 * for _index. Arrow taps or window flicks call OnPushNext/Prev, which step _index and start
 * coMoveGachaWindow to tween the container to the stored position and refresh the same state. The
 * detail button and the Get methods also read _index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using uTools;
using UnityEngine.UI;

public class MUCostumeGachaTopMenu : MUBaseCanvas
{	
	const float _duration = 0.2f;
	private const float DELAY = 0.19f;

	#region serialized field
	[SerializeField] GameObject _gachaWindowCantainer;
	[SerializeField] GameObject _gachaWindowPrefab;
	[SerializeField] GameObject _nextArrow;
	[SerializeField] GameObject _prevArrow;
	[SerializeField] MUCostumeGachaCreateItemDetailWindow _itemDetailWindow;
	#endregion
	
	#region private field
	List<MUCostumeGachaWindow> _gachaWindowList;
	List<Vector3> _posList;
	bool _isWork;
	int _index;
	/// <summary>
	/// タブ選択系
	/// </summary>
	Toggle _currentToggle;
	public Toggle currentToggle{
		get{
			return _currentToggle;
		}
		set{
			_currentToggle = value;
		}
	}
	#endregion

	/// <summary>
	/// Receives the first costume id of the current series when the shown window changes. It must
	/// be assigned before GachaWindowInit, because ActorChange calls it whenever that series has
	/// costume ids.
	/// </summary>
	public Action<List<int>> _changeActor;
	private void ActorChange()
	{
		// Stops the rotating costume display on every window, so only the current window's display
		// runs afterwards.
		foreach(var v in _gachaWindowList)
		{
			v.UnUpdate();
		}

		if(_gachaWindowList[_index].gachaseriesData.mainCostumeData.costumeIds.Count != 0 )
		{
			_itemDetailWindow.SetActive(true);
			_changeActor(new List<int>(){_gachaWindowList[_index].gachaseriesData.mainCostumeData.costumeIds[0].costumeIdList[0]});
			_gachaWindowList[_index].UpdateShowCos();
		}else{
			_itemDetailWindow.SetActive(false);
		}
	}

	public void GachaWindowInit( Action<string, MUCostumeGachaJWData.GachaButtonData> gachaAction, List<MUCostumeGachaJWData.GachaSeriesData> gachaList, Action<int> updateMainCostume, int orderNo = -1 )
	{
		DestoryGachaWindow();
		_isWork = false;
		_index = 0;
		
		// Windows are spaced 1200 units apart. Window n sits at x = +1200*n and the container
		// target for it is x = -1200*n, so window 2 sits at 2400 and the container moves to -2400
		// to bring it to the origin.
		float margine = 1200f;
		_gachaWindowList = new List<MUCostumeGachaWindow>();
		_posList = new List<Vector3>();
			
		int count = 0;

		foreach (var gachaData in gachaList)
		{
			Vector3 pos = (Vector3.left*(count*margine));
			_posList.Add(pos);
			GameObject window = Instantiate(_gachaWindowPrefab, pos*-1, Quaternion.identity) as GameObject;
			MUCostumeGachaWindow cs = window.GetComponent<MUCostumeGachaWindow>();
			cs.Init(OnPushPrevGachaWindow, OnPushNextGachaWindow, gachaAction, _itemDetailWindow.SetInfo, updateMainCostume, gachaData);
			_gachaWindowList.Add(cs);
			window.transform.SetParent(_gachaWindowCantainer.transform, false);
		
			count++;
		}

		// -1 means no series was requested. Otherwise the window whose orderNo matches is shown at
		// once with a zero-duration tween, and an unmatched orderNo keeps index 0.
		if(orderNo != -1)
		{
			int sOrderNo = 0;
			bool isOrder = false;
			foreach(MUCostumeGachaWindow v in _gachaWindowList)
			{
				if(v.gachaseriesData.orderNo == orderNo)
					{
						isOrder = true;
						break;
					}
				sOrderNo++;
			}
			
			if(isOrder)
			{
				Vector3 cantainerPos = _gachaWindowCantainer.transform.localPosition;
				uTools.uTweenPosition.Begin(_gachaWindowCantainer, cantainerPos, _posList[sOrderNo], 0, 0);
				_index = sOrderNo;
			}
			
		}
		
		UpdateArrowState();
		UpdateCollision();
		ActorChange();
		
		// With a single window both arrows are hidden, overriding UpdateArrowState.
		if(_gachaWindowList.Count == 1)
		{
			SetArrowActive(false);
		}
	}

	public void OnPushNextGachaWindow()
	{
		if(_index >= _posList.Count-1)
		{
			return;
		}
		
		if(_index<0)
		{
			_index = 1;
		}

		// _index is advanced before the coroutine starts, so it already points at the target
		// window during the tween.
		StartCoroutine(coMoveGachaWindow(++_index));
	}

	public void OnPushPrevGachaWindow()
	{
		if(_index <= 0)
		{
			return;
		}

		StartCoroutine(coMoveGachaWindow(--_index));
	}

	IEnumerator coMoveGachaWindow( int index )
	{
		if(_isWork)
		{
			yield break;
		}
		
		_isWork = false;
		SetArrowActive(false);
		Vector3 pos = _gachaWindowCantainer.transform.localPosition;
		uTweenPosition.Begin(_gachaWindowCantainer, pos, _posList[index], _duration, 0).easeType = EaseType.easeInOutQuad;

		// Waits for the tween to finish before making the new window interactive and switching the
		// shown actor.
		yield return new WaitForSeconds(_duration);

		UpdateArrowState();
		UpdateCollision();
		ActorChange();
		
		_isWork = false;
	}

	void UpdateCollision()
	{
		foreach(MUCostumeGachaWindow w in _gachaWindowList)
		{
			// Only the current window's Images stay raycast targets, so taps and drags reach that
			// window alone.
			bool isActive = (w == _gachaWindowList[_index])? true:false;
			SetRayActive(isActive, w.transform);
		}
	}

	void SetRayActive( bool isOnRayCast, Transform t )
	{
		// Walks the whole hierarchy below t depth first and sets raycastTarget on every child
		// Image; t's own Image is left unchanged.
		foreach (Transform child in t)
		{
			SetRayActive(isOnRayCast, child);
			if(child.GetComponent<Image>() !=null)
			{
				child.GetComponent<Image>().raycastTarget = isOnRayCast;
			}
		}
	}

	void SetArrowActive( bool isActive )
	{
		_nextArrow.SetActive(isActive);
		_prevArrow.SetActive(isActive);
	}

	void UpdateArrowState()
	{
		// This case is checked before the index-0 case, so one window alone would show only the
		// prev arrow; GachaWindowInit hides both arrows then.
		if(_index == _gachaWindowList.Count-1)
		{
			_nextArrow.SetActive(false);
			_prevArrow.SetActive(true);
		}
		else if(_index == 0)
		{
			_nextArrow.SetActive(true);
			_prevArrow.SetActive(false);
		}
		else
		{
			_nextArrow.SetActive(true);
			_prevArrow.SetActive(true);
		}
	}

	void DestoryGachaWindow()
	{
		// Resets the container to the origin so the first window, at x = 0, is centered again.
		_gachaWindowCantainer.transform.localPosition = Vector3.zero;
		foreach (Transform child in _gachaWindowCantainer.transform)
			Destroy(child.gameObject);
		_gachaWindowList = null;
	}
	
	public void OnPushChangeCreateActButton( MUCreateCostumeUIMenu uiCanvas, MUCreateCostumeCharacterManager characterCanvas )
	{
		MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.CREATE_ACT);
		uiCanvas.UpdateSceneLabel("CreateAccessory");
		
		StartCoroutine(coCharacterEnable(characterCanvas));
	}

	IEnumerator coCharacterEnable( MUCreateCostumeCharacterManager characterCanvas )
	{
		yield return new WaitForSeconds(DELAY);
		characterCanvas.EnableSetting(false, false, new Vector2(-3.4f, 0.7f));
	}

	public void OnPushCostumeDetailButton()
	{
		MUCostumeGachaJWData.GachaMainCostumeData.CostumeData cd = _gachaWindowList[_index].GetCurrentMainCostumeData();
		MUCostumeMasterData mCos = new MUCostumeMasterData();
		// Requests master data for the current costume id from the server. The completion callback
		// reads it from MUCostumeMasterData.cache and shows the detail dialog.
		MUServerApi.instance.InvokeWWW(
			new UUServerApi.IApi[]{new Weltavan.ServerApi.SApis.Costume.MasterList(new List<int>(){cd.costumeId}, (api, responce)=>{})}
			, ()=>{
				mCos = MUCostumeMasterData.cache.AtId(cd.costumeId);
				var content = MUCommonCostumeInfoDialogContent.GetContent();
				content.SetContentInMasterData(mCos, false);
				MUContentDialog.GetContentDialog(false, true).ShowWithButton("衣装詳細", content, ()=>{}, "閉じる", null,null,null);
			});
	}

	public int GetCurrentGachaOrderNo()
	{
		return _gachaWindowList[_index].gachaseriesData.orderNo;
	}

	public List<int> GetCurrentCostumeList()
	{
		return _gachaWindowList[_index].gachaseriesData.mainCostumeData.costumeIds[0].costumeIdList;
	}

}
