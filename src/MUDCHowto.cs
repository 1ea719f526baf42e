/*
 * Shows a how-to list in a dialog titled 遊び方 with a single close button. Each item's tips action
 * downloads a tutorial slide set and shows it, and each item's movie action opens the item's URL.
 * During a tips download a light network indicator is shown first. It is replaced by a cancellable
 * progress dialog once loading has run for more than two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MUDCHowto : MUDialogContent {
	[SerializeField] private MUUIListViewController _listViewController;

	public static MUDCHowto GetContent() {
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCHowto>("Dialog/MUDCHowto");
	}
	public static void Show(PRITALIX.JWDataList<MUDCHowtoItemView.HowtoInfo> itemInfos) {
		var infoList = new List<MUUIListItemView.Info>();
		foreach (var info in itemInfos) {
			// The entries are copied into a list of the base Info type, which is what the
			// list-based overload expects.
			infoList.Add(info);
		}
		Show(infoList);
	}
	public static void Show(List<MUUIListItemView.Info> itemInfos) {
		var content = MUDCHowto.GetContent();
		content.SetContent(itemInfos);

		MUContentDialog.GetContentDialog().ShowWithButton("遊び方", content, null, "閉じる");
	}

	/// <summary>
	/// 項目のセットアップ.
	/// </summary>
	/// <param name="itemInfos">項目情報のリスト.</param>
	public void SetContent(List<MUUIListItemView.Info> itemInfos) {
		// コールバック
		foreach (var itemInfo in itemInfos) {
			var info = itemInfo as MUDCHowtoItemView.HowtoInfo;
			if (info != null) {
				// Clearing the events first stops handlers from stacking up when the same info
				// objects are shown again.
				info.ClearEvents();
				info.onTips += () => { OnTips(info); };
				info.onMovie += () => { OnMovie(info); };
			}
		}
			
		_listViewController.SetItemInfos(itemInfos);
	}

	private void OnTips(MUDCHowtoItemView.HowtoInfo data) {
		// TIPS画像を読み込みます
		MUTutorialSlide.SlideType slideType;
		// A tips value that does not parse as a slide type makes the action do nothing.
		if (!UUExt.TryParseForEnum<MUTutorialSlide.SlideType>(data.tips, out slideType)) {
			return;
		}
		MUContentDialog progressDialog = null;
		Action<float> setProgress = null;
		UUResources.RequestGroup requestGroup = null;

		MUGameManager.instance.BeginWWWProgress();
		// プログレスが表示されるとイラッとくるので恒例化しましょう。
		float startTime = Time.realtimeSinceStartup;

		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
		var tutorialSlide = MUTutorialSlide.AddResourcesRequests(slideType, requests);
		// 画像の読み込みとチュートリアルの表示処理
		requestGroup = UUResources.RequestGroup.LoadGroup(requests.ToArray(),
			(UUResources.Result<UnityEngine.Object> result) => {
			// プログレスを閉じます
			if (progressDialog != null) {
				progressDialog.Hide();
				progressDialog = null;
			}
			else {
				MUGameManager.instance.EndWWWProgress();
			}
			// A cancelled load skips the slides. Any other result code shows them.
			if (result.code == UUResources.ResultCode.Cancel) {
			}
			else {
				// 表示処理だけのコールバック
				MUTutorialSlide.Show(tutorialSlide, () => {}, false);
			}
			requestGroup = null;
		}, (float pv) => {
			// プログレスが裏に出るまで待つ設計です
			if (setProgress == null) {
				// Progress reports within the first two seconds are dropped. After that, the
				// network indicator is swapped for a progress dialog whose cancel button cancels
				// the request group.
				if (Time.realtimeSinceStartup - startTime > 2.0f) {
					MUGameManager.instance.EndWWWProgress();
					progressDialog = MUDialogs.ShowProgress("TIPS", "TIPSダウンロード中です...", out setProgress, () => {
						requestGroup.Cancel();
					}, "キャンセル", null, false, false);
				}
			}
			else {
				setProgress(pv);
			}
		});
	}

	private void OnMovie (MUDCHowtoItemView.HowtoInfo data) {
		Application.OpenURL(data.movieUrl);
	}
}
