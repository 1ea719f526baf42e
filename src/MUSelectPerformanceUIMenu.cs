/*
 * Provides the shared UI layer for the selection screen. It gives the scene manager the fade image
 * and the dialog root, shows a scene-title label chosen by name, toggles the music-select
 * container and sets the three header info flags. Start waits one frame and then moves the fade
 * image to the last sibling, so it draws above every other child of the same parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUSelectPerformanceUIMenu : MUBaseCanvas {

	[SerializeField]
	private MUUIMenuRef _uiMenu;

	[SerializeField]
	private Image _fadeImage;

	public Image fadeImage {
		get {
			return _fadeImage;
		}
	}

	[SerializeField]
	private Image _sceneLabel;

	[Serializable]
	public class LabelInfo {
		public string labelName;
		public Sprite labelImage;
	}
	[SerializeField]
	private List<LabelInfo> _labelInfoList;

	[SerializeField]
	private GameObject _selectMusicUIContainer;

	/// <summary>
	/// Fixed reference point for the scene label. Each update computes the label's x from this
	/// value plus an offset that grows with the sprite's width.
	/// </summary>
	private Vector3 _originPos = new Vector3(-960.0f,470.0f, 0.0f);

	public GameObject GetDialogRoot(){
		return _uiMenu.gameObject;
	}

	void Start () {
		StartCoroutine (coDelay ());
	}

	IEnumerator coDelay() {
		// Waiting one frame lets the other children finish their own Start before the fade image
		// is reordered, so it still ends up last.
		yield return null;
		fadeImage.transform.SetAsLastSibling ();
	}

	public void UpdateSceneLabel(string str){
		LabelInfo tmp = GetLabelInfo (str);
		// An unknown name leaves the current label sprite, position and alpha unchanged.
		if (tmp == null) {
			return;
		}
		var labelImage = _sceneLabel;
		labelImage.sprite = tmp.labelImage;
		labelImage.SetNativeSize ();
	
		// This is half the sprite's native width. A 200-wide sprite gives 100, so x = -960 + 280 +
		// 100 = -580 and y stays at 470.
		var width = labelImage.rectTransform.sizeDelta.x / 2.0f;

		_sceneLabel.transform.localPosition = new Vector3 (_originPos.x + (280.0f + width), _originPos.y, _originPos.z);
		// The label starts fully transparent, and the tween then fades it in over one second.
		_sceneLabel.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);

		uTools.uTweenAlpha.Begin(_sceneLabel.gameObject,1.0f,0.0f,0.0f,1.0f);
	}

	/// <summary>
	/// Does a linear search and returns the first entry whose name matches, or null when none does.
	/// </summary>
	private LabelInfo GetLabelInfo(string lName){
		foreach (LabelInfo li in _labelInfoList) {
			if (li.labelName == lName) {
				return li;
			}
		}
		return null;
	}

	public void SetSelectMusicEnable(bool isActive){
		_selectMusicUIContainer.SetActive (isActive);
	}

	public void ActiveHeader(bool isActive){
		_uiMenu.uiMenu.isActiveEnneInfo = isActive;
		_uiMenu.uiMenu.isActiveTacaratInfo = isActive;
		_uiMenu.uiMenu.isActiveTicketInfo = isActive;
	}
}
