/*
 * Scene-wide menu canvas. It moves its fade image and dialog root to the back one frame after
 * start, shows a named scene label that fades in, forwards resource requests to its menu
 * reference, and moves an open content dialog under the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using uTools;

public class MUFriendUIMenu : MUBaseCanvas {
	[System.Serializable]
	public class LabelInfo {
		public string labelName;
		public Sprite labelImage;
	}
	[SerializeField] private MUUIMenuRef _uiMenu;
	[SerializeField] private Image _fadeImage;
	[SerializeField] private Image _sceneLabel;
	[SerializeField] private List<LabelInfo> _labelInfoList;
	[SerializeField] private GameObject _root;
	[SerializeField] private MUUIMenuRef _uiMenuRef;
	private Vector3 _originPos = new Vector3 (-960, 470, 0);
	
	public Image fadeImage {
		get { return _fadeImage; }
	}

	void Start() {
		StartCoroutine (coDelay ());
	}

	/// <summary>
	/// Resumes one frame later, then makes each object the first child of its parent, drawn behind
	/// its siblings; _root is moved last.
	/// </summary>
	private IEnumerator coDelay() {
		yield return null;
		fadeImage.transform.SetAsFirstSibling ();
		_root.transform.SetAsFirstSibling ();
	}

	public GameObject GetDialogRoot() {
		return _root;
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests) {
		_uiMenuRef.AddResourcesRequests(requests);
	}

	/// <summary>
	/// Unknown names return without any change. The label's left edge lands 280 to the right of
	/// _originPos.x whatever its width: a 400-wide sprite gives a centre of -960 + 280 + 200 =
	/// -480. It is made fully transparent before the uTools alpha tween starts.
	/// </summary>
	public void UpdateSceneLabel(string str) {
		var labelInfo = GetLabelInfo (str);
		if (labelInfo == null)
			return;
		_sceneLabel.sprite = labelInfo.labelImage;
		_sceneLabel.SetNativeSize ();
		var halfWidth = _sceneLabel.rectTransform.sizeDelta.x / 2;
		_sceneLabel.transform.localPosition = new Vector3 (_originPos.x + (280 + halfWidth), _originPos.y, _originPos.z);
		_sceneLabel.color = new Color (1, 1, 1, 0);
		uTools.uTweenAlpha.Begin (_sceneLabel.gameObject, 1, 0, 0, 1);
	}

	private LabelInfo GetLabelInfo(string lName) {
		foreach (var labelInfo in _labelInfoList) {
			if(labelInfo.labelName == lName) {
				return labelInfo;
			}
		}
		return null;
	}

	public void DrawOrder() {
		// Finds the dialog by its instantiated name, so such an object must exist; false keeps its
		// local transform under the menu.
		var obj = GameObject.Find ("MUContentDialog(Clone)");
		obj.transform.SetParent (_uiMenu.transform, false);
	}
}
