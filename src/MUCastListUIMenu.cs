/*
 * Holds references for the cast list screen. Callers can reach the fade image and the dialog root,
 * pass resource requests on to the header menu, and swap the scene label sprite by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャスト一覧画面のUI: ヘッダーメニュー、シーン名ラベル、フェード、ダイアログのルート
/// </summary>
public class MUCastListUIMenu : MUBaseCanvas
{
	[SerializeField] Image _fadeImage;
	[SerializeField] Image _sceneLabel;
	[SerializeField] MUUIMenuRef _uiMenuRef;
	[SerializeField] GameObject _dialogRoot;
	[SerializeField] List<LabelInfo> _labelInfoList;

	public Image fadeImage
	{
		get { return _fadeImage; }
	}

	public GameObject DialogRoot()
	{
		return _dialogRoot;
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		_uiMenuRef.AddResourcesRequests(requests);
	}

	public void UpdateSceneLabel(string labelName)
	{
		// An unknown label name leaves the current sprite unchanged, and with duplicate names the
		// first match wins.
		var labelInfo = _labelInfoList.Find(v => v.labelName == labelName);
		if (labelInfo == null)
		{
			return;
		}
		_sceneLabel.sprite = labelInfo.labelImage;
		_sceneLabel.SetNativeSize();
	}

	[Serializable]
	public class LabelInfo
	{
		public string labelName;
		public Sprite labelImage;
	}
}
