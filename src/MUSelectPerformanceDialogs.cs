/*
 * Static helpers that open the performance selection dialogs. Each one gets a content object,
 * fills it with the given data, and hands it to a shared content dialog with a title, button
 * labels and callbacks. Selections are read back from the content object when OK is pressed. The
 * boost item helpers chain into each other: confirming a use calls the server and then shows the
 * completion dialog, while declining reopens the boost list.
 */
using UnityEngine;
using System.Collections.Generic;
using Weltavan.ServerApi.SApis.Play.Event;

/// <summary>
/// ダイアログのデータセットをするクラス
/// </summary>
public class MUSelectPerformanceDialogs : MUDialogs
{
	/// <summary>
	/// シンガーの選択ダイアログを開く際に呼ぶ
	/// </summary>
	/// <param name="singerIdList">シンガーのIDリスト</param>
	/// <param name="currentSingerId">現在のシンガーのID</param>
	/// <param name="okAction">選択時の処理</param>
	/// <param name="cancelAction">キャンセル時の処理</param>
	/// <param name="completion">終了時の処理</param>
	public static void ShowSelectSinger(List<int> singerIdList, int currentSingerId, System.Action<int> okAction = null, System.Action cancelAction = null, System.Action completion = null)
	{
		MUSelectPerformanceSingerDialogContent content = MUSelectPerformanceSingerDialogContent.GetContent();
		content.SetContent(singerIdList, currentSingerId);
		// okAction receives the singer ID the content holds when OK is pressed, not
		// currentSingerId. A null okAction is skipped.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("シンガー選択", content, () => { if (okAction != null) okAction(content.selectSingerId); }, "決定", cancelAction, "閉じる", completion);
	}


	/// <summary>
	/// シンガーの選択ダイアログを開く際に呼ぶ　※ランキングシーン用
	/// </summary>
	/// <param name="singerIdList">シンガーのIDリスト</param>
	/// <param name="currentSingerId">現在のシンガーのID</param>
	/// <param name="okAction">選択時の処理</param>
	/// <param name="cancelAction">キャンセル時の処理</param>
	/// <param name="completion">終了時の処理</param>
	public static void ShowSelectSingerRankingScene(List<int> singerIdList, int currentSingerId, System.Action<int> okAction = null, System.Action cancelAction = null, System.Action completion = null)
	{
		MUSelectPerformanceSingerDialogContent content = MUSelectPerformanceSingerDialogContent.GetContent();
		content.SetContent(singerIdList, currentSingerId);
		// This follows the same flow as ShowSelectSinger; only the title and the OK label differ.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("キャスト選択", content, () => { if (okAction != null) okAction(content.selectSingerId); }, "選択", cancelAction, "閉じる", completion);
	}

	/// <summary>
	/// 専用衣装一覧の選択ダイアログを開く際に呼ぶ
	/// </summary>
	/// <param name="bannerImg">バナー画像</param>
	/// <param name="list">特効衣装データ</param>
	/// <param name="cancelAction">キャンセル時の処理</param>
	public static void ShowSlayerCostume(Texture bannerImg, List<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData> list, System.Action cancelAction = null)
	{
		MUSlayerCostumeDialogContent content = MUSlayerCostumeDialogContent.GetContent();
		// cancelAction goes to the content object, while the dialog's own close button gets an
		// empty callback. OK leaves for the costume creation scene.
		content.SetContent(bannerImg, list, cancelAction);
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("特効衣装リスト", content, () => { MUGame.ChangeScene(MUSceneID.CreateCostume, MUSceneTransitionType.QuickStar); }, "ガチャで入手", () => { }, "閉じる", null);
	}

	/// <summary>
	/// 公演確認用のダイアログを開く際に呼ぶ
	/// </summary>
	/// <param name="unit">編成中パーティのデータ</param>
	/// <param name="action">シナリオに移動するコールバック用の処理</param>
	public static void ShowStart(MUSelectPerformanceMusicUnit unit, System.Action action)
	{
		MUSelectPerformanceShowStartDialogContent content = MUSelectPerformanceShowStartDialogContent.GetContent();
		content.SetContent(unit);
		// action is invoked without a null check, so callers must pass one.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("公演確認", content, () => { action(); }, "公演スタート", () => { }, "戻る", null);
	}

	/// <summary>
	/// 公演確認でステータスの詳細を見る際に呼ぶ
	/// </summary>
	/// <param name="performerId">センターの演者ID</param>
	public static void ShowStatusDetail(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr)
	{
		MUSelectPerformanceStatusDetailDialogContent content = MUSelectPerformanceStatusDetailDialogContent.GetContent();
		content.SetContent(performerId, seriesList, attr);
		// This is a single-button dialog: only the close label and an empty callback are given.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("ステータス詳細", content, () => { }, "閉じる", null, null, null);
	}

	/// <summary>
	/// イベントトップのブーストアイテム一覧ダイアログを開く際に呼ぶ
	/// </summary>
	public static void ShowBoostItem()
	{
		MUEventStoryBoostItemDialogContent content = MUEventStoryBoostItemDialogContent.GetContent();
		content.SetContent();
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("イベントブースト確認", content, () => { }, "閉じる", null, null, null);
	}

	/// <summary>
	/// ブーストアイテム使用時の確認ダイアログを開く際に呼ぶ
	/// </summary>
	public static void ShowUseBoostItem(MUSelectPerformanceJWData.EventBoostItemData data, Sprite sp)
	{
		MUEventStoryUseBoostItemDialogContent content = MUEventStoryUseBoostItemDialogContent.GetContent();
		content.SetContent(data, sp);
		// Choosing No reopens the boost item list instead of only closing the dialog.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("ブーストアイテム使用確認", content, () =>
		 {
			 // The item ID is read from the content when Yes is pressed. The per-request response
			 // handler is empty, and the used-item dialog opens from the completion callback
			 // passed with the request array.
			 MUServerApi.instance.InvokeWWW(new[]{new UseBoostItem(content.GetItemId(), (api, responce) =>
			 {
			 })}, () =>
			 {
				 ShowUsedBoostItem(data, sp);
			 });
		 }, "はい", () => { ShowBoostItem(); }, "いいえ", null);
	}

	/// <summary>
	/// ブーストアイテム使用完了時に呼ぶ
	/// </summary>
	public static void ShowUsedBoostItem(MUSelectPerformanceJWData.EventBoostItemData data, Sprite sp)
	{
		MUEventStoryUsedBoostItemDialogContent content = MUEventStoryUsedBoostItemDialogContent.GetContent();
		content.SetContent(data, sp);
		// The same data and sprite as the confirmation dialog are passed on, so both dialogs show
		// the same item.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("ブーストアイテム使用確認", content, () => { }, "OK", null, null, null);
	}

	/// <summary>
	/// 差し入れの確認ダイアログを開く際に呼ぶ
	/// </summary>
	/// <param name="sp">選択したアイテムのアイコン画像</param>
	/// <param name="devoteVal">差し入れで増えるポイント</param>
	/// <param name="currentPoint">現在のポイント</param>
	/// <param name="completion">終了時のコールバック用の処理</param>
	public static void ShowDevoteItem(Sprite sp,int devoteVal,int currentPoint,System.Action completion)
	{
		MUEventStoryDevoteItemDialogContent content = MUEventStoryDevoteItemDialogContent.GetContent();
		content.SetContent(sp, devoteVal, currentPoint);
		// completion is passed as the dialog's final callback, separate from the close button's
		// empty callback.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("差し入れ", content, () => { }, "閉じる", null, null, completion);
	}
}
