/*
 * Tappable actor for one follower. Setting followerData dresses the actor from the follower's
 * costumes, and UpdateInfo writes the name label and toggles the icon. A short press released over
 * a collider calls the detail and selection callbacks. Click and drag handlers are overridden with
 * empty bodies and no base call, so none of the base class's handling for those events runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class MUFriendTouchActor : MUTouchActor 
{
	[SerializeField] private GameObject _uiContainer;
	[SerializeField] private TextMesh _nameText;
	[SerializeField] private SpriteRenderer _icon;
	[SerializeField] private GameObject _uiSet;
	public void uiActive(bool isActive) {
		_uiSet.SetActive (isActive);
	}
	public MUActorController actor { get { return _controller; } }
	private List<MUActor.MotionID> _motionList;
	public System.Action<MUFriendJWData.FollowerData> _showDetailCanvas;

	public System.Action<MUFriendTouchActor> _updateSelectActor;
	public System.Action<string> _updateSceneLabel;

	public bool iconEnable { get { return _icon.enabled; } }

	private MUFriendJWData.FollowerData _followerData;
	public MUFriendJWData.FollowerData followerData { get { return _followerData; } 
		set {
			_followerData = value;
			UpdateActorCostume ();
		}
	}

	/// <summary>
	/// Costumes that MUCostumeData.New rejects with null are skipped. With none left, the
	/// appearance is untouched; with two or more, only the first two are used and only the first
	/// gets a chara id.
	/// </summary>
	private void UpdateActorCostume() {
		var costumeDataList = new List<MUCostumeData>();
		foreach (var setCostume in _followerData.costumeInfoList) {
			var costumeData = MUCostumeData.New(setCostume);
			if (costumeData != null) {
				costumeDataList.Add (costumeData);
			}
		}
		if(costumeDataList.Count == 1) {
			var e = new MUActorAppearance.Elements(costumeDataList[0].appearanceId);
			e.chara = costumeDataList[0].actorid;
			actor.appearance = e;
		} else if(costumeDataList.Count >= 2) {
			var appearances = new MUActorAppearances();
			var elements = new MUActorAppearance.Elements(costumeDataList[0].appearanceId);
			var elements2 = new MUActorAppearance.Elements(costumeDataList[1].appearanceId);
			elements.chara = costumeDataList[0].actorid;
			appearances[0] = elements;
			appearances[1] = elements2;
			actor.appearances = appearances;
		}
	}

	void Start() {
		_motionList = new List<MUActor.MotionID> ();
		_motionList.Add (MUActor.MotionID.Bow);
		_motionList.Add (MUActor.MotionID.Congratulation);
		_motionList.Add (MUActor.MotionID.WaveHands);
	}

	public void UpdateInfo(string followerName, bool showIcon) {
		_nameText.text = followerName;
		_icon.enabled = showIcon;
	}

	/// <summary>
	/// The name comes from _followerData, so followerData must be set before this overload is
	/// called.
	/// </summary>
	public void UpdateInfo(bool showIcon) {
		_nameText.text = _followerData.nickName;
		_icon.enabled = showIcon;
	}

	private float _pointerDown = 0.0f;
	
	/// <summary>
	/// OnPointerDown sets a deadline half a second ahead, and the release counts only before it: a
	/// press at 10.0 gives 10.5, so release at 10.3 opens the detail and release at 10.6 does
	/// nothing. The ray from _camera through the release point must hit some collider, and both
	/// callbacks run only when _showDetailCanvas is set.
	/// </summary>
	public override void OnPointerUp(PointerEventData eventData) 
	{
		Ray ray = _camera.ScreenPointToRay(eventData.position);
		RaycastHit hitinfo;
		if (Physics.Raycast(ray, out hitinfo)) {
			var time = Time.time;
			if(time < _pointerDown) {
				if(_showDetailCanvas != null) {
					_showDetailCanvas (_followerData);
					_updateSelectActor (this);
				}
			}
		}
	}
	
	public override void OnPointerDown(PointerEventData eventData) 
	{
		_pointerDown = Time.time + 0.5f;
	}
	
	public override void OnPointerClick(PointerEventData eventData) 
	{
	}
	
	public override void OnBeginDrag(PointerEventData eventData) {

	}

	public override void OnDrag(PointerEventData eventData) {

	}
	
	public override void OnEndDrag(PointerEventData eventData) {

	}
}
