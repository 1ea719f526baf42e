/*
 * Plays a text-scripted scene: InitAndAddResourcesRequests loads the scenario, Init splits it into
 * _databaseList, and LoadResources loads the costumes, backgrounds, voices and sounds it names
 * before starting coWork. Each coWork pass skips blank, comment and label lines, turns the next
 * entry into a token list whose first token names a command, and awaits the matching handler via
 * coReadData. A handler that sets _isNext makes Update chain the next pass; otherwise Update waits
 * for fast mode, the auto timer or a click that hits no 2D collider. _showCharacter holds the
 * on-screen characters; the end command fades to black, destroys the UI and raises onCompletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class PRIVITRAManager : MonoBehaviour
{
	/// <summary>
	/// Slot names that the script can give as a position. GetPosition parses them
	/// case-insensitively, and FindEmptyPosition walks them in value order (LEFT=1, CENTER=2,
	/// RIGHT=4), so the leftmost free slot is offered first.
	/// </summary>
	private enum MOVE_POS
	{
		LEFT = 1,
		CENTER,
		RIGHT = 4
	}

	/// <summary>
	/// One row of the character table: the name the script uses, the asset folder prefix, and the
	/// costume asset name used when the script gives none.
	/// </summary>
	public class PRIVITRACharaData
	{
		public string _charaName;

		public string _connectFolder;

		public string _defaultCostume;

		/// <summary>
		/// All-empty arguments give an entry with an empty _charaName. The lookups treat that as
		/// "no such character".
		/// </summary>
		public PRIVITRACharaData(string cName = "", string uFolder = "", string dCos = "")
		{
			this._charaName = cName;
			this._connectFolder = uFolder;
			// The costume name is folder + "_" + costume code. For example "nao" and "00100" give
			// "nao_00100", which is the prefab name that LoadResources requests under actor2d.
			this._defaultCostume = uFolder + "_" + dCos;
		}
	}

	private const float cpY = 0f;

	[SerializeField]
	private MUADUITalkWindow _uiTalkWindow;

	[SerializeField]
	private MUADUILog _uiLog;

	/// <summary>
	/// Default typing and fade durations. Init copies them into MUADUIOptionSpeed, and FastOption
	/// swaps them with the zero skip values and back.
	/// </summary>
	[SerializeField]
	private float _talkSpeed;

	[SerializeField]
	private float _fadeSpeed;

	/// <summary>
	/// Threshold for auto mode. Update adds 0.1 to _autoSpanCounter once per frame rather than per
	/// second, so a value of 3 waits about 30 frames between steps.
	/// </summary>
	[SerializeField]
	private float _autoSpan;

	[SerializeField]
	private Image _fadeImg;

	[SerializeField]
	private PRIVITRABackGround _uiBackGround;

	[SerializeField]
	private GameObject _characters;

	[SerializeField]
	private GameObject _basePrefab;

	[SerializeField]
	private MUADUITalkOptions _uiTalkOptions;

	[SerializeField]
	private PRIVITRAAudioManager _audioManager;

	[SerializeField]
	private MUADUIModalWindow _modalwindow;

	[SerializeField]
	private PRIVITRAProductionItem _productionItem;

	/// <summary>
	/// Voice clips loaded by LoadResources. coVoiceWork matches them to script names without regard
	/// to case.
	/// </summary>
	private List<AudioClip> _voiceList;

	/// <summary>
	/// Sound-effect clips, searched by exact name in coSEWork and also handed to the BGM player as
	/// a name-to-clip dictionary.
	/// </summary>
	private List<AudioClip> _soundList;

	/// <summary>
	/// Costume prefabs. coCreateCharacter picks one whose asset name equals the requested costume,
	/// so a costume that failed to load leaves nothing to create.
	/// </summary>
	private List<GameObject> _characterPrefabList;

	[SerializeField]
	private PRIVITRAOtherInfo _otherInfo;

	/// <summary>
	/// Objects that UnLoad destroys when the scene ends. They are filled by SetReleaceObjects
	/// during Init.
	/// </summary>
	private List<GameObject> _releaceObjectList;

	public static string scriptName = string.Empty;

	private string _scriptName;

	private string _displayName;

	private PRIVITRAColorContainer _uiColorContainer;

	private float _autoSpanCounter;

	/// <summary>
	/// Update does nothing until this is set, either by the resource group completing or by
	/// AdventurePartStart.
	/// </summary>
	private bool _isPartStarted;

	/// <summary>
	/// True while a coWork pass is running a step. Update starts a new pass only when this is
	/// false.
	/// </summary>
	private bool _isWork;

	/// <summary>
	/// Step counter. It is incremented before each step and passed on as lastTalk, which ends up in
	/// each character's lastTalkNum; coDeleteOldTalkUnit evicts the lowest.
	/// </summary>
	private int _talkNum;

	/// <summary>
	/// On-screen character objects. Deletion, lookup, highlighting and layout all read this list,
	/// and the two layout methods sort it in place.
	/// </summary>
	private List<GameObject> _showCharacter;

	/// <summary>
	/// Maximum number of characters shown at once. The default is 3, and the variableunit command
	/// can change it with unit=N.
	/// </summary>
	private int SHOW_MAX_UNIT = 3;

	/// <summary>
	/// A handler sets this to run the next step without input. Update clears it before starting the
	/// next coWork.
	/// </summary>
	private bool _isNext;

	/// <summary>
	/// Fixed x offsets for the slots. CENTER is Vector3.zero, which GetPosition and
	/// FindEmptyPosition read as "no entry", so FindEmptyPosition only offers LEFT and RIGHT.
	/// </summary>
	private Dictionary<MOVE_POS, Vector3> _fixedPositions;

	private Dictionary<string, List<string>> _rootList;

	private List<PRIVITRACharaData> _charaDataList;

	/// <summary>
	/// Set by the narration command. While it is true, plain-text popups fade their text in.
	/// </summary>
	private bool _isNarrationFade;

	/// <summary>
	/// The running voice coroutine, kept so that a new voice request can stop the previous sequence
	/// before starting its own.
	/// </summary>
	private IEnumerator _voiceCo;

	/// <summary>
	/// coVoicePlay waits while this is true. It is cleared when the voices finish, are cut short,
	/// or there is nothing to play.
	/// </summary>
	private bool _isVoicePlay;

	/// <summary>
	/// When true, new characters spawn at x 0, and every create or delete re-spaces all shown
	/// characters evenly. The automove command sets it, and FindEmptyPosition also sets it when no
	/// slot is free.
	/// </summary>
	private bool _isAutoMove;

	/// <summary>
	/// Remaining script lines. coWork consumes them from the front, ReplacePart swaps in the lines
	/// after a label, and the end sequence clears the list.
	/// </summary>
	private List<string> _databaseList = new List<string>();

	/// <summary>
	/// Callback that InitAndAddResourcesRequests subscribes. It fires after the end fade and
	/// UnLoad.
	/// </summary>
	private event Action onCompletion;

	/// <summary>
	/// Prepares state from the scenario text and must run before LoadResources, which reads
	/// _databaseList. Each call adds TouchCollection to the three static IsTouch events again, so a
	/// second call registers it twice.
	/// </summary>
	private void Init(string text, string loadLabel)
	{
		// A muted channel gets volume 0; otherwise it gets the shared base volume.
		this._audioManager.se.volume = ((!MUAudio<MUAudioSE>.Mute) ? MUAudio<MUAudioSE>.BaseVolume : 0f);
		this._audioManager.voice.volume = ((!MUAudio<MUAudioVoice>.Mute) ? MUAudio<MUAudioVoice>.BaseVolume : 0f);
		this._rootList = new Dictionary<string, List<string>>();
		MUADUITalk.IsTouch += new Func<bool>(this.TouchCollection);
		MUADUICharInfo.IsTouch += new Func<bool>(this.TouchCollection);
		PRIVITRABackGround.IsTouch += new Func<bool>(this.TouchCollection);
		this._uiLog.LogOptionReleace = delegate
		{
			this._uiTalkOptions.SetLogEnable(false);
		};
		// Split on "\r\n" and "\n", so no line keeps a trailing '\r'. An empty trailing line
		// becomes an empty entry, which coWork skips.
		List<string> lines = new List<string>(text.Split(new string[]
		{
			"\r\n", "\n"
		}, StringSplitOptions.None));
		this._databaseList = lines;
		// The color container sits on this same GameObject and supplies the materials used for
		// highlighting and tinting.
		this._uiColorContainer = base.GetComponent<PRIVITRAColorContainer>();
		// Reads .gameObject from each serialized reference, so all of them must be assigned in the
		// Inspector before Init runs.
		this.SetReleaceObjects();
		this._fixedPositions = new Dictionary<MOVE_POS, Vector3>();
		this._fixedPositions.Add(MOVE_POS.LEFT, new Vector3(-584f, 0f, 0f));
		this._fixedPositions.Add(MOVE_POS.CENTER, new Vector3(0f, 0f, 0f));
		this._fixedPositions.Add(MOVE_POS.RIGHT, new Vector3(584f, 0f, 0f));
		// The skip values of 0 make fast mode use zero-length typing and fades.
		MUADUIOptionSpeed.defaultTalkSpeed = this._talkSpeed;
		MUADUIOptionSpeed.defaultFadeSpeed = this._fadeSpeed;
		MUADUIOptionSpeed.skipTalkSpeed = 0f;
		MUADUIOptionSpeed.skipFadeSpeed = 0f;
		MUADUIOptionSpeed.autoSpan = this._autoSpan;
		this._charaDataList = new List<PRIVITRACharaData>();
		// _charaName must match the names written in the script. The in and char commands and the
		// voice folder lookup compare against it exactly.
		this._charaDataList.Add(new PRIVITRACharaData("蜜目　凪緒", "nao", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("狛守　和音", "waon", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("建神　百", "momo", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("北咲　彪凛", "ayari", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("幻芭　ゆら", "yura", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("布袋　はつ飛", "hatsuhi", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("黒憧　ましろ", "mashiro", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("紗曲　なな瀬", "nanase", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("祐天洗　宙", "sora", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("夢路　メアリ", "mary", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("夢路　ケイト", "kate", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("映月　水", "mizu", "00100"));
		this._charaDataList.Add(new PRIVITRACharaData("立歌　響", "hibiki", "00100"));
		this._uiTalkWindow.InitNameList(this._charaDataList);
		this._showCharacter = new List<GameObject>();
		this._talkNum = 0;
	}

	/// <summary>
	/// Returns the line list stored under a label, or null when the label is absent.
	/// </summary>
	private List<string> LoadLabel(string labelName)
	{
		List<string> result = new List<string>();
		if (this._rootList.TryGetValue(labelName, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Builds one load request per needed asset and reports progress in the range from
	/// startProgress to 1. For example, with startProgress 0.1, a group progress of 0.5 is reported
	/// as 0.1 + 0.5 × 0.9 = 0.55. When the group finishes, it starts the first coWork.
	/// </summary>
	private void LoadResources(float startProgress, Action<float> progress, Action completion)
	{
		ADBundleData needData = PRIVITRAReadNeedBandleData.ReadResourcesBundleData(this._databaseList);
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
		this._characterPrefabList = new List<GameObject>();
		// Every character's default costume is requested even if the script never names it, so
		// that an in command without a costume can still find a prefab. The Contains check avoids
		// duplicate requests.
		List<string> defaultCostumes = new List<string>
		{
			"momo_00100",
			"ayari_00100",
			"nanase_00100",
			"mashiro_00100",
			"yura_00100",
			"waon_00100",
			"hatsuhi_00100",
			"nao_00100",
			"sora_00100",
			"mary_00100",
			"kate_00100",
			"hibiki_00100",
			"mizu_00100"
		};
		using (List<string>.Enumerator enumerator = defaultCostumes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string defaultCostume = enumerator.Current;
				if (!needData.costumeList.Contains(defaultCostume))
				{
					needData.costumeList.Add(defaultCostume);
				}
			}
		}
		using (List<string>.Enumerator enumerator = needData.costumeList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string costume = enumerator.Current;
				// Failed loads are dropped silently. A later lookup by costume name then finds no
				// prefab and creates nothing.
				requests.Add(new UUResources.Request<GameObject>(Path.Combine("actor2d", costume), delegate(UUResources.Result<GameObject> result)
				{
					if (result.code == UUResources.ResultCode.Success)
					{
						this._characterPrefabList.Add(result.asset);
					}
				}, null));
			}
		}
		using (List<string>.Enumerator enumerator = needData.backgroundList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string bg = enumerator.Current;
				requests.Add(new UUResources.Request<Texture2D>(Path.Combine("bg2d", bg), delegate(UUResources.Result<Texture2D> result)
				{
					if (result.code == UUResources.ResultCode.Success)
					{
						// Wraps the whole texture in a sprite with a centered pivot and copies the
						// texture name, so backgrounds can be looked up by that name.
						Vector2 size = new Vector2(result.asset.width, result.asset.height);
						Sprite sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one / 2f);
						sprite.name = result.asset.name;
						this._uiBackGround.bgList.Add(sprite);
					}
				}, null));
			}
		}
		this._voiceList = new List<AudioClip>();
		using (List<string>.Enumerator enumerator = needData.voiceList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string voice = enumerator.Current;
				requests.Add(new UUResources.Request<AudioClip>(Path.Combine("voice", voice), delegate(UUResources.Result<AudioClip> result)
				{
					if (result.code == UUResources.ResultCode.Success)
					{
						this._voiceList.Add(result.asset);
					}
				}, null));
			}
		}
		this._soundList = new List<AudioClip>();
		using (List<string>.Enumerator enumerator = needData.soundList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string sound = enumerator.Current;
				requests.Add(new UUResources.Request<AudioClip>(Path.Combine("sound", sound), delegate(UUResources.Result<AudioClip> result)
				{
					if (result.code == UUResources.ResultCode.Success)
					{
						this._soundList.Add(result.asset);
					}
				}, null));
			}
		}
		float progressRange = 1f - startProgress;
		// Runs once all requests have finished. Setting _isPartStarted here lets Update take over
		// after the first step.
		UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate(UUResources.Result<UnityEngine.Object> ok)
		{
			Dictionary<string, AudioClip> dictionary = new Dictionary<string, AudioClip>();
			foreach (AudioClip se in this._soundList)
			{
				// Dictionary.Add throws on a repeated key, so two sound clips with the same name
				// stop the start-up here.
				dictionary.Add(se.name, se);
			}
			this._audioManager.bgm.SetAudioClipDict(dictionary);
			completion();
			this._isPartStarted = true;
			base.StartCoroutine(this.coWork());
		}, delegate(float pv)
		{
			progress(startProgress + pv * progressRange);
		}, null, 5);
	}

	/// <summary>
	/// Public entry point. It adds a request for scenario/&lt;scriptName&gt; whose own progress
	/// covers 0 to 0.1. On success, Init and LoadResources take over the remaining progress and
	/// call completionAction, so the caller's group finishes only after all assets are loaded. A
	/// failed text load calls neither.
	/// </summary>
	public void InitAndAddResourcesRequests(string scriptName, string displayName, Action completion, List<UUResources.IRequest> requests)
	{
		this._scriptName = scriptName;
		this._displayName = displayName;
		this.onCompletion += completion;
		this._databaseList = new List<string>();
		requests.Add(new UUResources.RequestCompletionControl<TextAsset>(Path.Combine("scenario", this._scriptName), delegate(UUResources.Result<TextAsset> result, Action<float> progressAction, Action completionAction)
		{
			if (result.code == UUResources.ResultCode.Success)
			{
				this.Init(result.asset.text, "main");
				this.LoadResources(0.1f, progressAction, completionAction);
			}
		}, (float pv) => pv * 0.1f, null, null));
	}

	/// <summary>
	/// Collects the UI objects that UnLoad destroys at the end.
	/// </summary>
	private void SetReleaceObjects()
	{
		this._releaceObjectList = new List<GameObject>();
		this._releaceObjectList.Add(this._uiTalkWindow.gameObject);
		this._releaceObjectList.Add(this._uiLog.gameObject);
		this._releaceObjectList.Add(this._uiBackGround.gameObject);
		this._releaceObjectList.Add(this._characters.gameObject);
		this._releaceObjectList.Add(this._uiTalkOptions.gameObject);
		this._releaceObjectList.Add(this._audioManager.gameObject);
		this._releaceObjectList.Add(this._modalwindow.gameObject);
	}

	/// <summary>
	/// Moves the named character to a sibling index equal to the number of shown characters. That
	/// places it at or past the end of its parent's children, so it draws in front of the others.
	/// </summary>
	private void UpdateDrawOrder(string name)
	{
		foreach (GameObject showCharacter in this._showCharacter)
		{
			if (showCharacter.name == name)
			{
				showCharacter.transform.SetSiblingIndex(this._showCharacter.Count);
				break;
			}
		}
	}

	/// <summary>
	/// The first listed name gets the highest index and each later name one lower, so the first
	/// name ends up in front. For example, with three shown and names a&amp;b, a gets 3 and b gets
	/// 2. Names that are not shown use no index.
	/// </summary>
	private void UpdateDrawOrder(List<string> names)
	{
		int siblingIndex = this._showCharacter.Count;
		foreach (string name in names)
		{
			foreach (GameObject showCharacter in this._showCharacter)
			{
				if (showCharacter.name == name)
				{
					showCharacter.transform.SetSiblingIndex(siblingIndex);
					siblingIndex--;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns true only on the frame the left button goes down and the point hits no Collider2D. A
	/// click on a collider returns false, so it does not advance the script.
	/// </summary>
	private bool TouchCollection()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Camera mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
			Vector3 mousePosition = Input.mousePosition;
			// Depth is set to 0 before converting to world space. OverlapPoint only reads x and y.
			mousePosition = new Vector3(mousePosition.x, mousePosition.y, 0f);
			Vector3 worldPoint = mainCamera.ScreenToWorldPoint(mousePosition);
			Debug.Log(worldPoint);
			Collider2D collider2D = Physics2D.OverlapPoint(worldPoint);
			if (collider2D == null)
			{
				return true;
			}
			Debug.Log(collider2D.gameObject.name);
		}
		return false;
	}

	/// <summary>
	/// Checks run in priority order: a pending _isNext, then fast mode, then the auto timer, then a
	/// click. Each starts coWork only when no pass is running.
	/// </summary>
	private void Update()
	{
		if (!this._isPartStarted)
		{
			return;
		}
		// An open log window pauses all advancing.
		if (this._uiTalkOptions != null && this._uiTalkOptions.IsLog())
		{
			return;
		}
		// An empty list also stops Update here after the end sequence, before it reaches
		// _uiTalkOptions, which UnLoad has set to null.
		if (this._databaseList.Count == 0)
		{
			return;
		}
		if (this._isNext && !this._isWork)
		{
			this._isNext = false;
			base.StartCoroutine(this.coWork());
			return;
		}
		if (this._uiTalkOptions.IsFast() && !this._isWork)
		{
			base.StartCoroutine(this.coWork());
			return;
		}
		if (this._uiTalkOptions.IsAuto() && !this._isWork)
		{
			if (this._autoSpanCounter >= this._autoSpan)
			{
				base.StartCoroutine(this.coWork());
				this._autoSpanCounter = 0f;
			}
			else
			{
				this._autoSpanCounter += 0.1f;
			}
			return;
		}
		if (!this._isWork && this.TouchCollection())
		{
			base.StartCoroutine(this.coWork());
		}
	}

	/// <summary>
	/// Returns false for the slash, at and equals markers (ASCII and full-width) and for both space
	/// kinds; anything else counts as a text line. A '*' label line therefore counts as text.
	/// </summary>
	private bool IsText(char c)
	{
		string markers = "/@=＠＝ 　";
		return markers.IndexOf(c.ToString()) == -1;
	}

	private string ReplaceSpace(string text, string targetChar)
	{
		for (int i = 0; i < targetChar.Length; i++)
		{
			char c = targetChar[i];
			text = text.Replace(c.ToString(), " ");
		}
		return text;
	}

	/// <summary>
	/// Replaces each listed character with convert. For example, ReplaceAny("name＝a＆b", "=＝", "=")
	/// gives "name=a＆b", and a second pass with "&amp;＆" gives "name=a&amp;b".
	/// </summary>
	public static string ReplaceAny(string str, string targetChar, string convert)
	{
		string text = str;
		for (int i = 0; i < targetChar.Length; i++)
		{
			char c = targetChar[i];
			text = text.Replace(c.ToString(), convert);
		}
		return text;
	}

	/// <summary>
	/// Runs exactly one script step per call. It drops blank, "//" and '*' lines, builds one token
	/// list from the next meaningful line (plus any text lines that belong to it), awaits coStart,
	/// then stops. If the list is empty at the start, it waits for lines to arrive.
	/// </summary>
	private IEnumerator coWork()
	{
		while (this._databaseList.Count == 0)
		{
			yield return null;
		}
		this._isWork = true;
		List<string> dataList = new List<string>();
		// A line whose first character is '/' is read at index 1, so such a line needs at least
		// two characters.
		while (this._databaseList.Count != 0)
		{
			// Only ASCII spaces are stripped for this emptiness test.
			if (this._databaseList[0].Replace(" ", string.Empty).Length == 0)
			{
				this._databaseList.RemoveAt(0);
			}
			else if (this._databaseList[0][0] == '/' && this._databaseList[0][1] == '/')
			{
				this._databaseList.RemoveAt(0);
			}
			else
			{
				char c = this._databaseList[0][0];
				string marker = c.ToString();
				switch (marker)
				{
				// A speaker block. For example, "@A,face=smile" becomes "char:A,face=smile" and
				// splits on ':' into ["char", "A,face=smile"]. Every '@' in the line is replaced,
				// and any ':' in the header splits further.
				case "@":
				case "＠":
				{
					string header = this._databaseList[0];
					header = header.Replace(header[0].ToString(), "char:");
					List<string> collection = new List<string>(header.Split(new char[]
					{
						':'
					}));
					dataList = new List<string>(collection);
					this._databaseList.RemoveAt(0);
					// Guards the [0] index below. Speech lines are appended until the end of the
					// list, an empty line, or a line that starts with a marker or a space.
					if (this._databaseList.Count != 0 && this._databaseList[0].Length != 0)
					{
						while (this.IsText(this._databaseList[0][0]))
						{
							if (this._databaseList.Count == 0)
							{
								break;
							}
							dataList.Add(this._databaseList[0]);
							this._databaseList.RemoveAt(0);
							if (this._databaseList.Count == 0 || this._databaseList[0].Length == 0)
							{
								break;
							}
						}
					}
					break;
				}
				// A command line. For example, "＝ move , name = A , pos = left" becomes "move",
				// "name=A", "pos=left". The command word loses all spaces, and each key and value
				// is trimmed of ASCII and full-width spaces at both ends.
				case "=":
				case "＝":
				{
					string command = this._databaseList[0];
					command = command.Replace("＝", "=");
					command = command.Remove(0, 1);
					List<string> tmpList = new List<string>(command.Split(new char[]
					{
						','
					}));
					foreach (string field in tmpList)
					{
						if (!(field == string.Empty))
						{
							string tmpStr = field;
							// Trims trailing spaces, stopping at an empty string so the index
							// never goes negative. A field that is all spaces is then skipped.
							while (tmpStr[tmpStr.Length - 1].ToString() == " " || tmpStr[tmpStr.Length - 1].ToString() == "　")
							{
								tmpStr = tmpStr.Remove(tmpStr.Length - 1, 1);
								if (tmpStr.Length == 0)
								{
									break;
								}
							}
							if (tmpStr.Length != 0)
							{
								// The leading trim needs no empty check: the trailing trim left a
								// non-space last character, which stops the loop at the latest.
								while (tmpStr[0].ToString() == " " || tmpStr[0].ToString() == "　")
								{
									tmpStr = tmpStr.Remove(0, 1);
								}
								dataList.Add(tmpStr);
							}
						}
					}
					// Copies the fields because dataList is rebuilt below in normalized form.
					List<string> cList = new List<string>(dataList.ToArray());
					dataList.Clear();
					dataList.Add(PRIVITRAManager.ReplaceAny(cList[0], " 　", string.Empty));
					cList.RemoveAt(0);
					foreach (string param in cList)
					{
						List<string> container = new List<string>();
						// Only the first two '='-separated parts are kept. For example, "text=a=b"
						// becomes "text=a".
						List<string> keyVal = new List<string>(param.Split(new char[]
						{
							'='
						}));
						foreach (string part in keyVal)
						{
							if (!(part == string.Empty))
							{
								string tmp = part;
								while (tmp[tmp.Length - 1].ToString() == " " || tmp[tmp.Length - 1].ToString() == "　")
								{
									tmp = tmp.Remove(tmp.Length - 1, 1);
									if (tmp.Length == 0)
									{
										break;
									}
								}
								if (tmp.Length != 0)
								{
									while (tmp[0].ToString() == " " || tmp[0].ToString() == "　")
									{
										tmp = tmp.Remove(0, 1);
									}
									container.Add(tmp);
								}
							}
						}
						// Every parameter needs both sides of '='. A field without a value leaves
						// container with one entry, and indexing [1] throws.
						dataList.Add(container[0] + "=" + container[1]);
					}
					foreach (string entry in dataList)
					{
						Debug.Log(entry);
					}
					this._databaseList.RemoveAt(0);
					break;
				}
				// A label line is dropped, and the loop goes on in the same pass without running a
				// step.
				case "*":
				case "＊":
					this._databaseList.RemoveAt(0);
					continue;
				// Any other first character starts plain narration: this line and at most one
				// following text line. For example, three consecutive text lines become one
				// two-line popup followed by a one-line popup on the next step.
				default:
					dataList.Add("popup");
					dataList.Add(this._databaseList[0]);
					this._databaseList.RemoveAt(0);
					if (this._databaseList.Count != 0 && this._databaseList[0].Length != 0)
					{
						if (this.IsText(this._databaseList[0][0]))
						{
							dataList.Add(this._databaseList[0]);
							this._databaseList.RemoveAt(0);
						}
					}
					break;
				}
				this._talkNum++;
				// The pass, and so _isWork, stays busy until the whole handler, including waits
				// and typing, has finished.
				yield return base.StartCoroutine(this.coStart(dataList, this._talkNum));
				dataList.Clear();
				break;
			}
		}
		this._isWork = false;
		yield break;
	}

	/// <summary>
	/// Public start. It hides the fade cover and starts a pass directly, without the _isWork check
	/// that Update uses.
	/// </summary>
	public void AdventurePartStart()
	{
		this._isPartStarted = true;
		this._fadeImg.SetActive(false);
		base.StartCoroutine(this.coWork());
	}

	/// <summary>
	/// Shows the log panel to match the option toggle, and resets its read position when the panel
	/// opens.
	/// </summary>
	public void LogOption()
	{
		bool isLog = this._uiTalkOptions.IsLog();
		this._uiLog.SetActive(isLog);
		if (isLog)
		{
			this._uiLog.ResetReadPlace();
		}
	}

	/// <summary>
	/// Fast mode uses the zero skip durations set in Init. Leaving it restores the inspector
	/// values.
	/// </summary>
	public void FastOption()
	{
		if (this._uiTalkOptions.IsFast())
		{
			this._talkSpeed = MUADUIOptionSpeed.skipTalkSpeed;
			this._fadeSpeed = MUADUIOptionSpeed.skipFadeSpeed;
		}
		else
		{
			this._talkSpeed = MUADUIOptionSpeed.defaultTalkSpeed;
			this._fadeSpeed = MUADUIOptionSpeed.defaultFadeSpeed;
		}
	}

	/// <summary>
	/// On confirmation, it records an analytics event and runs the same end sequence as the end
	/// command.
	/// </summary>
	public void SkipOption()
	{
		MUDialogs.Show("Skip", this._displayName + "\n\nこのストーリーをスキップしますか？\n", delegate
		{
			MetapsAnalyticsScript.TrackEvent("AdventurePart", "Skip");
			base.StartCoroutine(this.coReadEndData());
		}, "はい", null, "いいえ", null);
	}

	private IEnumerator coStart(List<string> dataList, int talkNum)
	{
		yield return base.StartCoroutine(this.coReadData(dataList, talkNum));
		yield break;
	}

	/// <summary>
	/// Dispatches on the first token. Each handler removes that token itself. An unknown command
	/// runs nothing but still costs one frame, while production, variableunit and automove return
	/// without the final frame wait.
	/// </summary>
	private IEnumerator coReadData(List<string> data, int lastTalk)
	{
		string type = data[0];
		switch (type)
		{
		case "char":
			yield return base.StartCoroutine(this.coReadCharData(data, lastTalk));
			break;
		case "delete":
			yield return base.StartCoroutine(this.coReadDeleteData(data));
			break;
		case "shake":
			yield return base.StartCoroutine(this.coReadShakeData(data));
			break;
		case "move":
			yield return base.StartCoroutine(this.coReadMoveData(data));
			break;
		case "in":
			yield return base.StartCoroutine(this.coReadInData(data, lastTalk));
			break;
		case "talkpos":
			yield return base.StartCoroutine(this.coReadTalkpos(data));
			break;
		case "popup":
			yield return base.StartCoroutine(this.coReadPopUpData(data));
			break;
		case "end":
			yield return base.StartCoroutine(this.coReadEndData());
			break;
		case "draworder":
			yield return base.StartCoroutine(this.coReadDraworderData(data));
			break;
		case "fade":
			yield return base.StartCoroutine(this.coReadFadeData(data));
			break;
		case "background":
			yield return base.StartCoroutine(this.coReadBackGroundData(data));
			break;
		case "bgm":
			yield return base.StartCoroutine(this.coReadBGMData(data));
			break;
		case "se":
			yield return base.StartCoroutine(this.coReadSEData(data));
			break;
		case "wait":
			yield return base.StartCoroutine(this.coReadWaitData(data));
			break;
		case "jump":
			yield return base.StartCoroutine(this.coReadJumpData(data));
			break;
		case "emotion":
			yield return base.StartCoroutine(this.coReadEmotionData(data));
			break;
		case "modalwindow":
			yield return base.StartCoroutine(this.coReadModalWindowData(data));
			break;
		case "jumplabel":
			yield return base.StartCoroutine(this.coReadJumpLabel(data));
			break;
		case "production":
			yield return base.StartCoroutine(this.coReadProduction(data));
			yield break;
		case "variableunit":
			yield return base.StartCoroutine(this.coRefreshPosition(data));
			yield break;
		case "automove":
			yield return base.StartCoroutine(this.coAutoMove(data));
			yield break;
		case "balloon":
			yield return base.StartCoroutine(this.coReadBalloon(data));
			break;
		case "narration":
			yield return base.StartCoroutine(this.coNarrationOption(data));
			break;
		case "hide":
			yield return base.StartCoroutine(this.coReadHide(data));
			break;
		case "push":
			yield return base.StartCoroutine(this.coReadPush(data));
			break;
		case "other":
			yield return base.StartCoroutine(this.coReadOtherInfo(data));
			break;
		case "talkwindow":
			yield return base.StartCoroutine(this.coReadTalkWindow(data));
			break;
		}
		yield return null;
	}

	/// <summary>
	/// Shows or hides the talk window over twd.time, after clearing it.
	/// </summary>
	private IEnumerator coReadTalkWindow(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.TalkWindow twd = BriviTia.TalkWindow.CreateTalkWindowData(data);
		if (!this._uiTalkWindow.IsActiveSelf())
		{
			this._uiTalkWindow.SetActive(true);
		}
		this._uiTalkWindow.Clear();
		if (twd.isActive)
		{
			yield return base.StartCoroutine(this._uiTalkWindow.coShowTalkWindow(twd.time));
		}
		else
		{
			yield return base.StartCoroutine(this._uiTalkWindow.coHideTalkWindow(twd.time));
		}
		this._isNext = twd.isNext;
		yield break;
	}

	/// <summary>
	/// An empty place skips the place UI. isWait decides whether the step waits for it or lets it
	/// run alongside.
	/// </summary>
	private IEnumerator coReadOtherInfo(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.OtherData od = BriviTia.OtherData.CreateOtherData(data);
		if (od.place != string.Empty)
		{
			if (od.isWait)
			{
				yield return base.StartCoroutine(this._otherInfo.coShowPlaceUI(od.place, this._uiTalkOptions));
			}
			else
			{
				base.StartCoroutine(this._otherInfo.coShowPlaceUI(od.place, this._uiTalkOptions));
			}
		}
		this._isNext = od.isNext;
		yield break;
	}

	/// <summary>
	/// Expects "key=a&amp;b". Listed characters are highlighted and all others dimmed, and the step
	/// waits one fade duration before chaining. Only '=' is normalized here, so a full-width
	/// ampersand stays part of a name.
	/// </summary>
	private IEnumerator coReadPush(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		string field = PRIVITRAManager.ReplaceAny(data[0], "=＝", "=");
		string[] keyVal = field.Split(new char[]
		{
			'='
		});
		string names = keyVal[1];
		List<string> nameList = new List<string>(names.Split(new char[]
		{
			'&'
		}));
		foreach (string name in nameList)
		{
			Debug.Log(name);
		}
		this.SetColor(nameList, this._fadeSpeed, 0f);
		yield return new WaitForSeconds(this._fadeSpeed);
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// A true hide flag deactivates each named scene object. Names that GameObject.Find cannot find
	/// are skipped.
	/// </summary>
	private IEnumerator coReadHide(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.HideData hd = BriviTia.HideData.CreateHideData(data);
		bool isHide = !hd.isHide;
		foreach (string name in hd.nameList)
		{
			GameObject targetObj = GameObject.Find(name);
			if (!(targetObj == null))
			{
				targetObj.SetActive(isHide);
			}
		}
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// The fast flag is passed on so the balloon can shorten itself. The step waits for the balloon
	/// coroutine.
	/// </summary>
	private IEnumerator coReadBalloon(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.BalloonData bd = BriviTia.BalloonData.CreateBalloonData(data);
		yield return base.StartCoroutine(this._uiBackGround.coCreateBalloon(bd, this._uiTalkOptions.IsFast()));
		this._isNext = bd.isNext;
		yield break;
	}

	/// <summary>
	/// Without parameters, default production settings are used. The item is shown only for the
	/// length of its fade animation, and the options bar reappears one second before the step
	/// chains.
	/// </summary>
	private IEnumerator coReadProduction(List<string> data)
	{
		data.RemoveAt(0);
		BriviTia.ProductionData pd = new BriviTia.ProductionData();
		if (data.Count != 0)
		{
			pd = BriviTia.ProductionData.CreateProductionData(data);
		}
		this._productionItem.SetActive(true);
		yield return base.StartCoroutine(this._productionItem.coFadeAnimation(this._fadeImg, pd));
		this._productionItem.SetActive(false);
		this._uiTalkOptions.ShowOptions();
		yield return new WaitForSeconds(1f);
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// Takes the value of the last label=... parameter and continues the script after that label.
	/// Without one, the empty name matches only a bare "*" line.
	/// </summary>
	private IEnumerator coReadJumpLabel(List<string> data)
	{
		using (List<string>.Enumerator enumerator = data.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string datum = enumerator.Current;
				Debug.Log(datum);
			}
		}
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		string labelName = string.Empty;
		foreach (string datum in data)
		{
			List<string> keyVal = new List<string>(datum.Split(new char[]
			{
				'='
			}));
			if (keyVal.Count == 2)
			{
				if (keyVal[0] == "label")
				{
					labelName = keyVal[1];
				}
			}
		}
		this.ReplacePart(labelName);
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// Waits for the player's choice, then continues from the label named by the selection result.
	/// </summary>
	private IEnumerator coReadModalWindowData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.ModalWindowData mwd = BriviTia.ModalWindowData.CreateModalWindowData(data);
		yield return base.StartCoroutine(this._modalwindow.coWorkModalWindow(mwd.selectList, mwd.rootList));
		this.ReplacePart(this._modalwindow.selectResult);
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// Reads the scenario again and finds the first line that is '*' or '＊' followed exactly by
	/// rootName; trailing spaces count. Every later line, including further labels, replaces
	/// _databaseList. If no label matches, the list is left as it was and the script continues
	/// after the command.
	/// </summary>
	private void ReplacePart(string rootName)
	{
		string scriptText = string.Empty;
		// The text is read right after LoadText returns. Only a result delivered within that call
		// feeds the split below.
		PRIVITRAResources.LoadText(this._scriptName, delegate(UUResources.Result<TextAsset> result)
		{
			if (result.code == UUResources.ResultCode.Success)
			{
				scriptText = result.asset.text;
			}
		});
		bool isFound = false;
		List<string> lines = new List<string>(scriptText.Split(new string[]
		{
			"\r\n", "\n"
		}, StringSplitOptions.None));
		foreach (string line in lines)
		{
			if (isFound)
			{
				this._databaseList.Add(line);
				continue;
			}
			if (line.Length == 0)
			{
				continue;
			}
			if (line[0].ToString() != "*" && line[0].ToString() != "＊")
			{
				continue;
			}
			string label = line.Remove(0, 1);
			if (rootName == label)
			{
				// A new list is assigned rather than the old one cleared, and it is filled with
				// the lines that follow.
				this._databaseList = new List<string>();
				isFound = true;
			}
		}
	}

	/// <summary>
	/// Only names currently on screen take part. Their emotion starts after an extra two fade
	/// durations.
	/// </summary>
	private IEnumerator coReadEmotionData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.EmotionData ed = BriviTia.EmotionData.CreateEmotionData(data);
		// The copy is filtered while the original list is being enumerated, since a List cannot
		// change during its own foreach.
		List<string> targetList = new List<string>(ed.nameList.ToArray());
		foreach (string name in ed.nameList)
		{
			if (this.SearchObject(name) == null)
			{
				targetList.Remove(name);
			}
		}
		if (targetList.Count == 0)
		{
			yield break;
		}
		ed.delay += this._fadeSpeed * 2f;
		// With isWait, all but the last target run in parallel and the step waits only on the
		// last. For example, with A, B and C, it waits on C.
		if (ed.isWait)
		{
			for (int i = 0; i < targetList.Count - 1; i++)
			{
				base.StartCoroutine(this.SearchObject(targetList[i]).GetComponent<MUADUICharInfo>().coPlayEmotion(ed.type, ed.delay, this._uiTalkOptions));
			}
			yield return base.StartCoroutine(this.SearchObject(targetList[targetList.Count - 1]).GetComponent<MUADUICharInfo>().coPlayEmotion(ed.type, ed.delay, this._uiTalkOptions));
		}
		else
		{
			foreach (string name in targetList)
			{
				base.StartCoroutine(this.SearchObject(name).GetComponent<MUADUICharInfo>().coPlayEmotion(ed.type, ed.delay, this._uiTalkOptions));
			}
		}
		this._isNext = ed.isNext;
		yield break;
	}

	/// <summary>
	/// Filters names to shown characters. A jump count of 0 or no targets ends the step without
	/// setting _isNext.
	/// </summary>
	private IEnumerator coReadJumpData(List<string> data)
	{
		using (List<string>.Enumerator enumerator = data.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string datum = enumerator.Current;
				Debug.Log(datum);
			}
		}
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.JumpData jd = BriviTia.JumpData.CreateJumpData(data);
		List<string> jumpList = new List<string>(jd.nameList.ToArray());
		foreach (string name in jd.nameList)
		{
			if (this.SearchObject(name) == null)
			{
				jumpList.Remove(name);
			}
		}
		if (jumpList.Count == 0 || jd.count == 0)
		{
			yield break;
		}
		if (jd.isWait)
		{
			for (int i = 0; i < jumpList.Count - 1; i++)
			{
				base.StartCoroutine(this.coJumpObject(jumpList[i], jd.power, jd.count, jd.delay));
			}
			yield return base.StartCoroutine(this.coJumpObject(jumpList[jumpList.Count - 1], jd.power, jd.count, jd.delay));
		}
		else
		{
			foreach (string name in jumpList)
			{
				base.StartCoroutine(this.coJumpObject(name, jd.power, jd.count, jd.delay));
			}
		}
		this._isNext = jd.isNext;
		yield break;
	}

	/// <summary>
	/// Each hop sets y to origin + sin(deg) × up, with deg = elapsed × 720. One hop therefore takes
	/// about 0.25 s and peaks at about 0.125 s (deg 90). The do-while runs at least one hop, and y
	/// is restored at the end.
	/// </summary>
	private IEnumerator coJumpObject(string name, float up, int counter, float delay)
	{
		if (this._uiTalkOptions.IsFast())
		{
			yield break;
		}
		if (delay != 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		yield return new WaitForSeconds(this._fadeSpeed * 2f);
		int count = 0;
		GameObject targetObj = this.SearchObject(name);
		if (targetObj == null)
		{
			yield break;
		}
		float originPosY = targetObj.transform.localPosition.y;
		do
		{
			int deg = 0;
			float add = 0f;
			while (deg <= 180)
			{
				// Fast mode cuts each remaining hop short at once, so the counter finishes quickly
				// and y is restored below.
				if (this._uiTalkOptions.IsFast())
				{
					break;
				}
				float sinF = Mathf.Sin(Mathf.Deg2Rad * deg) * up;
				// The character is looked up every frame, so one deleted mid-hop ends the jump.
				GameObject _charInfoObject = this.SearchObject(name);
				if (_charInfoObject == null)
				{
					yield break;
				}
				_charInfoObject.transform.localPosition = new Vector3(_charInfoObject.transform.localPosition.x, originPosY + sinF, _charInfoObject.transform.localPosition.z);
				add += Time.deltaTime;
				deg = (int)(add * 4f * 180f);
				yield return null;
			}
			count++;
		}
		while (counter > count);
		targetObj.transform.localPosition = new Vector3(targetObj.transform.localPosition.x, originPosY, targetObj.transform.localPosition.z);
		yield break;
	}

	/// <summary>
	/// Waits 1 s by default. Each pass parses data[0], so only the first parameter sets the time:
	/// "time=2.5" gives 2.5 s, and an unparsable value keeps 1 s.
	/// </summary>
	private IEnumerator coReadWaitData(List<string> data)
	{
		data.RemoveAt(0);
		float waitTime = 1f;
		foreach (string src in data)
		{
			string source = data[0].Replace(" ", string.Empty);
			List<string> keyVal = new List<string>(source.Split(new char[]
			{
				'='
			}));
			float result;
			if (keyVal[0] == "time" && float.TryParse(keyVal[1], out result))
			{
				waitTime = result;
			}
			Debug.Log(src);
		}
		// _isNext is set before the wait, but the next step still starts only after this coroutine
		// ends, because coWork keeps _isWork true.
		this._isNext = true;
		yield return new WaitForSeconds(waitTime);
		yield break;
	}

	private IEnumerator coReadSEData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.SEData sed = BriviTia.SEData.CreateSEData(data);
		if (sed.isWait)
		{
			yield return base.StartCoroutine(this.coSEWork(sed.seName, sed.delay, sed.repeat));
		}
		else
		{
			base.StartCoroutine(this.coSEWork(sed.seName, sed.delay, sed.repeat));
		}
		this._isNext = sed.isNext;
		yield break;
	}

	/// <summary>
	/// After the delay, plays the last clip whose name matches, playNum + 1 times in a row. A
	/// missing clip or fast mode plays nothing.
	/// </summary>
	private IEnumerator coSEWork(string name, float delay, int playNum)
	{
		yield return new WaitForSeconds(delay);
		if (this._uiTalkOptions.IsFast())
		{
			yield break;
		}
		AudioClip clip = null;
		foreach (AudioClip se in this._soundList)
		{
			if (se.name == name)
			{
				clip = se;
			}
		}
		if (clip == null)
		{
			yield break;
		}
		while (clip == null)
		{
			yield return null;
		}
		// Stops whatever effect was playing, so effects do not overlap on this source.
		this._audioManager.se.Stop();
		this._audioManager.se.clip = clip;
		// Starting from playNum 0: play once, playNum becomes -1, then wait while it plays.
		// Starting from 2 gives three plays.
		while (playNum >= 0 || this._audioManager.se.isPlaying)
		{
			// Another effect request that has replaced the clip ends this loop.
			if (name != this._audioManager.se.clip.name)
			{
				break;
			}
			if (playNum >= 0 && !this._audioManager.se.isPlaying)
			{
				this._audioManager.se.Play();
				playNum--;
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// type picks play, stop, pause or unpause; any other value does nothing. loop accepts "true"
	/// or "false" in any case, and an invalid value leaves the loop setting as it was.
	/// </summary>
	private IEnumerator coReadBGMData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.BGMData bgmd = BriviTia.BGMData.CreateBGMData(data);
		string type = bgmd.type;
		switch (type)
		{
		case "play":
			this._audioManager.bgm.Play(bgmd.bgmName);
			break;
		case "stop":
			this._audioManager.bgm.Stop();
			break;
		case "pause":
			this._audioManager.bgm.CurrentAudioSource.Pause();
			break;
		case "unpause":
			this._audioManager.bgm.CurrentAudioSource.UnPause();
			break;
		}
		bool isLoop;
		if (bool.TryParse(bgmd.loop, out isLoop))
		{
			this._audioManager.bgm.CurrentAudioSource.loop = isLoop;
			Debug.Log(bgmd.loop);
		}
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// With isDeleteChara, every shown character fades out in parallel with the background change.
	/// The step waits for the fade, then for the place UI only when a place is given and isWait is
	/// set.
	/// </summary>
	private IEnumerator coReadBackGroundData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.BackGroundData bgd = BriviTia.BackGroundData.CreateBackGroundData(data, this._uiColorContainer);
		List<string> nl = new List<string>();
		if (bgd.isDeleteChara)
		{
			foreach (GameObject unit in this._showCharacter)
			{
				nl.Add(unit.name);
			}
			base.StartCoroutine(this.coDeleteUnit(nl, bgd.fadeSpeed));
		}
		this._uiTalkWindow.text = string.Empty;
		this._uiTalkWindow.charaName = string.Empty;
		if (bgd.type == BriviTia.BackGroundData.FADE_TYPE.CROSS_FADE)
		{
			yield return base.StartCoroutine(this._uiBackGround.coCrossFade(bgd.bgName, bgd.fadeSpeed, bgd.mat));
		}
		else
		{
			yield return base.StartCoroutine(this._uiBackGround.coFade(bgd.bgName, bgd.fadeSpeed, bgd.mat));
		}
		if (bgd.place != string.Empty && bgd.isWait)
		{
			yield return base.StartCoroutine(this._otherInfo.coShowPlaceUI(bgd.place, this._uiTalkOptions));
		}
		this._isNext = bgd.isNext;
		yield break;
	}

	/// <summary>
	/// Each name is resolved first as any descendant of this object, then as the special "window"
	/// or "screen". Targets need an Image component, whose current alpha is tweened to 0 for "out"
	/// and to 1 otherwise. Fast mode makes the tween instant.
	/// </summary>
	private IEnumerator coReadFadeData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.FadeData fd = BriviTia.FadeData.CreateFadeData(data);
		if (this._uiTalkOptions.IsFast())
		{
			fd.time = 0f;
		}
		List<string> fadeList = new List<string>();
		foreach (string name in fd.nameList)
		{
			Transform target = this.GetObject(name);
			if (target == null)
			{
				target = this.GetUniqueNameObject(name);
			}
			if (!(target == null))
			{
				fadeList.Add(target.name);
			}
		}
		Color endVal = Color.white;
		if (fd.type == "out")
		{
			endVal = Color.clear;
		}
		if (fd.isWait)
		{
			using (List<string>.Enumerator enumerator = fadeList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string name2 = enumerator.Current;
					GameObject target2 = this.GetObject(name2).gameObject;
					uTweenAlpha.Begin(target2, fd.time, 0f, target2.GetComponent<Image>().color.a, endVal.a);
				}
			}
			yield return new WaitForSeconds(fd.time);
		}
		else
		{
			foreach (string name3 in fadeList)
			{
				GameObject target3 = this.GetObject(name3).gameObject;
				uTweenAlpha.Begin(target3, fd.time, 0f, target3.GetComponent<Image>().color.a, endVal.a);
			}
		}
		this._isNext = fd.isNext;
		yield break;
	}

	/// <summary>
	/// Searches this transform and all its descendants in depth-first order and returns the first
	/// name match, or null.
	/// </summary>
	private Transform GetObject(string name)
	{
		List<Transform> childList = new List<Transform>();
		this.GetAllChild(base.transform, childList);
		foreach (Transform child in childList)
		{
			if (child.name == name)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Adds the node before its children, which gives GetObject its parent-first order.
	/// </summary>
	private void GetAllChild(Transform transform, List<Transform> childList)
	{
		childList.Add(transform);
		for (int i = 0; i < transform.childCount; i++)
		{
			this.GetAllChild(transform.GetChild(i), childList);
		}
	}

	/// <summary>
	/// Expects "key=a&amp;b", accepting full-width '=' and '&amp;'. The value must be present,
	/// since index 1 of the split is read.
	/// </summary>
	private IEnumerator coReadDraworderData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		string field = data[0];
		field = PRIVITRAManager.ReplaceAny(PRIVITRAManager.ReplaceAny(field, "=＝", "="), "&＆", "&");
		string[] names = new List<string>(field.Split(new char[]
		{
			'='
		}))[1].Split(new char[]
		{
			'&'
		});
		List<string> nameList = new List<string>(names);
		this.UpdateDrawOrder(nameList);
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// Destroys the UI objects and drops the references, so later code must not touch these fields.
	/// </summary>
	private void UnLoad()
	{
		foreach (GameObject releaceObject in this._releaceObjectList)
		{
			UnityEngine.Object.Destroy(releaceObject);
		}
		this._uiTalkWindow = null;
		this._uiLog = null;
		this._uiBackGround = null;
		this._characters = null;
		this._uiTalkOptions = null;
		this._audioManager = null;
		this._modalwindow = null;
	}

	/// <summary>
	/// Clears the remaining script so Update stops, fades the cover to black over 1 s, then unloads
	/// and raises onCompletion.
	/// </summary>
	private IEnumerator coReadEndData()
	{
		this._uiTalkWindow.Clear();
		this._databaseList.Clear();
		this._uiTalkWindow.SetActiveText(false);
		this._uiTalkWindow.SetActiveName(false);
		this._fadeImg.SetActive(true);
		uTweenColor.Begin(this._fadeImg.gameObject, 1f, 0f, this._fadeImg.color, Color.black);
		yield return new WaitForSeconds(1f);
		this.UnLoad();
		if (this.onCompletion != null)
		{
			this.onCompletion();
		}
		yield break;
	}

	/// <summary>
	/// Joins the lines with a trailing newline after each one and logs them with no speaker. It
	/// does not set _isNext, so the next step waits for input.
	/// </summary>
	private IEnumerator coReadPopUpData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		string text = string.Empty;
		foreach (string line in data)
		{
			text = text + line + "\n";
		}
		this._uiTalkWindow.charaName = string.Empty;
		this._uiTalkWindow.text = text;
		if (!this._uiTalkWindow.IsActiveSelf())
		{
			this._uiTalkWindow.SetActive(true);
			yield return base.StartCoroutine(this._uiTalkWindow.coShowTalkWindow(1f));
		}
		this._uiTalkWindow.SetActiveButton(false);
		if (this._isNarrationFade)
		{
			yield return base.StartCoroutine(this._uiTalkWindow.coTextFadeIn(this._fadeSpeed * 3f));
		}
		this._uiTalkWindow.SetActiveButton(true);
		this._uiLog.GetComponent<MUADUILog>().AddLog(string.Empty, text);
		yield break;
	}

	/// <summary>
	/// '$' marks line breaks in the text. For example, "a$b" becomes "a\nb", with the last newline
	/// removed. The fade flag stays in effect for later popups. Without parameters, nothing is
	/// shown.
	/// </summary>
	private IEnumerator coNarrationOption(List<string> data)
	{
		data.RemoveAt(0);
		BriviTia.NarrationData nd = new BriviTia.NarrationData();
		if (data.Count != 0)
		{
			nd = BriviTia.NarrationData.CreateNarrationData(data);
			this._isNarrationFade = nd.isFade;
			this._uiTalkWindow.SetActiveButton(false);
			List<string> textList = new List<string>(nd.text.Split(new char[]
			{
				'$'
			}));
			string normalText = string.Empty;
			foreach (string line in textList)
			{
				normalText = normalText + line + "\n";
			}
			// The join always adds at least one newline, so this removal never acts on an empty
			// string.
			normalText = normalText.Remove(normalText.Length - 1, 1);
			MUADUITalk talkObject = new MUADUITalk(nd.showName, normalText);
			yield return null;
			if (!this._uiTalkWindow.IsActiveSelf())
			{
				this._uiTalkWindow.SetActive(true);
				yield return base.StartCoroutine(this._uiTalkWindow.coShowTalkWindow(1f));
			}
			yield return base.StartCoroutine(talkObject.coTalkStart(this._talkSpeed, this._uiTalkWindow, this._uiTalkOptions, false));
			this._uiTalkWindow.SetActiveButton(true);
			string showName = (!(nd.showName == string.Empty)) ? nd.showName : string.Empty;
			this._uiLog.GetComponent<MUADUILog>().AddLog(showName, normalText);
		}
		yield break;
	}

	/// <summary>
	/// Spaces are removed before splitting, so "pos = left" works. Only pos=left and pos=center
	/// change anything.
	/// </summary>
	private IEnumerator coReadTalkpos(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		foreach (string original in data)
		{
			string tmp = original.Replace(" ", string.Empty);
			List<string> strs = new List<string>(tmp.Split(new char[]
			{
				'='
			}));
			if (strs[0] == "pos")
			{
				this.ChangeTalkPos(strs[1]);
			}
		}
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// left puts the text at x 100, aligned left; center puts it at x 0, centered. Both clear the
	/// window first.
	/// </summary>
	private void ChangeTalkPos(string talkpos)
	{
		if (talkpos != null)
		{
			if (!(talkpos == "left"))
			{
				if (talkpos == "center")
				{
					this._uiTalkWindow.Clear();
					this._uiTalkWindow.GetText().transform.localPosition = new Vector3(0f, -50f, 0f);
					this._uiTalkWindow.SetTextAlignment(TextAnchor.UpperCenter);
				}
			}
			else
			{
				this._uiTalkWindow.Clear();
				this._uiTalkWindow.GetText().transform.localPosition = new Vector3(100f, -50f, 0f);
				this._uiTalkWindow.SetTextAlignment(TextAnchor.UpperLeft);
			}
		}
	}

	/// <summary>
	/// Brings a character on screen without speech. An unknown name, or one already shown, ends the
	/// step without setting _isNext. A missing costume falls back to the table default, and a full
	/// screen first evicts the least recently active character.
	/// </summary>
	private IEnumerator coReadInData(List<string> data, int lastTalk)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.InData ind = BriviTia.InData.CreateInData(data);
		PRIVITRAManager.PRIVITRACharaData cData = new PRIVITRAManager.PRIVITRACharaData(string.Empty, string.Empty, string.Empty);
		foreach (PRIVITRAManager.PRIVITRACharaData charaData in this._charaDataList)
		{
			if (charaData._charaName == ind.trueName)
			{
				cData = charaData;
			}
		}
		if (cData._charaName == string.Empty)
		{
			yield break;
		}
		Debug.Log(cData._charaName);
		GameObject tmpObj = this.SearchObject(ind.trueName);
		if (tmpObj != null)
		{
			yield break;
		}
		if (ind.costume == string.Empty)
		{
			foreach (PRIVITRAManager.PRIVITRACharaData charaData in this._charaDataList)
			{
				if (charaData._charaName == ind.trueName)
				{
					ind.costume = charaData._defaultCostume;
				}
			}
		}
		MUADUITalk uitalk = new MUADUITalk(cData, ind.trueName, ind.fakeName, ind.face, string.Empty, lastTalk, ind.color, ind.costume, ind.anim);
		if (this._showCharacter.Count >= this.SHOW_MAX_UNIT)
		{
			yield return base.StartCoroutine(this.coDeleteOldTalkUnit());
		}
		if (ind.isWait)
		{
			yield return base.StartCoroutine(this.coCreateCharacter(uitalk, ind.pos));
		}
		else
		{
			base.StartCoroutine(this.coCreateCharacter(uitalk, ind.pos));
		}
		this._isNext = ind.isNext;
		yield break;
	}

	/// <summary>
	/// height shakes on y, width on x; any other type gives zero power but still runs. Only targets
	/// that resolve are shaken. With isWait, the step waits targetFrameRate × time frames.
	/// </summary>
	private IEnumerator coReadShakeData(List<string> data)
	{
		data.RemoveAt(0);
		BriviTia.ShakeData sd = new BriviTia.ShakeData();
		if (data.Count != 0)
		{
			sd = BriviTia.ShakeData.CreateShakeData(data);
		}
		if (this._uiTalkOptions.IsFast())
		{
			sd.time = 0f;
		}
		Vector3 power = Vector3.zero;
		if (sd.type == "height")
		{
			power = new Vector3(0f, sd.power, 0f);
		}
		if (sd.type == "width")
		{
			power = new Vector3(sd.power, 0f, 0f);
		}
		List<string> shakeList = new List<string>();
		foreach (string name in sd.nameList)
		{
			Transform target = this.GetObject(name);
			if (target == null)
			{
				target = this.GetUniqueNameObject(name);
			}
			if (!(target == null))
			{
				shakeList.Add(target.name);
			}
		}
		foreach (string name in shakeList)
		{
			base.StartCoroutine(this.coShakeObject(name, power, sd.time));
		}
		if (sd.isWait)
		{
			int frames = (int)(Application.targetFrameRate * sd.time);
			int count = 0;
			while (frames > count)
			{
				if (this._uiTalkOptions.IsFast())
				{
					break;
				}
				count++;
				yield return null;
			}
		}
		this._isNext = sd.isNext;
		yield break;
	}

	/// <summary>
	/// "window" maps to the talk window and "screen" to this manager. Other names give null.
	/// </summary>
	private Transform GetUniqueNameObject(string name)
	{
		Transform result = null;
		if (name != null)
		{
			if (!(name == "window"))
			{
				if (name == "screen")
				{
					result = base.transform;
				}
			}
			else
			{
				result = this._uiTalkWindow.transform;
			}
		}
		return result;
	}

	/// <summary>
	/// deg steps 90 each frame, so the offset repeats 0, +p, 0, −p every four frames. The original
	/// position is restored at the end. With no target frame rate set (-1), 30 is assumed.
	/// </summary>
	private IEnumerator coShakeObject(string name, Vector3 power, float time)
	{
		Transform target = this.GetObject(name);
		if (target == null || time == 0f)
		{
			yield break;
		}
		int frameRate = (Application.targetFrameRate != -1) ? Application.targetFrameRate : 30;
		// The frame count is frameRate*time, truncated: time=1.5 at 30 fps gives 45 frames,
		// and time=0.5 gives 15.
		int shakeTime = (int)(frameRate * time);
		// Example: time 0.5 at 30 fps gives 15 frames, which is three full cycles plus three
		// frames.
		int count = 0;
		int deg = 0;
		Vector3 originPos = target.transform.localPosition;
		while (shakeTime > count)
		{
			if (this._uiTalkOptions.IsFast())
			{
				break;
			}
			if (this.GetObject(name) == null)
			{
				yield break;
			}
			Vector2 PosXY = new Vector2(Mathf.Sin(Mathf.Deg2Rad * deg) * power.x, Mathf.Sin(Mathf.Deg2Rad * deg) * power.y);
			target.localPosition = new Vector3(originPos.x + PosXY.x, originPos.y + PosXY.y, target.localPosition.z);
			deg += 90;
			count++;
			yield return null;
		}
		target.transform.localPosition = originPos;
		yield break;
	}

	/// <summary>
	/// Expects "key=a&amp;b" or "key=all". "all" snapshots every shown name first, because
	/// coDeleteUnit removes entries from the list it would otherwise read.
	/// </summary>
	private IEnumerator coReadDeleteData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		string field = data[0];
		field = PRIVITRAManager.ReplaceAny(PRIVITRAManager.ReplaceAny(field, "=＝", "="), "&＆", "&");
		string[] names = new List<string>(field.Split(new char[]
		{
			'='
		}))[1].Split(new char[]
		{
			'&'
		});
		List<string> nl = new List<string>(names);
		if (nl.Count == 0)
		{
			yield break;
		}
		if (nl.Count == 1 && nl[0] == "all")
		{
			nl = new List<string>();
			foreach (GameObject unit in this._showCharacter)
			{
				nl.Add(unit.name);
			}
		}
		yield return base.StartCoroutine(this.coDeleteUnit(nl, 0f));
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// A numeric pos is an offset from the current x. For example, pos=-100 moves 100 left. A slot
	/// name is an absolute target; for example, left moves to −584.
	/// </summary>
	private IEnumerator coReadMoveData(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		BriviTia.MoveData md = BriviTia.MoveData.CreateMoveData(data);
		float offset;
		bool isVariablePos = float.TryParse(md.pos, out offset);
		Vector3 moveVec = this.GetPosition(md.pos);
		if (this._uiTalkOptions.IsFast())
		{
			md.time = 0f;
		}
		GameObject targetObj = this.SearchObject(md.name);
		if (targetObj != null)
		{
			if (md.isWait)
			{
				yield return base.StartCoroutine(this.coMoveObject(md.name, moveVec, md.time, isVariablePos));
			}
			else
			{
				base.StartCoroutine(this.coMoveObject(md.name, moveVec, md.time, isVariablePos));
			}
		}
		this._isNext = md.isNext;
		yield break;
	}

	/// <summary>
	/// A nonzero number becomes an x offset. Otherwise the text is parsed as a slot name, and
	/// Enum.Parse throws for an unknown name. CENTER resolves to zero like a miss, which is its
	/// true position anyway.
	/// </summary>
	private Vector3 GetPosition(string type)
	{
		float x;
		float.TryParse(type, out x);
		if (x != 0f)
		{
			return new Vector3(x, 0f, 0f);
		}
		Vector3 fixedPos = Vector3.zero;
		MOVE_POS key = (MOVE_POS)Enum.Parse(typeof(MOVE_POS), type, true);
		this._fixedPositions.TryGetValue(key, out fixedPos);
		if (fixedPos != Vector3.zero)
		{
			return fixedPos;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Moves x linearly over frameRate × duration frames, starting at step 1. For example, 0.5 s at
	/// 30 fps gives 15 frames, with x at 1/15 of the way after the first frame. Zero duration or
	/// fast mode snaps to the end.
	/// </summary>
	private IEnumerator coMoveObject(string name, Vector3 moveVec, float duration, bool isVariablePos = false)
	{
		GameObject target = this.SearchObject(name);
		if (target == null)
		{
			yield break;
		}
		Vector3 prevPos = target.transform.localPosition;
		float startPosX = target.transform.localPosition.x;
		float endPosX = (!isVariablePos) ? moveVec.x : (startPosX + moveVec.x);
		float frameRate = (Application.targetFrameRate != -1f) ? Application.targetFrameRate : 30f;
		float dur = frameRate * duration;
		float count = 1f;
		while (dur > count)
		{
			if (this.SearchObject(name) == null)
			{
				yield break;
			}
			// If anything else has changed x since the last frame, this move gives up and leaves
			// the character where it is.
			if (prevPos.x != target.transform.localPosition.x)
			{
				yield break;
			}
			if (this._uiTalkOptions.IsFast())
			{
				break;
			}
			float PosX = startPosX + (endPosX - startPosX) * (count / dur);
			target.transform.localPosition = new Vector3(PosX, target.transform.localPosition.y, target.transform.localPosition.z);
			prevPos = target.transform.localPosition;
			count += 1f;
			yield return null;
		}
		if (this.SearchObject(name) == null)
		{
			yield break;
		}
		target.transform.localPosition = new Vector3(endPosX, target.transform.localPosition.y, target.transform.localPosition.z);
		yield break;
	}

	/// <summary>
	/// Matches on the character info name, not the GameObject name. Returns null when no one with
	/// that name is shown.
	/// </summary>
	private GameObject SearchObject(string name)
	{
		using (List<GameObject>.Enumerator enumerator = this._showCharacter.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject showCharacter = enumerator.Current;
				MUCharInfo charInfo = showCharacter.GetComponent<MUADUICharInfo>().charInfo;
				if (charInfo.name == name)
				{
					return showCharacter;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// data holds "char", the header and the speech lines. The header is split on ASCII and
	/// full-width commas. The first name is the speaker and the rest are options. The lines are
	/// joined with newlines. A dummy speaker only types and voices the line without a character on
	/// screen.
	/// </summary>
	private IEnumerator coReadCharData(List<string> data, int lastTalk)
	{
		int newlineCount;
		using (List<string>.Enumerator enumerator = data.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string datum = enumerator.Current;
				Debug.Log(datum);
			}
		}
		data.RemoveAt(0);
		string joinNames = PRIVITRAManager.ReplaceAny(data[0], ",、", ",");
		List<string> nameData = new List<string>(joinNames.Split(new char[]
		{
			','
		}));
		List<string> nameList = new List<string>();
		foreach (string field in nameData)
		{
			if (!(field == string.Empty))
			{
				string tmpStr = field;
				while (tmpStr[tmpStr.Length - 1].ToString() == " " || tmpStr[tmpStr.Length - 1].ToString() == "　")
				{
					tmpStr = tmpStr.Remove(tmpStr.Length - 1, 1);
					if (tmpStr.Length == 0)
					{
						break;
					}
				}
				if (tmpStr.Length != 0)
				{
					while (tmpStr[0].ToString() == " " || tmpStr[0].ToString() == "　")
					{
						tmpStr = tmpStr.Remove(0, 1);
					}
					nameList.Add(tmpStr);
				}
			}
		}
		data.RemoveAt(0);
		// The header must hold at least one non-blank name, since index 0 is read.
		string trueName = nameList[0];
		nameList.RemoveAt(0);
		BriviTia.CharData cd = new BriviTia.CharData(this._talkSpeed);
		if (nameList.Count != 0)
		{
			cd = BriviTia.CharData.CreateCharData(nameList, this._talkSpeed);
		}
		string talk = string.Empty;
		if (data.Count != 0)
		{
			using (List<string>.Enumerator enumerator = data.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string line = enumerator.Current;
					talk += line;
					talk += "\n";
				}
			}
		}
		if (talk != string.Empty)
		{
			// newlineCount counts newline characters. The trailing newline is trimmed only with two or more
			// lines, so a single line keeps its final "\n".
			newlineCount = talk.Length - talk.Replace("\n", string.Empty).Length;
			if (newlineCount >= 2)
			{
				talk = talk.Remove(talk.Length - 1, 1);
			}
		}
		// An unknown speaker keeps the empty entry, so no table data is attached.
		PRIVITRAManager.PRIVITRACharaData cData = new PRIVITRAManager.PRIVITRACharaData(string.Empty, string.Empty, string.Empty);
		foreach (PRIVITRAManager.PRIVITRACharaData charaData in this._charaDataList)
		{
			if (charaData._charaName == trueName)
			{
				cData = charaData;
			}
		}
		MUADUITalk uitalk = new MUADUITalk(cData, trueName, cd.fakeName, cd.face, talk, lastTalk, cd.color, cd.costume, cd.anim);
		if (cd.isDummy)
		{
			// A scene object already named after the speaker ends the dummy step at once.
			if (GameObject.Find(trueName) != null)
			{
				this._isNext = true;
				yield break;
			}
			yield return null;
			this._isVoicePlay = true;
			if (!this._uiTalkWindow.IsActiveSelf())
			{
				this._uiTalkWindow.SetActive(true);
				yield return base.StartCoroutine(this._uiTalkWindow.coShowTalkWindow(1f));
			}
			base.StartCoroutine(this.coVoiceWork(cd.voiceList, string.Empty));
			yield return base.StartCoroutine(uitalk.coTalkStart(this._talkSpeed, this._uiTalkWindow, this._uiTalkOptions, cd.isDummy));
			yield return base.StartCoroutine(this.coVoicePlay());
		}
		else
		{
			if (!this._uiTalkWindow.IsActiveSelf())
			{
				this._uiTalkWindow.SetActive(true);
				yield return base.StartCoroutine(this._uiTalkWindow.coShowTalkWindow(1f));
			}
			if (cd.isWait)
			{
				// isWait decides whether the step waits for the entry, typing and voice, or moves
				// on while they run.
				yield return base.StartCoroutine(this.coShowUnit(uitalk, cd.pos, cd.talkSpeed, cd.isShake, cd.voiceList));
			}
			else
			{
				base.StartCoroutine(this.coShowUnit(uitalk, cd.pos, cd.talkSpeed, cd.isShake, cd.voiceList));
			}
		}
		// The log shows the fake name when one is set, and a line is logged only when its
		// converted text is not empty.
		string showName = (!(cd.fakeName == string.Empty)) ? cd.fakeName : uitalk.charInfo.name;
		if (uitalk.ConvertText(talk).Length != 0)
		{
			this._uiLog.GetComponent<MUADUILog>().AddLog(showName, uitalk.ConvertText(talk));
		}
		this._isNext = cd.isNext;
		yield break;
	}

	/// <summary>
	/// If a character with the same image id is shown, this merges the new non-empty face,
	/// animation and color into it and recreates it only on a costume change. Otherwise it evicts
	/// if full and creates the character. With speech, the speaker is highlighted and brought to
	/// front, then typing runs while the voices play, and the method waits for both.
	/// </summary>
	private IEnumerator coShowUnit(MUADUITalk uitalk, string pos, float talkspeed, bool isShake = false, List<string> voiceList = null)
	{
		this._uiTalkWindow.SetActiveButton(false);
		MUCharInfo charInfo = uitalk.charInfo;
		// SearchId returns a default struct when none matches, so a null imgID means "not shown".
		// Because the value is a copy, edits must be written back through SetCharaInfo.
		MUCharInfo showedCharInfo = this.SearchId(charInfo.imgID);
		bool isFaceChange = false;
		bool isAnimChange = false;
		if (showedCharInfo.imgID != null)
		{
			showedCharInfo.lastTalkNum = uitalk.charInfo.lastTalkNum;
			if (uitalk.charInfo.face != showedCharInfo.face)
			{
				if (uitalk.charInfo.face != string.Empty)
				{
					showedCharInfo.face = uitalk.charInfo.face;
					isFaceChange = true;
				}
			}
			if (uitalk.charInfo.anim != showedCharInfo.anim)
			{
				if (uitalk.charInfo.anim != string.Empty)
				{
					showedCharInfo.anim = uitalk.charInfo.anim;
					isAnimChange = true;
				}
			}
			if (uitalk.charInfo.colorType != showedCharInfo.colorType)
			{
				if (uitalk.charInfo.colorType != string.Empty)
				{
					showedCharInfo.colorType = uitalk.charInfo.colorType;
				}
			}
			string name;
			if (uitalk.charInfo.name != showedCharInfo.name)
			{
				name = uitalk.charInfo.name;
			}
			else
			{
				name = showedCharInfo.name;
			}
			showedCharInfo.name = name;
			string fakeName;
			if (uitalk.charInfo.fakeName != showedCharInfo.fakeName)
			{
				fakeName = uitalk.charInfo.fakeName;
			}
			else
			{
				fakeName = showedCharInfo.fakeName;
			}
			showedCharInfo.fakeName = fakeName;
			// An empty costume takes the table default for the matching folder, so the comparison
			// below works against a real name.
			if (showedCharInfo.costume == string.Empty)
			{
				foreach (PRIVITRAManager.PRIVITRACharaData charaData in this._charaDataList)
				{
					if (charaData._connectFolder == showedCharInfo.imgID)
					{
						showedCharInfo.costume = charaData._defaultCostume;
					}
				}
			}
			string costume = showedCharInfo.costume;
			if (uitalk.charInfo.costume != string.Empty && costume != uitalk.charInfo.costume)
			{
				yield return base.StartCoroutine(this.coDeleteUnit(new List<string>
				{
					uitalk.charInfo.name
				}, 0f));
				yield return base.StartCoroutine(this.coCreateCharacter(uitalk, pos));
			}
			else
			{
				this.SetCharaInfo(uitalk.charInfo.imgID, showedCharInfo);
			}
		}
		else
		{
			if (this._showCharacter.Count >= this.SHOW_MAX_UNIT)
			{
				yield return base.StartCoroutine(this.coDeleteOldTalkUnit());
			}
			// Setting the color on the local copy lets the material lookups below use the new
			// character's color.
			showedCharInfo.colorType = uitalk.charInfo.colorType;
			uitalk.SetCostume();
			yield return base.StartCoroutine(this.coCreateCharacter(uitalk, pos));
		}
		// Creation can fail when no prefab matches the costume. The step then just re-enables the
		// button.
		if (this.SearchObject(uitalk.charInfo.name) == null)
		{
			this._uiTalkWindow.SetActiveButton(true);
			yield break;
		}
		// With no speech, only the face, material and animation are updated, without highlighting
		// or voices.
		if (uitalk.GetBaseTalk().Length == 0)
		{
			MUADUICharInfo target2 = this.SearchObject(uitalk.charInfo.name).GetComponent<MUADUICharInfo>();
			Material mate2 = this._uiColorContainer.GetMaterialColor(showedCharInfo.colorType);
			if (isFaceChange)
			{
				base.StartCoroutine(target2.coSetFace(uitalk.charInfo.face, this._fadeSpeed, 0f));
			}
			else
			{
				base.StartCoroutine(target2.coSetMaterial(mate2));
			}
			if (isAnimChange)
			{
				base.StartCoroutine(target2.coSetAnim(uitalk.charInfo.anim));
			}
			this._uiTalkWindow.SetActiveButton(true);
			yield break;
		}
		this.SetColor(uitalk.charInfo.name, this._fadeSpeed, 0f);
		this.UpdateDrawOrder(uitalk.charInfo.name);
		yield return new WaitForSeconds(this._fadeSpeed);
		MUADUICharInfo target = this.SearchObject(uitalk.charInfo.name).GetComponent<MUADUICharInfo>();
		Material mate3 = this._uiColorContainer.GetMaterialColor(showedCharInfo.colorType);
		if (isFaceChange)
		{
			base.StartCoroutine(target.coSetFace(uitalk.charInfo.face, this._fadeSpeed, 0f));
		}
		else
		{
			base.StartCoroutine(target.coSetMaterial(mate3));
		}
		if (isAnimChange)
		{
			base.StartCoroutine(target.coSetAnim(uitalk.charInfo.anim));
		}
		if (isShake)
		{
			base.StartCoroutine(uitalk.coShake(this._uiTalkWindow.gameObject));
		}
		string connectfolder = string.Empty;
		foreach (PRIVITRAManager.PRIVITRACharaData charaData in this._charaDataList)
		{
			if (uitalk.charInfo.name == charaData._charaName)
			{
				connectfolder = charaData._connectFolder;
			}
		}
		// The flag is raised before coVoiceWork starts, because that coroutine waits a frame
		// before deciding. Without this, coVoicePlay could pass straight through.
		this._isVoicePlay = true;
		base.StartCoroutine(this.coVoiceWork(voiceList, connectfolder));
		yield return base.StartCoroutine(uitalk.coTalkStart(talkspeed, this._uiTalkWindow, this._uiTalkOptions, false));
		yield return base.StartCoroutine(this.coVoicePlay());
		this._uiTalkWindow.SetActiveButton(true);
		yield break;
	}

	/// <summary>
	/// Keeps the first clip for each name, matched without regard to case, and skips names with no
	/// clip. For example, "V01" finds "v01". Fast mode, an empty list or no matches clear the flag
	/// instead of playing.
	/// </summary>
	private IEnumerator coVoiceWork(List<string> nameList, string id)
	{
		yield return null;
		if (this._uiTalkOptions.IsFast())
		{
			this._isVoicePlay = false;
		}
		else
		{
			if (nameList.Count == 0)
			{
				this._isVoicePlay = false;
			}
			else
			{
				List<AudioClip> clist = new List<AudioClip>();
				foreach (string usevoice in nameList)
				{
					foreach (AudioClip voice in this._voiceList)
					{
						if (usevoice.ToLower() == voice.name.ToLower())
						{
							clist.Add(voice);
							break;
						}
					}
				}
				if (clist.Count == 0)
				{
					this._isVoicePlay = false;
				}
				else
				{
					if (this._voiceCo != null)
					{
						base.StopCoroutine(this._voiceCo);
					}
					this._voiceCo = null;
					this._voiceCo = this.coVoiceAction(clist);
					base.StartCoroutine(this._voiceCo);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Plays the clips back to back, starting each one once the previous has stopped. Fast mode or
	/// a click ends the waiting and clears the flag, but the current clip keeps playing. A null
	/// audio manager after UnLoad ends the loop.
	/// </summary>
	private IEnumerator coVoiceAction(List<AudioClip> aclist)
	{
		int index = 0;
		this._audioManager.voice.Stop();
		while (aclist.Count >= index)
		{
			if (this._audioManager == null)
			{
				break;
			}
			if (!this._audioManager.voice.isPlaying)
			{
				if (aclist.Count <= index)
				{
					break;
				}
				this._audioManager.voice.Stop();
				this._audioManager.voice.clip = aclist[index++];
				this._audioManager.voice.Play();
			}
			if (this._uiTalkOptions.IsFast() || this.TouchCollection())
			{
				this._isVoicePlay = false;
				yield break;
			}
			yield return null;
		}
		Resources.UnloadUnusedAssets();
		this._isVoicePlay = false;
		yield break;
	}

	private IEnumerator coVoicePlay()
	{
		while (this._isVoicePlay)
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Returns the info of the first shown character with the id, or a default value whose imgID is
	/// null.
	/// </summary>
	private MUCharInfo SearchId(string targetId)
	{
		MUCharInfo result;
		result = default(MUCharInfo);
		foreach (GameObject showCharacter in this._showCharacter)
		{
			MUCharInfo charInfo = showCharacter.GetComponent<MUADUICharInfo>().charInfo;
			if (charInfo.imgID == targetId)
			{
				return showCharacter.GetComponent<MUADUICharInfo>().charInfo;
			}
		}
		return result;
	}

	/// <summary>
	/// Writes the edited struct back onto the first shown character with the id.
	/// </summary>
	private void SetCharaInfo(string targetId, MUCharInfo ci)
	{
		using (List<GameObject>.Enumerator enumerator = this._showCharacter.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject showCharacter = enumerator.Current;
				if (showCharacter.GetComponent<MUADUICharInfo>().charInfo.imgID == targetId)
				{
					showCharacter.GetComponent<MUADUICharInfo>().charInfo = ci;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Evicts the character with the smallest lastTalkNum. Ties go to the later one in the list,
	/// because of the &gt;= comparison. For example, values 5, 2, 2 pick the third. The child under
	/// _characters is found by charInfo.name, so those names must match. Callers only call this
	/// with a non-empty list.
	/// </summary>
	private IEnumerator coDeleteOldTalkUnit()
	{
		MUCharInfo ci;
		ci = default(MUCharInfo);
		foreach (GameObject obj in this._showCharacter)
		{
			if (ci.imgID == null)
			{
				ci = obj.GetComponent<MUADUICharInfo>().charInfo;
			}
			else if (ci.lastTalkNum >= obj.GetComponent<MUADUICharInfo>().charInfo.lastTalkNum)
			{
				ci = obj.GetComponent<MUADUICharInfo>().charInfo;
			}
		}
		yield return base.StartCoroutine(this._characters.transform.FindChild(ci.name).GetComponent<MUADUICharInfo>().coDeleteObject(this._fadeSpeed, 0f));
		this._showCharacter.Remove(this._characters.transform.FindChild(ci.name).gameObject);
		yield break;
	}

	/// <summary>
	/// Zero duration means one fade duration. Fade-outs start in parallel and entries leave the
	/// list at once, then the method waits once for all of them. Unknown names are skipped, and
	/// auto mode re-spaces the characters that remain.
	/// </summary>
	private IEnumerator coDeleteUnit(List<string> names, float duration = 0f)
	{
		if (duration == 0f)
		{
			duration = this._fadeSpeed;
		}
		foreach (string name in names)
		{
			MUCharInfo ci;
			ci = default(MUCharInfo);
			foreach (GameObject obj in this._showCharacter)
			{
				if (obj.GetComponent<MUADUICharInfo>().charInfo.name == name)
				{
					ci = obj.GetComponent<MUADUICharInfo>().charInfo;
					break;
				}
			}
			if (ci.name != null)
			{
				base.StartCoroutine(this._characters.transform.FindChild(ci.name).GetComponent<MUADUICharInfo>().coDeleteObject(duration, 0f));
				this._showCharacter.Remove(this._characters.transform.FindChild(ci.name).gameObject);
			}
		}
		yield return new WaitForSeconds(duration);
		if (this._isAutoMove)
		{
			yield return base.StartCoroutine(this.coUpdateCharacterPos());
		}
		yield break;
	}

	private IEnumerator coCreateCharacter(MUADUITalk uitalk, string orderPos)
	{
		// A character with no face gets a fixed default face before it is created.
		if (uitalk.charInfo.face == string.Empty)
		{
			uitalk.SetFace("kihon");
		}
		GameObject prefab = null;
		foreach (GameObject asset in this._characterPrefabList)
		{
			string costume = uitalk.charInfo.costume;
			if (asset.name == costume)
			{
				prefab = asset;
			}
		}
		// No prefab with the costume name means nothing is created, and _showCharacter is
		// unchanged.
		if (prefab == null)
		{
			yield break;
		}
		Material mat = this._uiColorContainer.GetMaterialColor(uitalk.charInfo.colorType);
		Vector3 pos;
		if (orderPos != string.Empty)
		{
			pos = this.GetPosition(orderPos);
		}
		else
		{
			pos = this.FindEmptyPosition();
		}
		GameObject obj = UnityEngine.Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		// Passing false keeps the position given to Instantiate as the local position under
		// _characters, which matches the slot offsets.
		obj.transform.SetParent(this._characters.transform, false);
		obj.GetComponent<MUADUICharInfo>().Init(uitalk.charInfo, mat);
		this._showCharacter.Add(obj);
		if (this._isAutoMove)
		{
			yield return base.StartCoroutine(this.coUpdateCharacterPos());
		}
		yield return base.StartCoroutine(obj.GetComponent<MUADUICharInfo>().coFadeIn(this._fadeSpeed, 0f));
		yield break;
	}

	/// <summary>
	/// Starts with the LEFT and RIGHT slots. Each shown character within 120 of a slot takes it.
	/// The first free slot is returned; if none is left, auto mode is switched on and x 0 is
	/// returned. For example, one character at −584 gives (584, 0, 0).
	/// </summary>
	private Vector3 FindEmptyPosition()
	{
		if (this._isAutoMove)
		{
			return new Vector3(0f, 0f, 0f);
		}
		List<Vector3> freeSlots = new List<Vector3>();
		Array values = Enum.GetValues(typeof(MOVE_POS));
		foreach (MOVE_POS key in values)
		{
			Vector3 fixedPos = Vector3.zero;
			this._fixedPositions.TryGetValue(key, out fixedPos);
			if (!(fixedPos == Vector3.zero))
			{
				freeSlots.Add(fixedPos);
			}
		}
		foreach (GameObject showCharacter in this._showCharacter)
		{
			foreach (Vector3 slot in freeSlots)
			{
				float distanceX = slot.x - showCharacter.transform.localPosition.x;
				if (Mathf.Abs(distanceX) < 120f)
				{
					// The break right after Remove stops this foreach before it continues over a
					// changed list.
					freeSlots.Remove(slot);
					break;
				}
			}
		}
		if (freeSlots.Count == 0)
		{
			this._isAutoMove = true;
			return new Vector3(0f, 0f, 0f);
		}
		return freeSlots[0];
	}

	/// <summary>
	/// Expects "key=true" or "key=false". bool.TryParse sets the flag to false when the value
	/// cannot be parsed.
	/// </summary>
	private IEnumerator coAutoMove(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		string[] keyVal = data[0].Split(new char[]
		{
			'='
		});
		bool.TryParse(keyVal[1], out this._isAutoMove);
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// unit=N sets the cap and evicts until the count fits. In auto mode, the characters are then
	/// spaced evenly. With background width W, character width w and n characters, x_i = (d +
	/// w/2)·i − w/4 − W/2, where d = (W − n·w/2)/(n + 1). For W=1920, w=400 and n=3: d=330, giving
	/// −530, 0 and 530.
	/// </summary>
	private IEnumerator coRefreshPosition(List<string> data)
	{
		data.RemoveAt(0);
		if (data.Count == 0)
		{
			yield break;
		}
		foreach (string original in data)
		{
			List<string> dataList = new List<string>(original.Split(new char[]
			{
				'='
			}));
			int maxUnit;
			if (dataList.Count == 2 && dataList[0] == "unit" && int.TryParse(dataList[1], out maxUnit))
			{
				this.SHOW_MAX_UNIT = maxUnit;
			}
		}
		if (this._showCharacter.Count == 0)
		{
			this._isNext = true;
			yield break;
		}
		float characterWidth = this._showCharacter[0].GetComponent<RectTransform>().sizeDelta.x;
		while (this._showCharacter.Count > this.SHOW_MAX_UNIT)
		{
			yield return base.StartCoroutine(this.coDeleteOldTalkUnit());
		}
		if (!this._isAutoMove)
		{
			this._isNext = true;
			yield break;
		}
		List<GameObject> charList = new List<GameObject>();
		// charList is the same list as _showCharacter, so the sort reorders the shared list, and
		// that order then decides ties in coDeleteOldTalkUnit.
		charList = this._showCharacter;
		charList.Sort((GameObject a, GameObject b) => (int)a.transform.position.x - (int)b.transform.position.x);
		float distance = (this._uiBackGround.GetWidth() - characterWidth / 2f * this._showCharacter.Count) / (this._showCharacter.Count + 1);
		float waitTime = 0.35f;
		for (int i = 1; i <= this._showCharacter.Count; i++)
		{
			float pos = (distance + characterWidth / 2f) * i - characterWidth / 2f / 2f - this._uiBackGround.GetWidth() / 2f;
			GameObject chara = charList[i - 1];
			Vector3 toPos = new Vector3(pos, chara.transform.localPosition.y, chara.transform.localPosition.z);
			// Each character glides to its new x over 0.35 s, keeping its y and z.
			uTweenPosition.Begin(chara, chara.transform.localPosition, toPos, waitTime, 0f).easeType = uTools.EaseType.easeInQuart;
		}
		this._isNext = true;
		yield break;
	}

	/// <summary>
	/// Same even spacing as coRefreshPosition, without changing the cap. It is used after creating
	/// or deleting in auto mode.
	/// </summary>
	private IEnumerator coUpdateCharacterPos()
	{
		if (this._showCharacter.Count == 0)
		{
			yield break;
		}
		float characterWidth = this._showCharacter[0].GetComponent<RectTransform>().sizeDelta.x;
		List<GameObject> charList = new List<GameObject>();
		charList = this._showCharacter;
		charList.Sort((GameObject a, GameObject b) => (int)a.transform.localPosition.x - (int)b.transform.localPosition.x);
		float distance = (this._uiBackGround.GetWidth() - characterWidth / 2f * this._showCharacter.Count) / (this._showCharacter.Count + 1);
		float waitTime = 0.35f;
		for (int i = 1; i <= this._showCharacter.Count; i++)
		{
			float pos = (distance + characterWidth / 2f) * i - characterWidth / 2f / 2f - this._uiBackGround.GetWidth() / 2f;
			GameObject chara = charList[i - 1];
			Vector3 toPos = new Vector3(pos, chara.transform.localPosition.y, chara.transform.localPosition.z);
			uTweenPosition.Begin(chara, chara.transform.localPosition, toPos, waitTime, 0f).easeType = uTools.EaseType.easeInQuart;
		}
		yield break;
	}

	/// <summary>
	/// Refreshes every shown character's material, then highlights the GameObject whose name
	/// matches and dims the rest.
	/// </summary>
	private void SetColor(string name, float duration, float delay)
	{
		foreach (GameObject showCharacter in this._showCharacter)
		{
			this._uiColorContainer.UpdateColor(showCharacter);
			if (showCharacter.name == name)
			{
				showCharacter.GetComponent<MUADUICharInfo>().SetColor(true, duration, delay);
			}
			else
			{
				showCharacter.GetComponent<MUADUICharInfo>().SetColor(false, duration, delay);
			}
		}
	}

	/// <summary>
	/// Highlights the characters whose GameObject name is in the list and dims the others.
	/// </summary>
	private void SetColor(List<string> nameList, float duration, float delay)
	{
		foreach (GameObject showCharacter in this._showCharacter)
		{
			if (this.TryGetObject(nameList, showCharacter.name))
			{
				showCharacter.GetComponent<MUADUICharInfo>().SetColor(true, duration, delay);
			}
			else
			{
				showCharacter.GetComponent<MUADUICharInfo>().SetColor(false, duration, delay);
			}
		}
	}

	/// <summary>
	/// Exact, case-sensitive membership test.
	/// </summary>
	private bool TryGetObject(List<string> nameList, string targetName)
	{
		using (List<string>.Enumerator enumerator = nameList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string name = enumerator.Current;
				if (targetName == name)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// On disable, starts a fade on the game-wide BGM through the shared manager.
	/// </summary>
	private void OnDisable()
	{
		MUGameManager.instance.audioBGM.Fade(1f, 1f, null);
	}
}
