/*
 * Screen that downloads a given list of packs with a progress bar, a done/total counter and a
 * pager of loading images. SetupScene takes the SetupData, asks the server for the loading image
 * list, loads those images through the pager and then signals the scene as ready. StartScene wires
 * the buttons and starts the download. The finish button, or closing the cancel message, runs the
 * SetupData callback, returning control to the code that opened the scene.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[MUSceneAttribute(MUSceneID.BatchDownload)]
public class MUBatchDownloadScene : MUScene {

	/// <summary>
	/// Carries the packs to load and the callback run when the user leaves; Completion invokes that
	/// callback.
	/// </summary>
	public class SetupData {
		private List<MUAssetBundleInfos.PackInfo> _loadPacks;
		private System.Action _completion;

		public SetupData(List<MUAssetBundleInfos.PackInfo> loadPacks_, System.Action completion_) {
			_loadPacks = loadPacks_;
			_completion = completion_;
		}

		public List<MUAssetBundleInfos.PackInfo> loadPacks {
			get { return _loadPacks; }
		}

		public void Completion() {
			_completion();
		}
	}

	/// <summary>
	/// Bar width range, interpolated by SetProgress.
	/// </summary>
	private const float ProgressMinWidth = 22;
	private const float ProgressMaxWidth = 982;

	[SerializeField]
	private RectTransform _progressBar;

	[SerializeField]
	private Text _progressText;
	
	[SerializeField]
	private Text _sizeText;

	[SerializeField]
	private MUUIButton _cancelButton;

	[SerializeField]
	private MUUIButton _finishButton;

	[SerializeField]
	private MUUIPager _pager;

	[SerializeField]
	private Text _attentionText;

	private List<MUUIPager.PageInfo> _pageInfos;
	
	private int _loadCount;
	private int _totalCount;
	private UUResources.RequestGroup _requestGroup;

	private SetupData _setupData;

	public override string bgmName {
		get { return null; }
	}

	public override bool needInit {
		get { return false; }
	}

	public override bool pushTransitionHistory {
		get { return false; }
	}

	public override void SetupScene(object data, System.Action<float> progress, System.Action completion) {
		_setupData = data as SetupData;
	
		//×ボタンを出しておく
		_cancelButton.SetActive(true);
		_attentionText.SetActive(false);

		// The scene's completion is called only when the response code is 0 and the image group
		// has loaded.
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.LoadingScreen.List("fulldownload",(api, response) => {
			if(response.code == 0){
				//APIの結果を表示用のデータに格納する
				PRITALIX.JWDataList<MULoadingImageData> loadingImageList = PRITALIX.JWData.Create<PRITALIX.JWDataList<MULoadingImageData>>(response.data as System.Collections.IDictionary,"result");
						
				_pageInfos = new List<MUUIPager.PageInfo>();
				foreach(var imageData in loadingImageList){
					_pageInfos.Add(new MUUIPager.PageInfo(imageData.imagePath,null));
				}
				List<UUResources.IRequest> requests = new List<UUResources.IRequest>();				
				_pager.AddResourcesRequests(_pageInfos, requests);
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => {
					completion();
				}, (float pv) => {
					progress(pv);
				});			
			}
		}));
	}

	public override void StartScene() {
		// Without setup data or a pack list the buttons stay unwired and nothing downloads.
		if (_setupData != null && _setupData.loadPacks != null) {
			_cancelButton.AddOneTimeClickEvent(OnCancel);
			_finishButton.AddOneTimeClickEvent(OnFinish);
			GetAssetBundleInfo(_setupData.loadPacks);
		}
	}

	// アセットバンドルインフォの取得
	private void GetAssetBundleInfo(List<MUAssetBundleInfos.PackInfo> loadPacks) {
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

		// Shared by every request callback, so the counter reads e.g. "4 / 12" as packs arrive.
		int count = 0;
		_sizeText.text = string.Format("{0} / {1}", count, loadPacks.Count);

		foreach (var pack in loadPacks) {
			var request = new UUResources.Request<Object>(Path.Combine(pack.info.groupName, pack.info.name), (result) => {
				++count;
				_sizeText.text = string.Format("{0} / {1}", count, loadPacks.Count);
			}, null);
			requests.Add(request);
		}

		// Kept in a field so OnCancel can cancel the running group.
		_requestGroup = UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => {
			switch (result.code) {
			case UUResources.ResultCode.Success:
				SetProgress(1.0f);
				
				// On success the finish button replaces the cancel button; the user must tap it to
				// leave.
				_finishButton.SetActive(true);
				_cancelButton.SetActive(false);
				_attentionText.SetActive(false);
				break;
			case UUResources.ResultCode.Cancel:
				MUDialogs.Show("一括ダウンロード", "キャンセルされました", () => {
					_setupData.Completion();
				});
				break;
			default:
				break;
			}
		}, (pv) => {
			SetProgress(pv);
		});
	}

	/// <summary>
	/// pv 0.5 shows "50%" and a width of Mathf.Lerp(22, 982, 0.5) = 502; Lerp clamps pv to 0–1.
	/// </summary>
	void SetProgress(float pv) {
		_progressText.text = Mathf.FloorToInt((100 * pv)).ToString() + "<size=40>%</size>";
		_progressBar.SetWidth(Mathf.Lerp(ProgressMinWidth, ProgressMaxWidth, pv));
	}

	private void OnCancel() {
		// Covers a tap before the download group exists.
		if (_requestGroup != null) {
			_requestGroup.Cancel();
		}
	}

	private void OnFinish() {
		_setupData.Completion();
	}
	
}
