/*
 * Refreshes asset bundle info, lists the packs not yet downloaded, checks their total size against
 * free storage and then downloads them, either in a progress dialog or by switching to the batch
 * download scene. BatchDownload runs the first two stages behind one progress dialog and passes
 * the resulting list to ShowBatchDownloadConfirm, which reports back a success flag and a pack
 * list. DoDownload treats a null list as nothing to download. StartFirstTime then calls its
 * completion at once, while StartSupport does not.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUBatchDownload {

	/// <summary>
	/// Completion runs after the download, or at once when the list is null (user declined or
	/// nothing is missing); a storage shortage (success false) ends the flow without calling it.
	/// </summary>
	public static void StartFirstTime(Action completion, bool dialog = false) {
		BatchDownload("アプリ情報取得", (success, packInfos) => {
			if (success) {
				if (!DoDownload("アプリ情報取得", packInfos, completion, dialog)) {
					completion();
				}
			}
		});
	}

	/// <summary>
	/// Here a null list or a shortage ends the flow without calling completion.
	/// </summary>
	public static void StartSupport(Action completion, bool dialog = false) {
		BatchDownload("一括ダウンロード", (success, packInfos) => {
			if (success) {
				DoDownload("一括ダウンロード", packInfos, completion, dialog);
			}
		});
	}

	/// <summary>
	/// Returns false only for a null list; otherwise the download starts and completion is called
	/// later from the result dialog or the scene.
	/// </summary>
	private static bool DoDownload(string title, List<MUAssetBundleInfos.PackInfo> packInfos, Action completion, bool dialog = false) {
		if (packInfos == null) {
			return false;
		}
		
		if (dialog) {
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			
			// Assigned through the out parameter of ShowProgress; the per-pack callbacks can use
			// it because no request runs before LoadGroup.
			Action<string> setMessage = null;
			// After 3 of 10 packs the message reads (3/10); the 9999 text shown first is replaced
			// before any load starts.
			Func<int, int, string> getProgressMessage = (i, c) => string.Format("ダウンロード中です... ({0}/{1})", i, c);
			int count = 0;
			foreach (var pack in packInfos) {
				var request = new UUResources.Request<UnityEngine.Object>(Path.Combine(pack.info.groupName, pack.info.name), (result) => {
					++count;
					setMessage(getProgressMessage(count, packInfos.Count));
				}, null);
				requests.Add(request);
			}
			
			Action<float> setProgress = null;
			UUResources.RequestGroup handle = null;
			var progressDialog = MUDialogs.ShowProgress(title, getProgressMessage(9999, 9999), out setProgress, out setMessage,
			                        () => {
				handle.Cancel();
				// Clearing setProgress stops the progress callback from writing to the dialog
				// after a cancel.
				setProgress = null;
			});
			
			setMessage(getProgressMessage(count, packInfos.Count));
			handle = UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => {
				// Only Success and Cancel are handled; other result codes take no action here.
				switch (result.code) {
				case UUResources.ResultCode.Success:
					setProgress(1.0f);
					//画面遷移しちゃうから消さなくてもいい
					progressDialog.Hide();
					completion();
					break;
				case UUResources.ResultCode.Cancel:
					// On cancel the caller's completion still runs once the message is closed.
					MUDialogs.Show(title, "キャンセルされました", () => {
						completion();
					});
					break;
				default:
					break;
				}
			}, pv => {
				if (setProgress != null) {
					setProgress(pv);
				}
			});
		} else {
			// The scene receives the packs and the completion and calls it itself when the user
			// finishes or cancels.
			MUBatchDownloadScene.SetupData sd = new MUBatchDownloadScene.SetupData(packInfos, completion);
			MUGameManager.instance.ChangeScene(MUSceneID.BatchDownload, sd, MUSceneTransitionType.Fade);
		}
		return true;
	}

	private static void BatchDownload(string title, Action<bool, List<MUAssetBundleInfos.PackInfo>> completion) {
		Action<float> setProgress = null;
		UUAsyncHandle handle = null;
		//アセットバンドルインフォ取得
		handle = MUGameManager.instance.UpdateAssetBundleInfo((success) => {
			if (success) {
				List<MUAssetBundleInfos.PackInfo> infos = new List<MUAssetBundleInfos.PackInfo>();
				handle = UUAsyncHandle.New();
				//ダウンロードしていないアセットバンドルを取得
				MUGameManager.instance.StartCoroutine(MUAssetBundleInfos.GetNotDownloadedStorageInfos(
					handle, infos, 
					success2 => {
						if (success2) {
							//合計容量を求める
							ulong totalSize = 0;
							foreach (var pack in infos) {
								// Summed as ulong so large totals do not overflow.
								totalSize += (ulong)pack.pack.size;
							}
							//空に対して不足なら警告を出す
							ShowBatchDownloadConfirm(infos, totalSize, completion);
						}
					}, 
					pv => {
						if (setProgress != null) {
							//0.9以降は上記のダウンロード進捗
							setProgress(0.9f + pv * 0.1f);
						}
					}
				));
			}
		}, pv => {
			if (setProgress != null) {
				//0.9まではアセットバンドルインフォの取得処理
				setProgress(pv * 0.9f);
			}
		});

		//進捗確認
		MUDialogs.ShowProgress(title, "情報取得中です...", out setProgress, () => {
			handle.Cancel();
			setProgress = null;
		});
	}

	/// <summary>
	/// Completion receives (true, packs) to download, (true, null) when declined or nothing is
	/// missing, and (false, packs) when storage is short.
	/// </summary>
	private static void ShowBatchDownloadConfirm(List<MUAssetBundleInfos.PackInfo> packInfos, ulong totalSize, Action<bool, List<MUAssetBundleInfos.PackInfo>> completion) {

		if (packInfos.Count > 0) {
			ulong availableStorage = PRITALIX.DeviceInfo.availableStorage;
			// Requires 100 MiB of headroom: a 500 MiB total needs 600 MiB free; with 550 MiB free
			// the dialog reports 50 MiB more needed.
			ulong requiredStorage = totalSize + (ulong)(100 * 1024 * 1024);
			if (availableStorage >= requiredStorage) {
				MUDialogs.Show("一括ダウンロード", 
				               string.Format("ゲーム内のデータを一括ダウンロードすることで\n快適にプレイできるようになります。\n\nファイルサイズ：{0}\n端末空容量：{1}\n\n<size=28>※データ量が多いため、Wi-Fi環境でのダウンロードをおすすめします。\n※通信環境の良い場所にてダウンロードしてください\n※ダウンロードは途中でキャンセルできます。</size>", 
				              	MUByteSize.GetDisplayString(totalSize), MUByteSize.GetDisplayString(availableStorage)
				              ), () => {
					//一括ダウンロードする
					if (completion != null) {
						completion(true, packInfos);
					}
				}, "する", () => {
					//一括ダウンロードしない
					if (completion != null) {
						completion(true, null);
					}
				}, "しない");
			} else {
				//確保できる容量が不足してる
				MUDialogs.ShowDetailedConfirmation("ダウンロード"
					, "ゲームプレイに必要な端末空容量が\n不足しています。"
					, string.Format("ファイルサイズ：{0}\n端末空容量：{1}\n\nあと<color=#FFBA27>{2}</color>が必要です。\n\n十分な端末空容量を確保の上\nダウンロードを再開してください。"
				              , MUByteSize.GetDisplayString(totalSize), MUByteSize.GetDisplayString(availableStorage), MUByteSize.GetDisplayString(requiredStorage - availableStorage)
					                )
					, () => {
					if (completion != null) {
						completion(false, packInfos);
					}
				}, "閉じる", null, null, null, false, true);
			}
		} else {
			//全てダウンロード済み
			MUDialogs.Show("一括ダウンロード", "全てダウンロード済みです", () => {
				if (completion != null) {
					completion(true, null);
				}
			});
		}
	}

}
