/*
 * Acts as the one manager that persists across scene loads. It owns the UI lock and network
 * indicator counters, login and user data loading, asset bundle list updates, the audio players,
 * camera sizing for a fixed 1920x1080 layout, and a back/forward scene history. Scene changes
 * requested here go through ChangeScene, which may first ask the server about a day change, newer
 * asset bundles or a login bonus. It then hands off to the nested SceneTransition, which loads a
 * loading scene, swaps the old scene for the target, runs init and BGM steps, and fades in. The
 * transition's completion clears the manager's transition field, and that field is what makes
 * overlapping ChangeScene calls return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MUGameManager : MonoBehaviour
{
				
	public UnityEngine.GameObject systemDialogRoot {
		get { return this._systemDialogRoot; }
	}

	/// <summary>
	/// Cap on stored history entries; PushHistory drops the oldest entry once the list grows past
	/// this.
	/// </summary>
	private const int SceneTransitionHistoryMax = 20;

	private const string AssetBundleFileName = "infos";

	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so this keeps pointing at the first
	/// manager.
	/// </summary>
	private static MUGameManager s_instance;

	[UnityEngine.SerializeField]
	private UnityEngine.Camera _uiCamera;

	[UnityEngine.SerializeField]
	private UnityEngine.EventSystems.EventSystem _eventSystem;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject _lockUICover;

	[UnityEngine.SerializeField]
	MUWWWIndicator _wwwIndicator;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject _systemDialogRoot;


	/// <summary>
	/// Nesting count for LockUI/UnlockUI; the cover is shown while it is above zero.
	/// </summary>
	private int _lockUICount;

	/// <summary>
	/// Nesting count for BeginWWWProgress/EndWWWProgress; the indicator runs while it is above
	/// zero.
	/// </summary>
	private int _wwwCount;

	/// <summary>
	/// Name of the active scene, set in Start and when a transition finishes; currentScene parses
	/// it into an MUSceneID.
	/// </summary>
	private string _currentScene;

	/// <summary>
	/// Set while the storage shortage dialog is open, so repeated storage errors do not stack
	/// dialogs.
	/// </summary>
	private bool _errorDialogStorageShortage;

	/// <summary>
	/// Filled by the Config.Get call during Login; it is null until that call has answered.
	/// </summary>
	private MUGameManager.ConfigByServerData _configByServerData;

	[UnityEngine.SerializeField]
	private UnityEngine.RectTransform _screenMask;

	[UnityEngine.SerializeField]
	private MUGameManager.Sounds _sounds;

	private MUAudioBGM _audioBGM;

	private MUAudioSE _audioSE;

	private MUAudioVoice _audioVoice;

	private MUGameManager.SceneTransition _sceneTransition;


	/// <summary>
	/// Creates the manager on first access by instantiating the Resources prefab; returns null if
	/// that prefab can't be loaded.
	/// </summary>
	public static MUGameManager instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject prefab = Resources.Load<GameObject>("Core/mu_gameManager");
				if (prefab != null)
				{
					s_instance = UUExt.InstantiateAndGetComponent<MUGameManager>(prefab);
				}
			}
			return s_instance;
		}
	}

	public static string appVersion
	{
		get
		{
			return Application.version;
		}
	}

	public event System.Action onChangedEventSystemEnabled;


	public bool eventSystemEnabled
	{
		get
		{
			return this._eventSystem.enabled;
		}
	}

	/// <summary>
	/// Calls nest: only the first call shows the cover, and the cover stays until every call is
	/// matched by UnlockUI. Example: two LockUI calls then one UnlockUI leave the count at 1 and
	/// the cover up.
	/// </summary>
	public void LockUI()
	{
		if (this._lockUICount == 0)
		{
			this._lockUICover.SetActive(true);
		}
		this._lockUICount++;
	}

	public void UnlockUI()
	{
		// An unmatched unlock is logged and ignored, so the count never goes negative.
		if (this._lockUICount == 0)
		{
			UUDebug.LogError(UUDebug.ToLog("lockUICount is zero."));
			return;
		}
		this._lockUICount--;
		if (this._lockUICount == 0)
		{
			this._lockUICover.SetActive(false);
		}
	}

	/// <summary>
	/// Drops every pending lock at once; later UnlockUI calls for those locks only log the
	/// zero-count error.
	/// </summary>
	public void ForceUnlockUI()
	{
		this._lockUICount = 0;
		this._lockUICover.SetActive(false);
	}

	/// <summary>
	/// Same nesting scheme as LockUI: the indicator starts on the first call and ends when the last
	/// EndWWWProgress brings the count back to zero.
	/// </summary>
	public void BeginWWWProgress()
	{
		if (this._wwwCount == 0)
		{
			this._wwwIndicator.StartIndicator(0.5f);
		}
		this._wwwCount++;
	}

	public void EndWWWProgress()
	{
		if (this._wwwCount == 0)
		{
			UUDebug.LogError(UUDebug.ToLog("wwwCount is zero."));
			return;
		}
		this._wwwCount--;
		if (this._wwwCount == 0)
		{
			this._wwwIndicator.EndIndicator();
		}
	}


	/// <summary>
	/// Returns the user id saved for this device, or 0. The saved device id must equal
	/// MUDeviceId.id; if it differs, both stored entries are overwritten with an empty id and 0, so
	/// the old id is not returned again. If the ids match but the user id can't be parsed, 0 is
	/// returned and nothing is cleared.
	/// </summary>
	public static int prevUserId
	{
		get
		{
			string deviceId;
			PRITALIX.FileUtility.ReadPersistentString("DeviceInfo", "prevDeviceId", out deviceId, true);
			if (deviceId == MUDeviceId.id)
			{
				string userIdText;
				int userId;
				if (PRITALIX.FileUtility.ReadPersistentString("DeviceInfo", "prevUserId", out userIdText, true) && int.TryParse(userIdText, out userId))
				{
					return userId;
				}
			}
			else
			{
				WriteUserId(string.Empty, 0);
			}
			return 0;
		}
	}

	/// <summary>
	/// Writes both values together so the device check in prevUserId sees a matching pair.
	/// </summary>
	private static void WriteUserId(string deviceId, int userId)
	{
		PRITALIX.FileUtility.WritePersistentString("DeviceInfo", "prevDeviceId", deviceId, true, true);
		PRITALIX.FileUtility.WritePersistentString("DeviceInfo", "prevUserId", userId.ToString(), true, true);
	}

	MUOwnUserData _ownUserData = new MUOwnUserData();

	public MUOwnUserData ownUserData
	{
		get
		{
			return this._ownUserData;
		}
	}
	/// <summary>
	/// Back/forward list of visited scenes; _historyPosition indexes the current entry and is -1
	/// while the list is empty.
	/// </summary>
	List<MUGameManager.SceneTransitionHistory> _sceneTransitionHistories = new List<MUGameManager.SceneTransitionHistory>();
	private int _historyPosition = -1;

	/// <summary>
	/// Include number of the asset bundle list last loaded; -1 forces UpdateAssetBundleInfo to
	/// fetch again, as after Logout.
	/// </summary>
	private int _assetBundleVersion = -1;

	//獲得したシーン遷移履歴の枚数
	public int sceneTransitionCount
	{
		get
		{
			return this._sceneTransitionHistories.Count;
		}
	}

	/// <summary>
	/// Returns MUSceneID.Invalid when the stored name is null or doesn't parse as an enum member.
	/// </summary>
	public MUSceneID currentScene
	{
		get
		{
			MUSceneID scene;
			if (UUExt.TryParseForEnum<MUSceneID>(this._currentScene, out scene))
			{
				return scene;
			}
			return MUSceneID.Invalid;
		}
	}

	public MUSceneID prevScene
	{
		get
		{
			// The entry before the current position; it is null at the first entry. The name must
			// parse as an MUSceneID or Enum.Parse throws.
			MUGameManager.SceneTransitionHistory sceneTransitionHistory = UUExt.SafeGet<MUGameManager.SceneTransitionHistory>(this._sceneTransitionHistories, this._historyPosition - 1);
			return ( sceneTransitionHistory != null ) ? ((MUSceneID)Enum.Parse(typeof(MUSceneID), sceneTransitionHistory.name)) : MUSceneID.Invalid;
		}
	}

	/// <summary>
	/// Reads the last entry of the list, which after a push is the scene just entered. It does not
	/// follow _historyPosition, so moving back does not change it; null when the history is empty.
	/// </summary>
	public Type prevSceneType
	{
		get
		{
			MUGameManager.SceneTransitionHistory sceneTransitionHistory = UUExt.SafeGet<MUGameManager.SceneTransitionHistory>(this._sceneTransitionHistories, this._sceneTransitionHistories.Count - 1);
			return (sceneTransitionHistory != null) ? sceneTransitionHistory.type : null;
		}
	}



	// Use this for initialization
	private void Awake()
	{
		// The first manager becomes the singleton and survives scene loads. It sets a 60 fps
		// target and landscape-only autorotation, hooks resource errors and bundle info lookup
		// into UUResources, and adds its own SE and voice players plus an AudioListener child. Any
		// later copy destroys itself.
		if (s_instance == null)
		{
			s_instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			Application.targetFrameRate = 60;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;

			UUAndroidGms.Security.ProviderInstaller.InstallIfNeeded();
			UUResources.onError += UUResourcesOnError;
			_audioSE = gameObject.AddComponent<MUAudioSE> ();
			_audioVoice = gameObject.AddComponent<MUAudioVoice> ();

			GameObject objAL = UUExt.AddChildWithName(this.transform, "audioListener");
			objAL.AddComponent<UnityEngine.AudioListener>();

			UUResources.getAssetBundleInfo = GetAssetBundleInfo;
		}
		else
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	private void Start()
	{
		// Seeds the history with the scene the app started in, if its root MUScene opts into
		// history, so the first real transition has an entry to go back to.
		Scene activeScene = SceneManager.GetActiveScene();
		MUScene rootComponent = GetRootComponent<MUScene>(activeScene);
		if (rootComponent != null && rootComponent.pushTransitionHistory)
		{
			this.PushHistory(activeScene.name, (rootComponent != null) ? rootComponent.GetType() : null, null, MUSceneTransitionType.None);
		}
				this._currentScene = activeScene.name;
				// The BGM component is created here, before any transition reads audioBGM.
				this.InitSound();
		MUGameSetting.UpdateScreenFixed();
	}

	private void OnDestroy()
	{
		UUResources.onError -= this.UUResourcesOnError;
	}

	/// <summary>
	/// Turns UUResources error codes into dialogs. Timeout, CRC mismatch and generic errors show a
	/// network error that offers retryAction. Storage shortage shows one confirmation whose action
	/// force-changes to Title. Codes not listed here show nothing.
	/// </summary>
	private void UUResourcesOnError(UUResources.ResultCode code, string message, System.Action finishAction, System.Action retryAction)
	{
		switch (code)
		{
		case UUResources.ResultCode.TimeOut:
			{
				MUDialogs.ShowNetworkError(0, "通信がタイムアウトになりました。", retryAction);
				break;
			}
		case UUResources.ResultCode.CRCMismatch:
			{
				MUDialogs.ShowNetworkError(0, "通信中にデータが破損しています。", retryAction);
				break;
			}
		case UUResources.ResultCode.StorageShortage:
			{
				// The flag allows only one storage dialog at a time; the final delegate passed to
				// the dialog clears it, so a later shortage can show the dialog again.
				if (!this._errorDialogStorageShortage)
				{
					this._errorDialogStorageShortage = true;
					MUDialogs.ShowDetailedConfirmation("ダウンロードエラー", "ゲームプレイに必要な端末空容量が\n不足しています。", string.Format("端末空容量：{0}\n\n十分な端末空容量を確保の上\nゲームを再開してください。", MUByteSize.GetDisplayString(PRITALIX.DeviceInfo.availableStorage)), delegate
					{
						MUGameManager.instance.ForcedChangeScene(MUSceneID.Title, null, MUSceneTransitionType.Fade, true);
					}, "タイトルヘ", null, null, delegate
					{
						this._errorDialogStorageShortage = false;
					}, true, true);
				}
				
				break;

			}
		case UUResources.ResultCode.Error:
			{
				MUDialogs.ShowNetworkError(0, "通信エラーになりました。", retryAction);
				break;
			}
		}
	}

	/// <summary>
	/// True only when a user is logged in, costumes have been loaded and the loaded bundle list
	/// matches latestIncludeNumber. SceneTransition uses it to skip InitWithAssetBundle for scenes
	/// that need init.
	/// </summary>
	private bool isInitialized
	{
		get
		{
			return this.isLoggedIn && this.isInitUserData && this._assetBundleVersion == MUAssetBundleInfos.latestIncludeNumber;
		}
	}

	private bool isLoggedIn
	{
		get
		{
			return this._ownUserData.userId != 0;
		}
	}

	/// <summary>
	/// The costume count is the marker that UpdateUserData has filled the user data.
	/// </summary>
	private bool isInitUserData
	{
		get
		{
			return this._ownUserData.costumes.Count > 0;
		}
	}

	/// <summary>
	/// Logs in and optionally loads user data, then passes the login result code and policy version
	/// to completion, which may be null.
	/// </summary>
	public void Init(System.Action<int, int> completion, bool initUserData = true)
	{
		this.Login(delegate(int code, int policyVersion)
		{
			if (completion != null)
			{
				completion(code, policyVersion);
			}
		}, initUserData);
	}

	/// <summary>
	/// After login, always refreshes the asset bundle list, whatever the login code was. The
	/// refresh's success flag is dropped, and completion receives the login code and policy
	/// version.
	/// </summary>
	public void InitWithAssetBundle(System.Action<int, int> completion, System.Action<float> progress, bool initUserData = true)
	{
		this.Init(delegate(int responseCode, int policyVersion)
		{
			this.UpdateAssetBundleInfo(delegate(bool success)
			{
				if (completion != null)
				{
					completion(responseCode, policyVersion);
				}
			}, progress);
		}, initUserData);
	}

	/// <summary>
	/// Reloads the stored include number first. If the loaded list already matches, progress
	/// reports 1, completion(true) runs synchronously and null is returned instead of a handle.
	/// Otherwise the list is fetched and saved. On success _assetBundleVersion is updated so later
	/// calls take the quick path; on failure it is left as is, so the next call fetches again.
	/// </summary>
	public UUAsyncHandle UpdateAssetBundleInfo(System.Action<bool> completion, System.Action<float> progress)
	{
		UUAsyncHandle handle = null;
		MUAssetBundleInfos.RefreshLatestIncludeNumberFromStorage();
		if (this._assetBundleVersion == MUAssetBundleInfos.latestIncludeNumber)
		{
			if (progress != null)
			{
				progress(1f);
			}
			if (completion != null)
			{
				completion(true);
			}
			return handle;
		}
		System.Action<bool> innerCompletion = delegate(bool success)
		{
			this._assetBundleVersion = MUAssetBundleInfos.latestIncludeNumber;
			if (completion != null)
			{
				completion(success);
			}
		};
		MUInitLoading initLoading = null;
		// With no progress callback, the manager shows its own loading overlay child and drives
		// that overlay's progress instead.
		if (progress == null)
		{
			initLoading = UUExt.AddChild<MUInitLoading>(this.transform, "Core/mu_initLoading");
			initLoading.text = "データ更新中です";
		}
		handle = this.InitAssetBundleInfos(delegate(float pv)
		{
			if (progress != null)
			{
				progress(pv);
			}
			else
			{
				initLoading.progress = pv;
			}
		}, delegate(bool success)
		{
			// When the overlay was created, completion waits for its FadeOut on both success and
			// failure.
			if (success)
			{
				if (progress != null)
				{
					innerCompletion(success);
				}
				else if (initLoading != null)
				{
					initLoading.FadeOut(delegate
					{
						innerCompletion(success);
					});
				}
				else
				{
					innerCompletion(success);
				}
			}
			else if (progress != null)
			{
				if (completion != null)
				{
					completion(success);
				}
			}
			else if (initLoading != null)
			{
				initLoading.FadeOut(delegate
				{
					if (completion != null)
					{
						completion(success);
					}
				});
			}
			else if (completion != null)
			{
				completion(success);
			}
		});
		return handle;
	}

	/// <summary>
	/// Registers a user for this device id and platform with the given name; completion receives
	/// the raw response code and must not be null.
	/// </summary>
	public void CreateUser(string name, System.Action<int> completion)
	{
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.Create(MUDeviceId.id, PRITALIX.DeviceInfo.platform, name, string.Empty, delegate(UUServerApi.IApi api, UUServerApi.Response responseData)
		{
			completion(responseData.code);
		}), null, 0);
	}

	/// <summary>
	/// Replacing the user data makes isLoggedIn false, and -1 makes the next asset bundle update
	/// fetch again.
	/// </summary>
	public void Logout()
	{
		this._ownUserData = new MUOwnUserData();
		this._assetBundleVersion = -1;
	}

	/// <summary>
	/// If a user id is already held, skips the server and only fetches user data when costumes are
	/// still empty, reporting code 0 and policy version 0. Otherwise it sends five requests in one
	/// InvokeWWW batch. Their callbacks share the local code and policyVersion, and the batch's
	/// final callback reports both.
	/// </summary>
	private void Login(System.Action<int, int> completion, bool initUserData = true)
	{
		if (this._ownUserData.userId != 0)
		{
			if (initUserData && this._ownUserData.costumes.Count == 0)
			{
				this.UpdateUserData(delegate
				{
					completion(0, 0);
				});
			}
			else
			{
				completion(0, 0);
			}
			return;
		}
		// code stays 0 on success. 9103 from either User.Exists or Login wins over 204 from Login,
		// whatever order they answer in. Example: Exists gives 9103 and Login gives 204, so code
		// ends as 9103 while policyVersion is still read from the 204 response.
		int code = 0;
		int policyVersion = 0;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
		{
			new Weltavan.ServerApi.SApis.User.Exists(MUDeviceId.id, PRITALIX.DeviceInfo.platform, delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				switch (response.code)
				{
				case 0:
					break;
				case 9103:
					code = response.code;
					break;
				}
			}),
			new Weltavan.ServerApi.SApis.General.Login(delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				if (response.code == 0)
				{
					// A successful login replaces the user data and stores the device/user pair
					// that prevUserId reads back.
					this._ownUserData = PRITALIX.JWData.Create<MUOwnUserData>(response.data, null);
					if (this._ownUserData.userId != 0)
					{
						WriteUserId(MUDeviceId.id, this._ownUserData.userId);
					}
				}
				else
				{
					switch (response.code)
					{
					case 204:
						if (code != 9103)
						{
							code = response.code;
						}
						policyVersion = PRITALIX.SafeValue.GetInt((IDictionary)response.data, "policyVersion", 0);
						break;
					case 9103:
						code = response.code;
						break;
					}
					// Any failed login replaces the user data with a blank object.
					this._ownUserData = new MUOwnUserData();
				}
			}),
			new Weltavan.ServerApi.SApis.Config.Get(delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				this._configByServerData = PRITALIX.JWData.Create<MUGameManager.ConfigByServerData>(response.data, null);
			}),
			new Weltavan.ServerApi.SApis.Conversion.Check(delegate(UUServerApi.IApi api, UUServerApi.Response responce)
			{
				switch (responce.code)
				{
				case 0:
					break;
				case 700:
					// Response 700 clears the stored InfoOnceADayReaded flag; ChangeScene treats
					// the same code as a day change.
					MUStorageParam<MUConfigParam>.Write("InfoOnceADayReaded", false);
					break;
				}
			}),
			new Weltavan.ServerApi.SApis.User.GeneralInfo(delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				// Reads into whichever user object the Login callback left in _ownUserData.
				this._ownUserData.ReadJsonObject(response.data, null);
			})
		}, delegate
		{
			// User data is fetched only when every login step left code at 0.
			if (initUserData && code == 0 && this._ownUserData.costumes.Count == 0)
			{
				this.UpdateUserData(delegate
				{
					if (completion != null)
					{
						completion(code, policyVersion);
					}
				});
			}
			else if (completion != null)
			{
				completion(code, policyVersion);
			}
		});
	}

	/// <summary>
	/// Fetches the user's costumes and actor status in one batch and merges both into _ownUserData;
	/// filling the costumes is what makes isInitUserData true.
	/// </summary>
	private void UpdateUserData(System.Action completion)
	{
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
		{
			new Weltavan.ServerApi.SApis.Costume.UserList(false, delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				this._ownUserData.SafeAddCostumeRange(response.data as PRITALIX.JWDataList<MUCostumeData>);
			}),
			new Weltavan.ServerApi.SApis.Actor.Status(delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				this._ownUserData.ReadJsonObject(response.data, null);
			})
		}, delegate
		{
			if (completion != null)
			{
				completion();
			}
		});
	}

	/// <summary>
	/// Bundle info lookup installed on UUResources in Awake; it answers synchronously from local
	/// storage.
	/// </summary>
	private void GetAssetBundleInfo(string path, System.Action<PRITALIX.AssetBundle.IAssetBundleInfo> completion)
	{
		completion(MUAssetBundleInfos.Info.LoadStorage(path));
	}

	/// <summary>
	/// Requests the bundle list, passing the stored include number and the lowercase platform name.
	/// The response is parsed into a fresh MUAssetBundleInfos and saved by a coroutine on this
	/// manager, which reports progress and calls completion. The handle is returned at once and is
	/// the same one given to the save coroutine.
	/// </summary>
	private UUAsyncHandle InitAssetBundleInfos(System.Action<float> progress, System.Action<bool> completion)
	{
		UUAsyncHandle handle = UUAsyncHandle.New();
		MUAssetBundleInfos assetBundleInfos = new MUAssetBundleInfos();
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.AssetBundle.List(MUAssetBundleInfos.latestIncludeNumber, PRITALIX.DeviceInfo.platform.ToString().ToLower(), delegate(UUServerApi.IApi api, UUServerApi.Response response)
		{
			assetBundleInfos.ReadJsonObject(response.data, null);
			this.StartCoroutine(assetBundleInfos.SaveStorageCoroutine(handle, delegate(float pv)
			{
				progress(pv);
			}, completion));
		}), null, 0);
		return handle;
	}

	/// <summary>
	/// Entries after the current position are dropped before the new entry is added. The list is
	/// capped at SceneTransitionHistoryMax by removing the oldest entry, and the position moves to
	/// the new last entry. Example: 5 entries at position 2 lose 5-1-2 = 2 entries (indices 3 and
	/// 4), the new entry becomes index 3, and the position becomes 3.
	/// </summary>
	private void PushHistory(string name_, System.Type type_, object data_, MUSceneTransitionType transitionType_)
	{
		if (this._historyPosition < this._sceneTransitionHistories.Count - 1)
		{
			this._sceneTransitionHistories.RemoveRange(this._historyPosition + 1, this._sceneTransitionHistories.Count - 1 - this._historyPosition);
		}
		this._sceneTransitionHistories.Add(new MUGameManager.SceneTransitionHistory(name_, type_, data_, transitionType_));
		if (this._sceneTransitionHistories.Count > SceneTransitionHistoryMax)
		{
			this._sceneTransitionHistories.RemoveAt(0);
		}
		this._historyPosition = this._sceneTransitionHistories.Count - 1;
	}

	/// <summary>
	/// Moves the position back one and returns that entry, or null when already at the first entry;
	/// no scene is changed.
	/// </summary>
	private MUGameManager.SceneTransitionHistory PrevHistory()
	{
		if (this.CanGoBackToPrevScene())
		{
			this._historyPosition--;
			return this._sceneTransitionHistories[this._historyPosition];
		}
		return null;
	}

	/// <summary>
	/// Moves the position forward one and returns that entry, or null when already at the last
	/// entry; no scene is changed.
	/// </summary>
	private MUGameManager.SceneTransitionHistory NextHistory()
	{
		if (this.CanGoForwardToNextScene())
		{
			this._historyPosition++;
			return this._sceneTransitionHistories[this._historyPosition];
		}
		return null;
	}

	/// <summary>
	/// Position 0 is the oldest entry, so going back needs a position of at least 1.
	/// </summary>
	public bool CanGoBackToPrevScene()
	{
		return this._historyPosition > 0 && this._sceneTransitionHistories.Count > 0;
	}

	public bool CanGoForwardToNextScene()
	{
		return this._historyPosition < this._sceneTransitionHistories.Count - 1 && this._sceneTransitionHistories.Count > 0;
	}

	/// <summary>
	/// Moves forward and replays the entry with the transition type it was pushed with; pushHistory
	/// is false, so the stored list is left as is.
	/// </summary>
	public bool GoForwardToNextScene()
	{
		if (!this.CanGoForwardToNextScene())
		{
			return false;
		}
		this._historyPosition++;
		MUGameManager.SceneTransitionHistory sceneTransitionHistory = this._sceneTransitionHistories[this._historyPosition];
		this.ChangeScene(sceneTransitionHistory.name, sceneTransitionHistory.data, sceneTransitionHistory.transitionType, false);
		return true;
	}

	public bool GoForwardToNextScene(MUSceneTransitionType transitionType)
	{
		if (!this.CanGoForwardToNextScene())
		{
			return false;
		}
		this._historyPosition++;
		MUGameManager.SceneTransitionHistory sceneTransitionHistory = this._sceneTransitionHistories[this._historyPosition];
		this.ChangeScene(sceneTransitionHistory.name, sceneTransitionHistory.data, transitionType, false);
		return true;
	}

	/// <summary>
	/// Moves back and reloads the earlier entry with its stored data, but uses the transition type
	/// of the entry being left, so the transition that entered a scene is replayed when leaving it.
	/// </summary>
	public bool GoBackToPrevScene()
	{
		if (!this.CanGoBackToPrevScene())
		{
			return false;
		}
		MUGameManager.SceneTransitionHistory currentHistory = this._sceneTransitionHistories[this._historyPosition];
		this._historyPosition--;
		MUGameManager.SceneTransitionHistory prevHistory = this._sceneTransitionHistories[this._historyPosition];
		this.ChangeScene(prevHistory.name, prevHistory.data, currentHistory.transitionType, false);
		return true;
	}

	public bool GoBackToPrevScene(MUSceneTransitionType transitionType)
	{
		if (!this.CanGoBackToPrevScene())
		{
			return false;
		}
		this._historyPosition--;
		MUGameManager.SceneTransitionHistory sceneTransitionHistory = this._sceneTransitionHistories[this._historyPosition];
		this.ChangeScene(sceneTransitionHistory.name, sceneTransitionHistory.data, transitionType, false);
		return true;
	}

	/// <summary>
	/// Same as GoBackToPrevScene() but gives the scene new data in place of the stored data; the
	/// stored entry keeps its old data.
	/// </summary>
	public bool GoBackToPrevScene(object data)
	{
		if (!this.CanGoBackToPrevScene())
		{
			return false;
		}

		MUGameManager.SceneTransitionHistory currentHistory = this._sceneTransitionHistories[this._historyPosition];
		this._historyPosition--;
		MUGameManager.SceneTransitionHistory prevHistory = this._sceneTransitionHistories[this._historyPosition];
		this.ChangeScene(prevHistory.name, data, currentHistory.transitionType, false);
		return true;
	}

	public bool GoBackToPrevScene(object data, MUSceneTransitionType transitionType)
	{
		if (!this.CanGoBackToPrevScene())
		{
			return false;
		}

		this._historyPosition--;
		MUGameManager.SceneTransitionHistory sceneTransitionHistory = this._sceneTransitionHistories[this._historyPosition];
		this.ChangeScene(sceneTransitionHistory.name, data, transitionType, false);
		return true;
	}

	/// <summary>
	/// Seconds read from the server config's stamina_recovery_sec field; 0 until Login's Config.Get
	/// has answered.
	/// </summary>
	public int ticketRecoverySec
	{
		get
		{
			return (this._configByServerData != null) ? this._configByServerData.ticketRecoverySec : 0;
		}
	}

	/// <summary>
	/// Reference layout size; the UI camera is sized to show this full width at any aspect ratio.
	/// </summary>
	public readonly float ScreenWidth = 1920f;

	public readonly float ScreenHeight = 1080f;

	/// <summary>
	/// NaN marks the size as not yet computed; UpdateOrthographicSize fills it once.
	/// </summary>
	private float _orthographicSize = float.NaN;

	private float _fieldOfViewScale = float.NaN;

	public float orthographicSize
	{
		get
		{
			return this._orthographicSize;
		}
	}

	/// <summary>
	/// Runs once, on the first UpdateResolution(GameObject, bool) call. The camera shows the full
	/// 1920 width, so the visible height follows the screen's aspect. Example: a 2048x1536 screen
	/// gives 1536*1920/2048 = 1440 visible units and an orthographic size of 720. The extra
	/// 1440-1080 = 360 units become two black 1920x180 bars under _screenMask, centred at y = ±630.
	/// A 1920x1080 screen gives exactly 1080, a bar height of zero and no bars.
	/// </summary>
	private void UpdateOrthographicSize()
	{
		if (!float.IsNaN(this._orthographicSize))
		{
			return;
		}

		float visibleHeight = (float)Screen.height * this.ScreenWidth / (float)Screen.width;
		this._orthographicSize = visibleHeight / 2f;
		this._uiCamera.orthographicSize = this._orthographicSize;
		float barHeight = (visibleHeight - this.ScreenHeight) / 2f;
		if (barHeight > 0f)
		{
			GameObject topBar = new GameObject("_t");
			Image topImage = topBar.AddComponent<Image>();
			GameObject bottomBar = new GameObject("_b");
			Image bottomImage = bottomBar.AddComponent<Image>();
			topImage.color = Color.black;
			bottomImage.color = Color.black;
			topImage.transform.SetParent(this._screenMask);
			bottomImage.transform.SetParent(this._screenMask);
			topImage.transform.localPosition = new Vector2(0f, (visibleHeight - barHeight) / 2f);
			bottomImage.transform.localPosition = new Vector2(0f, (-visibleHeight + barHeight) / 2f);
			topImage.rectTransform.sizeDelta = new Vector2(this.ScreenWidth, barHeight);
			bottomImage.rectTransform.sizeDelta = new Vector2(this.ScreenWidth, barHeight);

		}
	}

	/// <summary>
	/// Makes sure the size has been computed, then applies it to every camera under go, including
	/// inactive ones when includeInactive is true.
	/// </summary>
	public void UpdateResolution(GameObject go, bool includeInactive)
	{
		this.UpdateOrthographicSize();
		Camera[] cameras = go.GetComponentsInChildren<Camera>(includeInactive);
		for (int i = 0; i < cameras.Length; i++)
		{
			Camera cam = cameras[i];
			this.UpdateResolution(cam);
		}
	}

	/// <summary>
	/// Orthographic cameras get the shared size; perspective ones get their field of view scaled by
	/// GetFieldOfView. This overload expects UpdateOrthographicSize to have run already.
	/// </summary>
	public void UpdateResolution(Camera cam)
	{
		if (cam.orthographic)
		{
			cam.orthographicSize = this._orthographicSize;
		}
		else
		{
			cam.fieldOfView = this.GetFieldOfView(cam.fieldOfView);
		}
	}

	/// <summary>
	/// Scales the angle linearly by the visible height over 1080. Example: with an orthographic
	/// size of 720 the factor is 1440/1080 = 1.33, so 60 degrees becomes 80. While the size is
	/// still NaN, the product is NaN and the input is returned unchanged.
	/// </summary>
	public float GetFieldOfView(float fov)
	{
		float rad = PRITALIX.MathExt.ToRad(fov);
		float scaledRad = rad * (this._orthographicSize * 2f / this.ScreenHeight);
		if (!float.IsNaN(scaledRad))
		{
			return PRITALIX.MathExt.ToDeg(scaledRad);
		}
		return fov;
	}

	/// <summary>
	/// Creates the BGM component on first use. Each EndBgm call swaps in a new component, so a
	/// reference kept from before that call points at the old, fading one.
	/// </summary>
	public UUAudioHandler audioBGM
	{
		get
		{
			this.InitAudioBgm();
			return this._audioBGM;
		}
	}

	private void InitSound()
	{
		this.InitAudioBgm();
	}

	private void InitAudioBgm()
	{
		if (this._audioBGM == null)
		{
			this._audioBGM = base.gameObject.AddComponent<MUAudioBGM>();
		}
	}

	/// <summary>
	/// Swaps in a fresh BGM component right away, so new music can be set while the old one fades
	/// out over duration. The old component is destroyed in its fade callback, and then completion
	/// runs.
	/// </summary>
	private void EndBgm(float duration, System.Action completion = null)
	{
		MUAudioBGM tmp = this._audioBGM;
		this._audioBGM = base.gameObject.AddComponent<MUAudioBGM>();
		tmp.FadeOutAndStop(duration, delegate(bool finished)
		{
			UnityEngine.Object.Destroy(tmp);
			if (completion != null)
			{
				completion();
			}
		});
	}

	public void PlaySEOneShot(AudioClip clip, float volume = 1f)
	{
		this._audioSE.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// Voices interrupt each other: any playing voice is stopped first, whereas sound effects
	/// overlap.
	/// </summary>
	public void PlayVoiceOneShot(AudioClip clip, float volume = 1f)
	{
		this._audioVoice.Stop();
		this._audioVoice.PlayOneShot(clip, volume);
	}

	public void PlayVoiceStop()
	{
		this._audioVoice.Stop();
	}

	public float PlayVoiceTimeSamples()
	{
		return this._audioVoice.time;
	}

	public bool PlayVoicePlaying()
	{
		return this._audioVoice.isPlaying;
	}

	/// <summary>
	/// The SE shortcuts play clips assigned in the inspector through _sounds, at full volume.
	/// </summary>
	public void SEPlayDecision1()
	{
		this.PlaySEOneShot(this._sounds.decision1, 1f);
	}

	public void SEPlayDecision2()
	{
		this.PlaySEOneShot(this._sounds.decision2, 1f);
	}

	public void SEPlayDecision3()
	{
		this.PlaySEOneShot(this._sounds.decision3, 1f);
	}

	public void SEPlayCancel()
	{
		this.PlaySEOneShot(this._sounds.cancel, 1f);
	}

	public void SEPlaySelect()
	{
		this.PlaySEOneShot(this._sounds.select, 1f);
	}

	/// <summary>
	/// True from DoChangeScene until the transition's completion runs; the server checks in
	/// ChangeScene happen before this becomes true.
	/// </summary>
	public bool isTransitioningScene
	{
		get
		{
			return this._sceneTransition != null;
		}
	}

	/// <summary>
	/// Returns the component from the first root object that has one, in root order, or null for an
	/// empty scene or when no root has it.
	/// </summary>
	private static T GetRootComponent<T>(Scene scene) where T : Component
	{
		GameObject[] rootGameObjects = scene.GetRootGameObjects();
		if (rootGameObjects != null && rootGameObjects.Length > 0)
		{
			T t = null;
			for (int i = 0; i < rootGameObjects.Length; i++)
			{
				GameObject root = rootGameObjects[i];
				t = root.GetComponent<T>();

				if (t != null)
				{
					return t;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// _sceneTransition is assigned before StartTransition because the no-loading-scene path calls
	/// completion synchronously, and completion reads nextSceneName from that field before clearing
	/// it.
	/// </summary>
	private void DoChangeScene(string nextSceneName, object data, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade, bool pushHistory = true)
	{
		this._sceneTransition = new MUGameManager.SceneTransition(this);
		this._sceneTransition.StartTransition(nextSceneName, data, transitionType, pushHistory, delegate
		{
			this._currentScene = this._sceneTransition.nextSceneName;
			this._sceneTransition = null;
		});
	}

	/// <summary>
	/// Only a move to Home asks the server for a login bonus. Code 0 diverts to the LoginBonus
	/// scene with the bonus data instead of Home. Code 800 continues to the requested scene. Any
	/// other code ends the request without a scene change.
	/// </summary>
	private void CheckLoginBonusForChangeScene(string nextSceneName, object data, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade, bool pushHistory = true)
	{
		if (nextSceneName == MUSceneID.Home.ToString())
		{
			MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.LoginBonus.Get(delegate(UUServerApi.IApi api, UUServerApi.Response responce)
			{
				switch (responce.code)
				{
				case 0:
					{
						MULoginBonusJWData.LoginBonusResponceData loginBonusData = PRITALIX.JWData.Create<MULoginBonusJWData.LoginBonusResponceData>(responce.data, null);
						// This goes through ChangeScene again, so the LoginBonus move gets its own
						// conversion check.
						this.ChangeScene(MUSceneID.LoginBonus, loginBonusData, MUSceneTransitionType.QuickStar, true);
						break;
					}
				case 800:
					this.DoChangeScene(nextSceneName, data, transitionType, pushHistory);
					break;
				}
			}), null, 0);
		}
		else
		{
			this.DoChangeScene(nextSceneName, data, transitionType, pushHistory);
		}
	}

	/// <summary>
	/// Returns true when the server reports a higher assetBundleIncludeNumber than the local one
	/// and the current scene isn't Title. In that case a dialog forces a move to Title, and the
	/// caller drops its own scene change. A missing value reads as -1, which is never higher.
	/// </summary>
	private bool OnResponseUpdateAssetBundles(UUServerApi.Response response)
	{
		int @int = PRITALIX.SafeValue.GetInt(response.rootData, "assetBundleIncludeNumber", -1);
		if (MUAssetBundleInfos.latestIncludeNumber < @int && currentScene != MUSceneID.Title)
		{
			MUDialogs.ShowSystem("データ更新", "新しいデータがあります。\nタイトル画面へ移動します。", delegate
			{
				this.ForcedChangeScene(MUSceneID.Title, null, MUSceneTransitionType.QuickStar, true);
			}, "OK", null, null, null);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Ignored while a transition runs. Before login, or when going to Title, the server check is
	/// skipped. Otherwise Conversion.Check runs first. Code 0 continues unless newer asset bundles
	/// divert to Title. Code 700 clears the daily info flag and, outside Title, shows a day change
	/// dialog whose close goes to Title with WhiteFade instead of the requested scene. Other codes
	/// change nothing.
	/// </summary>
	public void ChangeScene(string nextSceneName, object data, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade, bool pushHistory = true)
	{
		if (this._sceneTransition != null)
		{
			return;
		}
		if (!this.isLoggedIn || nextSceneName == MUSceneID.Title.ToString())
		{
			this.CheckLoginBonusForChangeScene(nextSceneName, data, transitionType, pushHistory);
		}
		else
		{
			MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Conversion.Check(delegate(UUServerApi.IApi api, UUServerApi.Response response)
			{
				switch (response.code)
				{
				case 0:
					if (!this.OnResponseUpdateAssetBundles(response))
					{
						this.CheckLoginBonusForChangeScene(nextSceneName, data, transitionType, pushHistory);
					}
					break;
				case 700:
					MUStorageParam<MUConfigParam>.Write("InfoOnceADayReaded", false);
					if (this.currentScene == MUSceneID.Title)
					{
						this.CheckLoginBonusForChangeScene(nextSceneName, data, transitionType, pushHistory);
					}
					else
					{
						MUDialogs.ShowSystem("日付が変わりました", null, "OK", null, null, delegate
						{
							this.ChangeScene(MUSceneID.Title, null, MUSceneTransitionType.WhiteFade, true);
						});
					}
					break;
				}
			}), null, 0);
		}
	}
						
	/// <summary>
	/// When a transition is already running, redirects it to scene and data; transitionType and
	/// pushHistory are then ignored, and the running transition keeps its own.
	/// </summary>
	public void ForcedChangeScene(MUSceneID scene, object data = null, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade, bool pushHistory = true)
	{
		if (this.isTransitioningScene)
		{
			this.CancelChangeScene(scene, data);
		}
		else
		{
			this.ChangeScene(scene, data, transitionType, pushHistory);
		}
	}

	public void ChangeScene(MUSceneID scene, object data = null, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade, bool pushHistory = true)
	{
		this.ChangeScene(scene.ToString(), data, transitionType, pushHistory);
	}

	/// <summary>
	/// Does nothing without a running transition; otherwise SceneTransition.ChangeTransition
	/// decides whether the redirect can still take effect.
	/// </summary>
	private void CancelChangeScene(string nextSceneName, object data = null)
	{
		if (this._sceneTransition == null)
		{
			return;
		}
		this._sceneTransition.ChangeTransition(nextSceneName, data);
	}

	public void CancelChangeScene(MUSceneID scene, object data = null)
	{
		this.CancelChangeScene(scene.ToString(), data);
	}

	/// <summary>
	/// Immutable record of one visited scene: its name, its root MUScene type, the data it was
	/// opened with and the transition used to reach it.
	/// </summary>
	private class SceneTransitionHistory
	{
		private string _name;

		private System.Type _type;

		private object _data;

		private MUSceneTransitionType _transitionType;

		public string name
		{
			get
			{
				return this._name;
			}
		}

		public System.Type type
		{
			get
			{
				return this._type;
			}
		}

		public object data
		{
			get
			{
				return this._data;
			}
		}

		public MUSceneTransitionType transitionType
		{
			get
			{
				return this._transitionType;
			}
		}

		public SceneTransitionHistory(string name_, System.Type type_, object data_, MUSceneTransitionType transitionType_)
		{
			this._name = name_;
			this._type = type_;
			this._data = data_;
			this._transitionType = transitionType_;
		}
	}

	/// <summary>
	/// Server config parsed by JWData; only stamina_recovery_sec is read, and it is exposed as
	/// ticketRecoverySec.
	/// </summary>
	private class ConfigByServerData : PRITALIX.JWData
	{
		private int _staminaRecoverySec;

		public int ticketRecoverySec
		{
			get
			{
				return this._staminaRecoverySec;
			}
		}

		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
		{
			proc.Property("stamina_recovery_sec", ref this._staminaRecoverySec, 0);
		}
	}

	/// <summary>
	/// Drives one scene change as a chain of callbacks and per-frame polls run on the owner through
	/// UUExtEventDelegator: StartTransition, the loading scene's onStart, LoadScene, LoadedScene,
	/// LoadBGM, SetupTutorial, SetupScene and StartScene. The loading bar is split into shares:
	/// 0.05 for the scene load, 0.6 for asset bundle setup when needed, 0.05 for a new BGM, and the
	/// rest for the scene's own setup.
	/// </summary>
	private class SceneTransition
	{
		private const float PROGRESSRATE_LoadScene = 0.05f;

		private const float PROGRESSRATE_LoadBGM = 0.05f;

		private const float PROGRESSRATE_SetupTutorial = 0.2f;

		private const float PROGRESSRATE_InitAssetBundle = 0.6f;

		private MUGameManager _owner;

		private System.Action _completion;

		private Scene _currentScene;

		private string _nextSceneName;

		public string nextSceneName { get { return this._nextSceneName; } }

		private object _data;

		private MUSceneTransitionType _transitionType;

		private bool _pushHistory;

		private UUUpdate _update;

		private string _loadingSceneName;

		private MULoadingScene _muLoadingScene;

		private AsyncOperation _asyncOperation;

		private MUScene _newMUScene;

		private UUResources.AssetCache _prevBgmCache;

		private Scene _loadingScene = default(Scene);

		private Scene _newScene = default(Scene);

		public SceneTransition(MUGameManager owner)
		{
			this._owner = owner;
		}

		/// <summary>
		/// Maps each transition type to its loading scene; any other type returns null, and
		/// StartTransition then does a direct load.
		/// </summary>
		private static string GetLoadingSceneName(MUSceneTransitionType transitionType)
		{
			switch (transitionType)
			{
			case MUSceneTransitionType.Star:
				return "LoadingStar";
			case MUSceneTransitionType.Fade:
				return "LoadingFade";
			case MUSceneTransitionType.WhiteFade:
				return "LoadingWhiteFade";
			case MUSceneTransitionType.QuickStar:
				return "LoadingQuickStar";
			case MUSceneTransitionType.ActionPart:
				return "LoadingActionPart";
			}
			return null;
		}

		public bool StartTransition(string nextSceneName, object data, MUSceneTransitionType transitionType, bool pushHistory, System.Action completion)
		{
			// Transition types without a loading scene fall back to a plain single-mode load with
			// no history push and no progress.
			this._nextSceneName = nextSceneName;
			this._loadingSceneName = GetLoadingSceneName(transitionType);
			if (this._loadingSceneName == null)
			{
				SceneManager.LoadScene(nextSceneName, LoadSceneMode.Single);
				completion();
				return false;
			}
			this._completion = completion;
			this._data = data;
			this._transitionType = transitionType;
			this._pushHistory = pushHistory;
			// The old scene is kept until the loading scene is ready, so it can be unloaded behind
			// the loading screen.
			this._currentScene = SceneManager.GetActiveScene();
			SceneManager.LoadScene(this._loadingSceneName, LoadSceneMode.Additive);
			// Polls each frame until the additive loading scene has loaded; returning true keeps
			// polling. If that scene has no MULoadingScene root, it is unloaded and the poll ends.
			this._update = UUUpdateAction.New(delegate(float dt)
			{
				this._loadingScene = SceneManager.GetSceneByName(this._loadingSceneName);
				if (!this._loadingScene.isLoaded)
				{
					return true;
				}
				this._muLoadingScene = GetRootComponent<MULoadingScene>(this._loadingScene);
				if (this._muLoadingScene == null)
				{
					SceneManager.UnloadScene(this._loadingScene);
					return false;
				}
				System.Action onStart = null;
				// One-shot handler that unsubscribes itself and then runs once the loading screen
				// has started. It unloads the old scene and frees caches. The current BGM's bundle
				// cache is pulled out first so RemoveAssetBundleCaches doesn't free the music
				// still playing; LoadBGM later puts it back or unloads it.
				onStart = delegate
				{
					this._muLoadingScene.onStart -= onStart;
					SceneManager.UnloadScene(this._currentScene);
					this._prevBgmCache = UUResources.ExtractionAssetBundleCache(this._owner.audioBGM.clip);
					UUResources.RemoveAssetBundleCaches(null);
					Resources.UnloadUnusedAssets();
								
					// Clearing the old scene marks the point after which ChangeTransition must
					// start LoadScene itself.
					this._currentScene = default(Scene);
					this.LoadScene();
				};
				this._muLoadingScene.progress = 0f;
				this._muLoadingScene.onStart += onStart;
				this._muLoadingScene.FadeIn();
				this._update = null;
				return false;
			}, null);
			UUExtEventDelegator.Loop(this._owner, this._update, true);
			return true;
		}

		/// <summary>
		/// Loads the target additively with activation held back. Unity stops the reported progress
		/// at 0.9 while activation is held, so activation is released at that point and the poll
		/// waits for isDone. Example: a progress of 0.9 shows 0.9*0.05 = 0.045 on the loading
		/// screen.
		/// </summary>
		private void LoadScene()
		{
			this._asyncOperation = SceneManager.LoadSceneAsync(this._nextSceneName, LoadSceneMode.Additive);
			this._asyncOperation.allowSceneActivation = false;
			this._update = UUUpdateAction.New(delegate(float dt)
			{
				this._muLoadingScene.progress = this._asyncOperation.progress * PROGRESSRATE_LoadScene;
				if (this._asyncOperation.progress == 0.9f)
				{
					this._asyncOperation.allowSceneActivation = true;
				}
				if (!this._asyncOperation.isDone)
				{
					return true;
				}

				// _newScene becomes valid only here; ChangeTransition checks it to decide whether
				// to unload a finished target.
				this._newScene = SceneManager.GetSceneByName(this._nextSceneName);
				this._newMUScene = GetRootComponent<MUScene>(this._newScene);
				this._update = null;
				this.LoadedScene();
				return false;
			}, null);
			UUExtEventDelegator.Loop(this._owner, this._update, true);
		}

		/// <summary>
		/// Scenes that need init run login and the asset bundle update while still behind the
		/// loading screen, with bundle progress mapped into 0.05 to 0.65; the BGM step then starts
		/// at 0.65. Otherwise the BGM step starts at 0.05.
		/// </summary>
		private void LoadedScene()
		{
			if (this._newMUScene.needInit && !this._owner.isInitialized)
			{
				this._owner.InitWithAssetBundle(delegate(int responseCode, int policyVersion)
				{
					this.LoadBGM(PROGRESSRATE_LoadScene + PROGRESSRATE_InitAssetBundle, delegate(float sp)
					{
						this.SetupTutorial(sp, delegate(float sp2)
						{
							this.SetupScene(sp2);
						});
					});
				}, delegate(float pv)
				{
					this._muLoadingScene.progress = PROGRESSRATE_LoadScene + pv * PROGRESSRATE_InitAssetBundle;
				}, true);
			}
			else
			{
				this.LoadBGM(PROGRESSRATE_LoadScene, delegate(float sp)
				{
					this.SetupTutorial(sp, delegate(float sp2)
					{
						this.SetupScene(sp2);
					});
				});
			}
		}

		/// <summary>
		/// Handles three cases for the new scene's bgmName. If it is empty, the current music fades
		/// out over 2 seconds. If it names the same clip, that clip keeps playing and its extracted
		/// cache is put back. If it names a different clip, that clip is loaded, the old music
		/// fades out and the new music fades in. Only the last case adds the 0.05 BGM share.
		/// Example: starting from 0.05, a changed BGM hands 0.1 to the next step.
		/// </summary>
		private void LoadBGM(float startProgress, System.Action<float> completion)
		{
			string currentBgmName = (this._owner.audioBGM.clip != null) ? this._owner.audioBGM.clip.name : null;
			if (string.IsNullOrEmpty(this._newMUScene.bgmName))
			{
				this._owner.EndBgm(2f, delegate
				{
					if (this._prevBgmCache != null)
					{
						this._prevBgmCache.Unload();
						this._prevBgmCache = null;
					}
				});
				completion(startProgress);
				return;
			}
			else if (this._newMUScene.bgmName == currentBgmName)
			{
				UUResources.InjectionAssetBundleCache(this._prevBgmCache);
				this._prevBgmCache = null;
				completion(startProgress);
				return;
			}
			else
			{
				List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
				// The per-clip callback swaps out the old player before assigning, so the new clip
				// goes to the fresh component that EndBgm created while the old one fades.
				MUAudio<MUAudioBGM>.AddResourceRequests(requests, this._newMUScene.bgmName, delegate(UUResources.Result<AudioClip> result)
				{
					this._owner.EndBgm(2f, delegate
					{
						if (this._prevBgmCache != null)
						{
							this._prevBgmCache.Unload();
							this._prevBgmCache = null;
						}
					});
					this._owner.audioBGM.clip = result.asset;
				});
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate(UUResources.Result<UnityEngine.Object> result)
				{
					// Starts the new clip looping from zero volume and fades it up; completion
					// does not wait for the fade.
					this._owner.audioBGM.loop = true;
					this._owner.audioBGM.volume = 0f;
					this._owner.audioBGM.Fade(1f, 2f, null);
					completion(startProgress + PROGRESSRATE_LoadBGM);
				}, delegate(float pv)
				{
					this._muLoadingScene.progress = startProgress + pv * PROGRESSRATE_LoadBGM;
				}, null, 5);
				return;
			}
		}

		/// <summary>
		/// Hands the same progress on to completion without adding any share.
		/// </summary>
		private void SetupTutorial(float startProgress, System.Action<float> completion)
		{
			completion(startProgress);
		}

		/// <summary>
		/// Maps the scene's own 0 to 1 setup progress onto what is left of the bar. Example:
		/// starting at 0.7 the range is 0.3, so half-way through setup the bar shows 0.85. The
		/// scene calls StartScene when it is done.
		/// </summary>
		private void SetupScene(float startProgress)
		{
			float progressRange = 1f - startProgress;
			this._newMUScene.SetupScene(this._data, delegate(float pv)
			{
				this._muLoadingScene.progress = startProgress + pv * progressRange;
			}, new System.Action(this.StartScene));
		}

		/// <summary>
		/// History is pushed only now, after setup, and only if both the caller and the scene allow
		/// it. The loading screen fades out with FadeInScene as its first callback. Its final
		/// callback unloads the loading scene, starts the new scene and calls the manager's
		/// completion, which ends the transition.
		/// </summary>
		private void StartScene()
		{
			if (this._pushHistory && this._newMUScene.pushTransitionHistory)
			{
				this._owner.PushHistory(this._nextSceneName, this._newMUScene.GetType(), this._data, this._transitionType);
			}
			this._muLoadingScene.progress = 1f;
			this._muLoadingScene.FadeOut(new System.Action(this._newMUScene.FadeInScene), delegate
			{
				if (this._loadingScene.IsValid())
				{
					SceneManager.UnloadScene(this._loadingScene);
				}
				this._newMUScene.StartScene();
				if (this._completion != null)
				{
					this._completion();
				}
			});
		}

		/// <summary>
		/// Only works after the loading scene is up; before that the redirect is dropped. The
		/// running load poll is stopped and the target is unloaded, once loaded if its load is
		/// still running (a held load would stall Unity's queue of loads). Loading restarts with
		/// the new name and data, keeping the transition type and history flag; while the
		/// loading scene still fades in, its onStart loads the new name instead.
		/// </summary>
		public void ChangeTransition(string nextSceneName, object data)
		{
			if (this._muLoadingScene == null)
			{
				return;
			}
			UUUpdate.Stop(ref this._update);
			if (this._newScene.IsValid())
			{
				SceneManager.UnloadScene(this._newScene);
			}
			else if (this._asyncOperation != null)
			{
				// The operation and name are copied into locals because the fields below are
				// overwritten with the new target. The abandoned load is allowed to finish and is
				// then unloaded by its own poll.
				AsyncOperation loading = this._asyncOperation;
				string loadingSceneName = this._nextSceneName;
				loading.allowSceneActivation = true;
				UUExtEventDelegator.Loop(this._owner, UUUpdateAction.New(delegate(float dt)
				{
					if (!loading.isDone)
					{
						return true;
					}
					SceneManager.UnloadScene(SceneManager.GetSceneByName(loadingSceneName));
					return false;
				}, null), true);
			}
			this._newMUScene = null;
			this._muLoadingScene.CancelTransition();
			this._nextSceneName = nextSceneName;
			this._data = data;
			if (!this._currentScene.IsValid())
			{
				this.LoadScene();
			}
		}
	}

	/// <summary>
	/// Clips assigned in the inspector and played by the SEPlay shortcut methods.
	/// </summary>
	[System.Serializable]
	private struct Sounds
	{
		public AudioClip decision1;

		public AudioClip decision2;

		public AudioClip decision3;

		public AudioClip cancel;

		public AudioClip select;
	}
}
