/*
 * Opens a dialog listing singer candidates by owner name and rank. On "決定" it passes the chosen
 * entry to okAction; "戻る" closes without calling it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PRITALIX;

/// <summary>
/// シンガー(フレンドの衣装)を選ぶダイアログの中身. 持ち主の名前とランクを並べる
/// </summary>
public class MUSelectPerformanceSelectFriendDialogContent : MUDialogContent
{
	[SerializeField] private MUUIListViewController _lvc;

	public static void Show(JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerList, Action<MUSelectPerformanceJWData.PlaySingerList> okAction)
	{
		var content = UUMonoBehaviour.InstantiateAndGetComponent<MUSelectPerformanceSelectFriendDialogContent>("Dialog/MUSelectPerformanceSelectFriendDialogContent");
		var infos = new List<MUUIListItemView.Info>();
		foreach (var singer in singerList)
		{
			// Rows are added in list order, so a row index is also the index into singerList,
			// which the OK callback relies on.
			infos.Add(new MUUIListItemView.Info(singer.singerOwnerName + "  Rank " + singer.singerOwnerRank));
		}
		content._lvc.SetItemInfos(infos);
		// The first row starts selected.
		content._lvc.selectedIndex = 0;
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("シンガー選択", content, () =>
		{
			if (content._lvc.selectedInfo != null)
			{
				okAction(singerList[content._lvc.selectedIndex]);
			}
		}, "決定", () => { }, "戻る");
	}
}
