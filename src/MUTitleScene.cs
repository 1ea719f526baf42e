/*
 * Title screen and entry point of a session. Start logs out, locks the UI and shows version and
 * last user ID. SetupScene loads the title music, and StartScene fades out a white cover and, a
 * second later, fades in the start prompt and unlocks the UI. StartGame first checks for an
 * interrupted cache clear, then runs InitGame (policy agreement or new user registration) and
 * branches on the stored tutorial step. The menu button runs the same init without registration
 * and opens support, which can start a batch download and then reloads this scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

[MUSceneAttribute(MUSceneID.Title)]
public class MUTitleScene : MUScene {
	[SerializeField] private MUUIButton _tapToStartButton;
	[SerializeField] private Image _tapToStart;
	[SerializeField] private Image _white;
	[SerializeField] private GameObject _dialogRoot;
	[SerializeField] private Text _userIdText; 
	[SerializeField] private MUUIButton _apiSelectButton;

	/// <summary>
	/// Static callback that puts the loaded clip on the shared BGM source, played in StartScene.
	/// </summary>
	private static UUResources.OnCompletion<AudioClip> _onCompleteBGM = (result) => 
	{
		MUGameManager.instance.audioBGM.clip = result.asset;
	};

	public override bool needInit { 
		get { return false; }
	}

	public override bool pushTransitionHistory { 
		get { return false; }
	}

	public override string bgmName {
		get { return null; }
	}

	protected override GameObject GetDialogRoot() {
		return _dialogRoot;
	}
	
	protected override void Awake() {
		base.Awake();
		// The white cover is shown from Awake so nothing is visible before its fade-out.
		_white.gameObject.SetActive(true);
	}

	void Start() {
		
		//この時点でログアウト状態にする
		MUGameManager.instance.Logout();
		//UIロック開始
		MUGameManager.instance.LockUI();

		UpdateAppInfo();

		//ローカル通知初期化
		MULocalNotificationManager.Init();
	}

	private void UpdateAppInfo() {
		_userIdText.text = string.Format("Ver.{0}", MUGameManager.appVersion);
		int id = MUGameManager.prevUserId;
		if (id != 0) {
			// Pads to nine digits: 1234 shows as "ID 000001234"; omitted when the stored ID is 0.
			_userIdText.text += string.Format("\nID {0:000000000}", id);
		}
	}

	public override void SetupScene(object data, System.Action<float> progress, System.Action completion) {
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
		MUAudio<MUAudioBGM>.AddResourceRequests(requests, "bgm_00", _onCompleteBGM);
		UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => 
			{
				completion();
			});
	}

	public override void StartScene() {
		base.StartScene();

		MUGameManager.instance.audioBGM.Play(1.0f, true, 0.0f);

		UUExtEventDelegator.Loop(this, UUAnimation.NewLinear(5.0f, 
		                                                     (d) => {
			_white.SetAlpha(1.0f-d);
		}, 
		                                                     (finished) => {
			_white.gameObject.SetActive(false);
		}));

		// UnlockUI, pairing with LockUI in Start, runs only after this delay plus the 0.5 s
		// fade-in.
		UUExtEventDelegator.DelayActionWithSeconds(this, ActiveTapToStartButton, 1.0f);
	}

	private void ActiveTapToStartButton() {
		UUExtEventDelegator.Loop(this, UUAnimation.NewLinear(0.5f, (d) => {
			_tapToStart.SetAlpha(d);
		}, (finished) => {
			MUGameManager.instance.UnlockUI();
		}));	
	}

	/// <summary>
	/// A non-zero stored CacheClear value restarts deletion and returns true so the calling entry
	/// point stops.
	/// </summary>
	private bool CheckCacheClear() {
		int cacheClear = MUStorageParam<MUGameParam>.ReadInt("CacheClear", 0);
		if (cacheClear != 0) {
			MUDialogs.Show("キャッシュ削除", "前回キャッシュ削除が中断されました。\nキャッシュ削除を続行します。", 
			               () => {
				MUAssetBundleInfos.StartDeleteStorageProcedure();
			}, "OK");
			return true;
		}
		return false;
	}

	public void StartGame() {

		if (CheckCacheClear()) {
			return;
		}

		InitGame((bool newUser) => {
		
			int tutorialStep = 0;
			// New users get step 0 written; others resume from the stored step.
			if (newUser) {
				MUStorageParam<MUTutorialParam>.Write("Step", 0);
			} else {
				tutorialStep = MUStorageParam<MUTutorialParam>.ReadInt("Step", 0);
			}
			switch (tutorialStep) {
				case 0:
					// Step 0 downloads first, then plays the opening movie and starts the
					// tutorial; the callback also runs when nothing needs downloading or the user
					// declines.
					MUBatchDownload.StartFirstTime(() => {
						//遷移前に画像をダウンロードする
						MUGameManager.instance.ChangeScene(MUSceneID.SplashMovie, new MUSplashMovieScene.SetupData("movie_opening_2mbps.mp4", true, () => {
							StartTutorialADV();
						}), MUSceneTransitionType.Fade);
					});
					break;
				case 1:
					//チュートリアル中断して終了してる系の感じだね
					StartTutorialADV();
					break;
				case 2:
				default:
					GoHome();
					break;
			}
		});
	}

	private void StartTutorialADV() {
		MUCharacterStoryManager.SetupData sd = new MUCharacterStoryManager.SetupData();
		sd.SetTutorialData();
		MUGameManager.instance.ChangeScene(MUSceneID.AdventurePart, sd);
	}

	public void InitGame(System.Action<bool> completion) {
		MUGameManager.instance.Init((int responseCode, int policyVersion) => {
			// Only codes 204, 9103 and 0 are handled; declining the policy or failing registration
			// ends the flow without calling completion.
			switch (responseCode) {
			case 204:
				//利用規約
				UserPolicy(policyVersion, (bool success) => {
					if (success) {
						
						MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.PolicyAgree(MUDeviceId.id, policyVersion, 
							                                                                              (api, responseData) => {
							// Runs once the agreement call returns, whatever its response.
							completion(false);
						}));
					}
				});
				break;
			case 9103:
				//新規ユーザー登録
				UserPolicy(policyVersion, (bool success) => {
					if (success) {
						CreateUser(string.Empty, (bool successCreateUser) => {
							if (successCreateUser) {
								completion(true);
							}
						});
					}
				});
				break;
			case 0:
				completion(false);
				break;
			}
		}, true);
	}

	private void GoHome() {
		MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar, true);
	}

	private void UserPolicy(int policyVersion, System.Action<bool> completion) {
		MUDialogs.ShowUserPolicy(() => {
			completion(true);
		}, () => {
			completion(false);
		});
	}

	/// <summary>
	/// ユーザー登録
	/// </summary>
	private void CreateUser(string defaultName, System.Action<bool> completion) {
		// Code 402 reopens the name dialog with the rejected name prefilled, repeating until 0;
		// other codes end the flow.
		MUDialogs.ShowCreateUserName(defaultName, (name) => {
			MUGameManager.instance.CreateUser(name, (int code) => {
				switch (code) {
				case 0:
					completion(true);
					break;
				case 402:
					MUDialogs.Show("不適切なプレイヤー名です", () => {
						CreateUser(name, completion);
					});
					break;
				}
			});
		});
	}

	public void OnPushDebugADVPartButton(){
		if (CheckCacheClear()) {
			return;
		}
		MUGameManager.instance.audioBGM.FadeOutAndStop(0.5f);
		SceneManager.LoadScene("DebugADVPart");
	}

	public void OnTakeOver(){
		if (CheckCacheClear()) {
			return;
		}
		MUInheritingDataDialog.ShowInheritingDataDialogTakeDataInput("引き継ぎコード入力");
	}

	public void OnPushMenuButton() {
		if (CheckCacheClear()) {
			return;
		}
		// Init is called with false here and true in InitGame; an unregistered user still reaches
		// support, with userExists false.
		MUGameManager.instance.Init((int responseCode, int policyVersion) => {
			switch (responseCode) {
			case 204:
				//利用規約
				UserPolicy(policyVersion, (bool success) => {
					if (success) {
						ShowSupport(true);
					}
				});
				break;
			case 9103:
				//ユーザー未登録
				ShowSupport(false);
				break;
			case 0:
				ShowSupport(true);
				break;
			}
		}, false);
	}

	private void ShowSupport(bool userExists) {
		MUDialogs.ShowSupport(userExists, () => {
			MUBatchDownload.StartSupport(() => {
				MUGameManager.instance.ChangeScene(MUSceneID.Title, null, MUSceneTransitionType.Fade);
			});
		});
	}
		
	//========================API切り替えボタン================================
	public void OnApiSelection() {
	}
}
