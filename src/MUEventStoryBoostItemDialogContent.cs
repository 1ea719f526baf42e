/*
 * Requests the boost item list from the server and fills the list view with one text row per item,
 * for example "name ×3  summary".
 */
using System.Collections.Generic;
using UnityEngine;
using Weltavan.ServerApi.SApis.Play.Event;

/// <summary>
/// イベントブースト確認ダイアログの中身. 持っているブーストアイテムと効果を並べる
/// </summary>
public class MUEventStoryBoostItemDialogContent : MUDialogContent
{
	[SerializeField] private MUUIListViewController _lvc;

	public static MUEventStoryBoostItemDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUEventStoryBoostItemDialogContent>("Dialog/MUEventStoryBoostItemDialogContent");
	}

	public void SetContent()
	{
		// Rows appear only after the response arrives; until then the list keeps whatever it held
		// before.
		MUServerApi.instance.InvokeWWW(new BoostItemList((api, response) =>
		{
			var infos = new List<MUUIListItemView.Info>();
			foreach (var item in PRITALIX.JWData.Create<PRITALIX.JWDataList<MUSelectPerformanceJWData.EventBoostItemData>>(response.data, "list"))
			{
				infos.Add(new MUUIListItemView.Info(item.name + " ×" + item.num + "  " + item.summary));
			}
			_lvc.SetItemInfos(infos);
		}));
	}
}
