/*
 * Friend bonus dialog content. It is created from the Dialog/MUDCFriendBonus resource and shows
 * the rows the caller built in its list view, as given.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンテンツダイアログ(フレンドボーナス版). キャラごとのボーナスを一覧で見せる.
/// </summary>
public class MUDCFriendBonus : MUDialogContent {
	[SerializeField] private MUUIListViewController _listViewController;

	public static MUDCFriendBonus GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCFriendBonus>("Dialog/MUDCFriendBonus"));
	}

	public void SetContent(MULoginBonusJWData.AggregateResultResponce arr, List<MUUIListItemView.Info> iteminfo) {
		_listViewController.SetItemInfos(iteminfo);
	}
}
