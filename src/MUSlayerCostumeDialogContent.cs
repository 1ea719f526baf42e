/*
 * Dialog content that shows a banner texture above a list of event special items. SetContent and
 * CreateView both wrap each record in a ShowItemInfo and give the list to the list view
 * controller. They differ only in whether the rows carry a cancel callback. GetContent
 * instantiates the content from its prefab under Dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUSlayerCostumeDialogContent : MUDialogContent {
	
	[SerializeField]
	MUUIListViewController _lvc;

	[SerializeField]
	private RawImage _banner;

	public static MUSlayerCostumeDialogContent GetContent(){
		// コンテンツをロードして返す
		return UUMonoBehaviour.InstantiateAndGetComponent<MUSlayerCostumeDialogContent> ("Dialog/MUSlayerCostumeDialogContent");
	}

	/// <summary>
	/// The same cancelAction is shared by every row and becomes the close action of each row's
	/// costume detail dialog.
	/// </summary>
	public void SetContent(Texture bannerImg,List<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData> list,Action cancelAction){

		_banner.texture = bannerImg;
		List<MUUIListItemView.Info> infoList = new List<MUUIListItemView.Info>();
		foreach (var data in list) {
			infoList.Add(new MUShowItemListItemView.ShowItemInfo(data,cancelAction));
		}

		// The controller is set to null first and then to the new rows, so rows from an earlier
		// call are replaced rather than added to.
		this._lvc.SetItemInfos(null);
		this._lvc.SetItemInfos(infoList);

	}

	/// <summary>
	/// Works like SetContent, but the rows have no cancel callback, so closing a row's costume
	/// dialog runs nothing extra.
	/// </summary>
	public void CreateView(Texture bannerImg,List<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData> list){

		_banner.texture = bannerImg;
		List<MUUIListItemView.Info> infoList = new List<MUUIListItemView.Info>();
		foreach (var data in list) {
			infoList.Add(new MUShowItemListItemView.ShowItemInfo(data));
		}

		this._lvc.SetItemInfos(null);
		this._lvc.SetItemInfos(infoList);

	}

}
