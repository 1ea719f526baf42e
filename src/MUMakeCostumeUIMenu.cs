/*
 * Shared UI for the costume making screen: the menu's resource requests, a scene label swapped by
 * name, the guide actor moved for each canvas, and a fade image other code can reach through a
 * getter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 制服作成画面のUI: ヘッダーメニュー、シーン名ラベル、案内役の2Dアクター、フェード
/// </summary>
public class MUMakeCostumeUIMenu : MUBaseCanvas
{
	[SerializeField] MUUIActor2D _actor2d;
	[SerializeField] Image _fadeImage;
	[SerializeField] Image _sceneLabel;
	[SerializeField] MUUIMenuRef _uiMenuRef;
	[SerializeField] List<LabelInfo> _labelInfoList;
	[SerializeField] Vector3 _guidePosTopMenu;
	[SerializeField] Vector3 _guidePosCreateCostume;

	public MUUIActor2D actor2d
	{
		get { return _actor2d; }
	}

	public Image fadeImage
	{
		get { return _fadeImage; }
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		_uiMenuRef.AddResourcesRequests(requests);
	}

	public void UpdateSceneLabel(string labelName)
	{
		// Finds the first entry with this name. An unknown name leaves the current label
		// unchanged.
		var labelInfo = _labelInfoList.Find(v => v.labelName == labelName);
		if (labelInfo == null)
		{
			return;
		}
		_sceneLabel.sprite = labelInfo.labelImage;
		// Resizes the label to the new sprite's own pixel size.
		_sceneLabel.SetNativeSize();
	}

	/// <summary>
	/// 案内役を画面ごとの位置へ
	/// </summary>
	public void UpdateGuidePos(MUMakeCostumeManager.MUMAKECOSTUME_CHANGE_CANVAS canvas)
	{
		// Every canvas other than TOP_MENU uses the create costume position.
		_actor2d.transform.localPosition = canvas == MUMakeCostumeManager.MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU ? _guidePosTopMenu : _guidePosCreateCostume;
	}

	/// <summary>
	/// ラベルと案内役を描き直す
	/// </summary>
	public void SetImageDraw()
	{
		// Resizes the label again and makes the guide visible, without changing its sprite or
		// position.
		_sceneLabel.SetNativeSize();
		_actor2d.gameObject.SetActive(true);
	}

	[Serializable]
	public class LabelInfo
	{
		public string labelName;
		public Sprite labelImage;
	}
}
