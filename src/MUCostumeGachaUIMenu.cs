/*
 * Scene UI canvas for the costume gacha. It exposes its fade image, loading text, dialog root and
 * menu reference, and shows a scene title image looked up by name in _labelInfoList. One frame
 * after Start it reorders children so the dialog root and then the fade image are drawn on top.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using uTools;
using System.Collections;
using Weltavan;

public class MUCostumeGachaUIMenu : MUBaseCanvas
{

	#region serialized field
	[SerializeField] Image _fadeImage;
	[SerializeField] Image _sceneLabel;
	[SerializeField] private MUUIMenuRef _uiMenuRef;
	[SerializeField] GameObject _dialogRoot;
	[SerializeField] List<LabelInfo> _labelInfoList;
	[SerializeField] Text _loading;
	#endregion

	#region private field
	Vector3 _originPos = new Vector3(-960, 470, 0);
	#endregion

	#region  propaty
	public Text loading
	{
		get{return _loading;}
	}

	public Image fadeImage
	{
		get{return _fadeImage;}
	}

	public void sceneLabelActive( bool isActive )
	{
		_sceneLabel.SetActive(isActive);
	}

	public GameObject GetDialogRoot()
	{
		return _dialogRoot;
	}

	public MUUIMenuRef GetMenuRef()
	{
		return _uiMenuRef;
	}
	#endregion

	void Start()
	{
		StartCoroutine(coDelay());
	}

	IEnumerator coDelay()
	{
		// The fade image is moved last a second time, after the dialog root, so it ends up drawn
		// above it.
		yield return null;
		fadeImage.transform.SetAsLastSibling();
		_dialogRoot.transform.SetAsLastSibling();
		fadeImage.transform.SetAsLastSibling();
	}

	public void AddResourcesRequests( List<UUResources.IRequest> requests )
	{
		_uiMenuRef.AddResourcesRequests(requests);
	}

	public void UpdateSceneLabel( string str )
	{
		var labelInfo = GetLabelInfo(str);
		if(labelInfo == null){ return; }

		_sceneLabel.sprite = labelInfo.labelImage;
		_sceneLabel.SetNativeSize();
		// The label's center is placed half its width plus 280 to the right of _originPos, which
		// keeps its left edge 280 units right of x = -960. A 200-wide image gives x = -960 + 380 =
		// -580.
		var lebelImageX = _sceneLabel.rectTransform.sizeDelta.x/2;

		_sceneLabel.transform.localPosition = new Vector3(_originPos.x + (280f + lebelImageX), _originPos.y, _originPos.z);
		_sceneLabel.color = new Color(1,1,1,0);
		uTweenAlpha.Begin(_sceneLabel.gameObject, 1f, 0, 0, 1);
	}

	#region data
	LabelInfo GetLabelInfo( string lName )
	{
		foreach(var v in _labelInfoList)
		{
			if( v.labelName == lName )
			{
				return v;
			}
		}
		return null;
	}
	
	[Serializable]
	public class LabelInfo
	{
		public string labelName;
		public Sprite labelImage;
	}
	#endregion
}
