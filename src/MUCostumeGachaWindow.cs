/*
 * Panel for one gacha series. It shows the series banner, builds the single and multi draw buttons
 * from the series' button data, and reports horizontal flicks to its owner through callbacks given
 * to Init. UpdateShowCos starts a coroutine that pushes the current main costume and its id
 * through _updateMainCostume and _updateActor, cycling through them when there are several;
 * UnUpdate stops it. Init must run first, because the costume and detail methods read the series
 * data it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using uTools;

public class MUCostumeGachaWindow : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	#region const value
	const float _interval = 3f;
	const float _duration = 0.5f;
	Color _alphaColor = new Color(1,1,1,0);
	/// <summary>
	/// Minimum pointer travel, in screen pixels, from the drag start before a flick fires.
	/// </summary>
	const float _flickRange = 150f;
	#endregion
	
	#region serialize field
	[SerializeField] MUUIButton _singleGacha;
	[SerializeField] MUUIButton _multiGacha;
	[SerializeField] MUUIButton _gachaDetail;
	[SerializeField] Image _currentViewLabel;
	[SerializeField] Image _nextViewLabel;	
	[SerializeField] Sprite _takarattoIcon;
	[SerializeField] Sprite _ticketIcon;
	#endregion

	#region action
	Action _leftFlickAction;
	Action _rightFlickAction;
	#endregion

	#region private field
	MUCostumeGachaJWData.GachaSeriesData _gachaSeriesData;
	MUCostumeGachaJWData.GachaButtonData _singleGachaAction;
	MUCostumeGachaJWData.GachaButtonData _multiGachaAction;
	List<Sprite> _bannerList;
	int _index;
	/// <summary>
	/// Set when a flick fires and cleared in OnEndDrag, so one drag triggers at most one flick.
	/// </summary>
	bool _isWork;
	Vector3 _currentPos;
	Vector3 _prevPos;
	int _showCostumeIndex;
	#endregion

	#region property
	public MUCostumeGachaJWData.GachaSeriesData gachaseriesData{
		get{return _gachaSeriesData;}
	}
	#endregion

	#region IBeginDragHandler implementation
	public void OnBeginDrag (PointerEventData eventData)
	{
		_currentPos = eventData.position;
		_prevPos = eventData.position;
	}
	#endregion

	#region IDragHandler implementation
	public void OnDrag (PointerEventData eventData)
	{
		_currentPos = eventData.position;
		// A leftward drag fires the right-flick action (the top menu's next-window handler); any
		// other drag fires the left-flick action. Distance is measured from the drag start and
		// includes vertical movement.
		if(_prevPos.x > _currentPos.x)
		{
			if(Vector3.Distance(_prevPos, _currentPos) > _flickRange)
			{
				if(_isWork){return;}
				_isWork = true;
				if(_rightFlickAction!=null)
				{
					_rightFlickAction();
				}
			}
		}
		else
		{
			if(Vector3.Distance(_prevPos, _currentPos) > _flickRange)
			{
				if(_isWork){return;}
				_isWork = true;
				if(_leftFlickAction!=null)
				{
					_leftFlickAction();
				}
			}
		}
	}
	#endregion

	#region IEndDragHandler implementation
	public void OnEndDrag (PointerEventData eventData)
	{
		_isWork = false;
		_prevPos = _currentPos;
	}
	#endregion
	
	#region public method
	public Action<MUCostumeGachaJWData.GachaMainCostumeData.CostumeData> _updateMainCostume;
	public Action<int> _updateActor;
	public void Init( Action leftFlick, Action rightFlick, Action<string, MUCostumeGachaJWData.GachaButtonData> gachaAction, Action<MUCostumeGachaJWData.GachaMainCostumeData.CostumeData> updateShowCostume, Action<int> updateActor, MUCostumeGachaJWData.GachaSeriesData gachaData )
	{
		_index = 0;
		_showCostumeIndex = 0;
		// Callbacks are added with +=, so calling Init twice on one window subscribes them twice.
		_leftFlickAction += leftFlick;
		_rightFlickAction += rightFlick;
		_updateMainCostume += updateShowCostume;
		_updateActor += updateActor;
		// Only one banner is listed, so coUpdateLabelInfo exits at once and the banner does not
		// rotate.
		_bannerList = new List<Sprite>{gachaData.banner};
		_currentViewLabel.sprite = gachaData.banner;
		_currentViewLabel.SetNativeSize();
		_gachaSeriesData = gachaData;
		StartCoroutine(coUpdateLabelInfo());

		_singleGacha.SetActive(false);
		_multiGacha.SetActive(false);
		
		foreach( MUCostumeGachaJWData.GachaButtonData gData in _gachaSeriesData.gachaButtonList )
		{
			// A button with drawCount above 1 fills the multi button and any other fills the
			// single button. A later entry of the same kind overwrites the stored data that the
			// click listener reads.
			if(gData.drawCount > 1)
			{
				_multiGacha.SetActive(true);
				_multiGachaAction = gData;
				_multiGacha.onClick.AddListener(()=>
				{
					gachaAction(_gachaSeriesData.title, _multiGachaAction);
				});
				
				if(gData.itemData != null)
				{
					_multiGacha.FindChild("icon").GetComponent<Image>().sprite = _ticketIcon;
				}
				
				_multiGacha.FindChild("icon").GetComponent<Image>().SetNativeSize();
				
				// With an item the label reads held/needed, such as 3/10. A first-free draw shows
				// 0 as the cost.
				int amount = gData.isFirstFree? 0 : gData.mainUseAmount;
				_multiGacha.FindChild("val").GetComponent<Text>().text = gData.itemData != null? gData.itemData.have+"/"+amount.ToString() : amount.ToString();
			}
			else
			{
				_singleGacha.SetActive(true);
				_singleGachaAction = gData;
				_singleGacha.onClick.AddListener(()=>
				{
					gachaAction(_gachaSeriesData.title, _singleGachaAction);
				});
				
				if(gData.itemData != null)
				{
					_singleGacha.FindChild("icon").GetComponent<Image>().sprite = _ticketIcon;
				}
				
				_singleGacha.FindChild("icon").GetComponent<Image>().SetNativeSize();
				
				int amount = gData.isFirstFree? 0 : gData.mainUseAmount;
				_singleGacha.FindChild("val").GetComponent<Text>().text = gData.itemData != null? gData.itemData.have+"/"+amount.ToString() : amount.ToString();
			}
		}
	}

	IEnumerator coUpdateLabelInfo()
	{
		if(_bannerList.Count == 1)
		{
			yield break;
		}
		else
		{
			while(true)
			{
				yield return new WaitForSeconds(_interval);
				// Wraps to 0 after the last banner: with 3 banners the index runs 1, 2, 0, 1.
				_index = _index+1 >= _bannerList.Count? 0: _index+1;
				_nextViewLabel.sprite = _bannerList[_index];
				uTweenAlpha.Begin(_currentViewLabel.gameObject, _duration, 0, 1, 0);
				uTweenAlpha.Begin(_nextViewLabel.gameObject, _duration, 0, 0, 1);
				
				yield return new WaitForSeconds(_duration);
				// After the crossfade, the next sprite is copied to the current label and both
				// alphas are reset, so each cycle fades from current to next again.
				_currentViewLabel.sprite = _nextViewLabel.sprite;
				_currentViewLabel.color = Color.white;
				_nextViewLabel.color = _alphaColor;
			}
		}
	}
	
	IEnumerator coUpdateShowMainCos;
	public void UpdateShowCos()
	{
		if(coUpdateShowMainCos != null)
		{
			// Stops any running cycle first so at most one display coroutine runs per window.
			// _showCostumeIndex is kept, so the cycle resumes at the last shown costume.
			StopCoroutine(coUpdateShowMainCos);
		}
		
		coUpdateShowMainCos = null;
		coUpdateShowMainCos = coUpdateShowMainCostumeInfo();
		StartCoroutine(coUpdateShowMainCos);
	}

	public void UnUpdate()
	{
		if(coUpdateShowMainCos != null)
		{
			StopCoroutine(coUpdateShowMainCos);
		}
		coUpdateShowMainCos=null;
	}
	
	public IEnumerator coUpdateShowMainCostumeInfo()
	{
		_updateMainCostume(_gachaSeriesData.mainCostumeData.costumeDataList[_showCostumeIndex]);
		_updateActor(_gachaSeriesData.mainCostumeData.costumeDataList[_showCostumeIndex].costumeId);
		if(_gachaSeriesData.mainCostumeData.costumeDataList.Count == 1)
		{
			yield break;
		}
		else
		{
			while(true)
			{
				// Switches the shown costume every 9 seconds (3 × _interval).
				yield return new WaitForSeconds(_interval * 3);
				_showCostumeIndex = _showCostumeIndex+1>= _gachaSeriesData.mainCostumeData.costumeDataList.Count? 0 : _showCostumeIndex+1;
				_updateMainCostume(_gachaSeriesData.mainCostumeData.costumeDataList[_showCostumeIndex]);
				_updateActor(_gachaSeriesData.mainCostumeData.costumeDataList[_showCostumeIndex].costumeId);
			}
		}
	}

	public MUCostumeGachaJWData.GachaMainCostumeData.CostumeData GetCurrentMainCostumeData()
	{
		return _gachaSeriesData.mainCostumeData.costumeDataList[_showCostumeIndex];
	}

	public void OnPushGachaDetail()
	{
		MUDialogs.ShowGachaWebView(_gachaSeriesData.seriesId.ToString(), "ガチャ詳細", null, "閉じる", null, null, null);
	}
	#endregion
}
