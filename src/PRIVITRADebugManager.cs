/*
 * Plays a scenario script as an interactive scene. Start lists the scenario text assets and waits
 * for the user to pick one. Init then loads every character, background, voice and sound the
 * script needs before playback starts. Playback runs through coWork, which takes lines from the
 * front of _databaseList, builds one entry as a token list and passes it to coReadData for the
 * matching handler; _isWork allows only one entry to run at a time. Update decides when the next
 * entry starts: when a handler has set _isNext, on every idle frame in fast mode, after a counted
 * wait in auto mode, or on a click that hits no 2D collider. The characters on screen are kept in
 * _showCharacter, which the show, move, delete and layout coroutines all read and reorder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UUResources;
using uTools;

public class PRIVITRADebugManager : MUScene
{
    /// <summary>
    /// Screen slots for characters. Init maps each slot to a local position in _fixedPositions.
    /// </summary>
    private enum MOVE_POS
    {
        LEFT = 1,
        CENTER = 2,
        RIGHT = 4
    }

    [SerializeField]
    private MUADUITalkWindow _uiTalkWindow;

    [SerializeField]
    private MUADUILog _uiLog;

    [SerializeField]
    private MUADUILog _uiErrorLog;

    [SerializeField]
    private float _talkSpeed;

    [SerializeField]
    private float _fadeSpeed;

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

    [SerializeField]
    private Text _readVoiceData;

    [SerializeField]
    private GameObject _dialogRoot;

    /// <summary>
    /// Voice clips loaded in Init. coVoiceWork matches requested names against them without regard
    /// to case.
    /// </summary>
    private List<AudioClip> _voiceList;

    /// <summary>
    /// Sound clips loaded in Init. coSEWork looks them up by exact name, and Init also hands them
    /// to the BGM player keyed by name.
    /// </summary>
    private List<AudioClip> _soundList;

    [SerializeField]
    private PRIVITRAOtherInfo _otherInfo;

    /// <summary>
    /// Raised by coReadEndData after the next scene load has been requested.
    /// </summary>
    public event Action onCompletion;

    /// <summary>
    /// Filled by SetReleaceObjects. UnLoad destroys every object in it.
    /// </summary>
    private List<GameObject> _releaceObjectList;

    private PRIVITRAColorContainer _uiColorContainer;

    private const float cpY = 0f;

    /// <summary>
    /// Goes up by 0.1 on each idle Update call in auto mode, so the auto wait is counted in frames,
    /// not seconds.
    /// </summary>
    private float _autoSpanCounter;

    /// <summary>
    /// True while coWork is handling an entry. Update starts no new coWork while it is set.
    /// </summary>
    private bool _isWork;

    /// <summary>
    /// Goes up once per script entry and is passed to handlers as lastTalk. coDeleteOldTalkUnit
    /// removes the character whose stored value is lowest.
    /// </summary>
    private int _talkNum;

    /// <summary>
    /// Character objects now on screen, in creation order until a layout pass sorts the list by x.
    /// </summary>
    private List<GameObject> _showCharacter;

    /// <summary>
    /// Script lines still to play. coWork removes lines from the front as it uses them, and
    /// ReplacePart swaps in the lines that follow a label.
    /// </summary>
    private List<string> _databaseList;

    /// <summary>
    /// Set by handlers to run the next entry without waiting for input. Update clears it when it
    /// starts coWork.
    /// </summary>
    private bool _isNext;

    /// <summary>
    /// Filled in Init. The CENTER slot is the zero vector, which FindEmptyPosition skips when it
    /// gathers free slots.
    /// </summary>
    private Dictionary<MOVE_POS, Vector3> _fixedPositions;

    /// <summary>
    /// Maps a label name to its list of lines. LoadLabel reads it.
    /// </summary>
    private Dictionary<string, List<string>> _rootList;

    /// <summary>
    /// Display name, folder and default costume for each character, filled in Init. The handlers
    /// look entries up by exact name.
    /// </summary>
    private List<PRIVITRAManager.PRIVITRACharaData> _charaDataList;

    /// <summary>
    /// Character prefabs loaded in Init. coCreateCharacter picks the one whose name equals the
    /// requested costume.
    /// </summary>
    private List<GameObject> _characterPrefabList;

    [SerializeField]
    private MUUIListViewController _listView;

    /// <summary>
    /// Update does nothing while this is false. Start clears it, and the load-complete callback in
    /// Init sets it again.
    /// </summary>
    private bool _isPartStarted = true;

    /// <summary>
    /// Largest number of characters shown at once. The variableunit command can change it while the
    /// script runs.
    /// </summary>
    private int SHOW_MAX_UNIT = 3;

    /// <summary>
    /// Stays empty until the user picks a scenario in the list view. coSetUp polls it, and
    /// SkipOption and ReplacePart use it again later.
    /// </summary>
    private string _loadScriptName = string.Empty;

    /// <summary>
    /// Copy of the lines from ReadFile, kept apart from _databaseList, which is used up during
    /// playback.
    /// </summary>
    private List<string> _backUplist;

    private List<string> _fileNameList;

    /// <summary>
    /// Set by the narration command. Later popup entries read it to decide whether their text fades
    /// in.
    /// </summary>
    private bool _isNarrationFade;

    /// <summary>
    /// The voice playback coroutine now running, kept so coVoiceWork can stop it before starting
    /// another.
    /// </summary>
    private IEnumerator _voiceCo;

    /// <summary>
    /// Set before voice playback starts and cleared when it ends or is skipped. coVoicePlay waits
    /// on it.
    /// </summary>
    private bool _isVoicePlay;

    /// <summary>
    /// When true, new characters go to the centre and all characters are spread out again after
    /// each create or delete. FindEmptyPosition turns it on once both side slots are taken.
    /// </summary>
    private bool _isAutoMove;

    /// <summary>
    /// Setter only. Each assignment appends a new line to the on-screen text, so it builds a
    /// running list instead of replacing the text.
    /// </summary>
    private string readVoiceData
    {
        set
        {
            _readVoiceData.text += "\n" + value;
        }
    }

    protected override GameObject GetDialogRoot()
    {
        return _dialogRoot;
    }

    /// <summary>
    /// Prepares the scene to play the chosen script. Audio volumes, slot positions, speed defaults
    /// and the character table are set first. Then the script is read and every asset it needs is
    /// requested as one group. The group's completion callback turns Update on and starts the first
    /// entry.
    /// </summary>
    private void Init(string text, string loadLabel)
    {
        _audioManager.se.volume = MUAudio<MUAudioSE>.BaseVolume;
        _audioManager.voice.volume = MUAudio<MUAudioVoice>.BaseVolume;
        _fixedPositions = new Dictionary<MOVE_POS, Vector3>();
        _fixedPositions.Add(MOVE_POS.LEFT, new Vector3(-584f, 0f));
        _fixedPositions.Add(MOVE_POS.CENTER, new Vector3());
        _fixedPositions.Add(MOVE_POS.RIGHT, new Vector3(584f, 0f));
        // FastOption switches to these skip speeds of 0 while fast mode is on and back to the
        // defaults otherwise.
        MUADUIOptionSpeed.defaultTalkSpeed = _talkSpeed;
        MUADUIOptionSpeed.defaultFadeSpeed = _fadeSpeed;
        MUADUIOptionSpeed.skipTalkSpeed = 0f;
        MUADUIOptionSpeed.skipFadeSpeed = 0f;
        MUADUIOptionSpeed.autoSpan = _autoSpan;
        _charaDataList = new List<PRIVITRAManager.PRIVITRACharaData>();
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("蜜目　凪緒", "nao", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("狛守　和音", "waon", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("建神　百", "momo", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("北咲　彪凛", "ayari", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("幻芭　ゆら", "yura", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("布袋　はつ飛", "hatsuhi", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("黒憧　ましろ", "mashiro", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("紗曲　なな瀬", "nanase", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("祐天洗　宙", "sora", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("夢路　メアリ", "mary", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("夢路　ケイト", "kate", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("映月　水", "mizu", "00100"));
        _charaDataList.Add(new PRIVITRAManager.PRIVITRACharaData("立歌　響", "hibiki", "00100"));
        _showCharacter = new List<GameObject>();
        _uiTalkWindow.InitNameList(_charaDataList);
        _rootList = new Dictionary<string, List<string>>();
        // These events call TouchCollection to ask whether a click counts as a request to advance.
        MUADUITalk.IsTouch += TouchCollection;
        MUADUICharInfo.IsTouch += TouchCollection;
        PRIVITRABackGround.IsTouch += TouchCollection;
        // Closing either log turns off the log option on the options panel.
        _uiLog.LogOptionReleace = delegate
        {
            _uiTalkOptions.SetLogEnable(false);
        };
        _uiErrorLog.LogOptionReleace = delegate
        {
            _uiTalkOptions.SetLogEnable(false);
        };

        // text is used as a file name under the scenario resources folder, not as script text.
        _databaseList = ReadFile(text);
        _uiColorContainer = GetComponent<PRIVITRAColorContainer>();
    SetReleaceObjects();
        // needData lists the costumes, backgrounds, voices and sounds that the script lines name.
        ADBundleData needData = PRIVITRAReadNeedBandleData.ReadResourcesBundleData(_databaseList);
    List<IRequest> requests = new List<IRequest>();
        _characterPrefabList = new List<GameObject>();
        // Each character's default costume is requested even if the script never names it. The
        // "in" command falls back to this costume when none is given.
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
        foreach (string defaultCostume in defaultCostumes)
        {
            // Names already in the list are skipped, so each costume is requested once.
            if (!needData.costumeList.Contains(defaultCostume))
            {
                needData.costumeList.Add(defaultCostume);
            }
        }

        foreach (string costume in needData.costumeList)
        {
            // Each request's callback records a success or logs an error. A failed asset is simply
            // missing from the lists that later lookups search.
            requests.Add(new Request<GameObject>(Path.Combine("actor2d", costume), delegate(Result<GameObject> result)
            {
                if (result.code == ResultCode.Success)
                {
                    _characterPrefabList.Add(result.asset);
                }

                if (result.code == ResultCode.Error)
                {
                    _uiErrorLog.AddErrowLog("キャラ", result.path);
                }
            }));
        }

        foreach (string bg in needData.backgroundList)
        {
            requests.Add(new Request<Texture2D>(Path.Combine("bg2d", bg), delegate(Result<Texture2D> result)
            {
                if (result.code == ResultCode.Success)
                {
                    Vector2 size = new Vector2(result.asset.width, result.asset.height);
                    // The sprite covers the whole texture with a centred pivot and takes the
                    // texture's name, so sprites can be told apart by name.
                    Sprite sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one / 2f);
                    sprite.name = result.asset.name;
                    _uiBackGround.bgList.Add(sprite);
                }

                if (result.code == ResultCode.Error)
                {
                    _uiErrorLog.AddErrowLog("背景", result.path);
                }
            }));
        }

        _voiceList = new List<AudioClip>();
        foreach (string voice in needData.voiceList)
        {
            requests.Add(new Request<AudioClip>(Path.Combine("voice", voice), delegate(Result<AudioClip> result)
            {
                if (result.code == ResultCode.Success)
                {
                    Debug.Log(result.asset.name);
                    _voiceList.Add(result.asset);
                }

                if (result.code == ResultCode.Error)
                {
                    _uiErrorLog.AddErrowLog("ボイス", result.path);
                    // Failed voice paths are also added to the on-screen voice list.
                    readVoiceData = result.path;
                }

                // A timeout is only logged to the console. The voice is not added and is not
                // recorded in the error log.
                if (result.code == ResultCode.TimeOut)
                {
                    Debug.Log("Time Out");
                }
            }));
        }

        _soundList = new List<AudioClip>();
        foreach (string sound in needData.soundList)
        {
            requests.Add(new Request<AudioClip>(Path.Combine("sound", sound), delegate(Result<AudioClip> result)
            {
                if (result.code == ResultCode.Success)
                {
                    _soundList.Add(result.asset);
                }

                if (result.code == ResultCode.Error)
                {
                    _uiErrorLog.AddErrowLog("Sound", result.path);
                }
            }));
        }

        // Shows every requested voice name on screen during loading. The list is hidden once
        // loading completes.
        foreach (string voiceName in needData.voiceList)
        {
            readVoiceData = voiceName;
        }

        // Runs when the whole group has finished. The sound clips are keyed by name for the BGM
        // player, so two sounds with the same name would make Dictionary.Add throw. The file list
        // is then hidden, Update is turned on and the first entry starts.
        RequestGroup.LoadGroup(requests.ToArray(), (Result<UnityEngine.Object> ok) => {
        _readVoiceData.gameObject.SetActive(false);
            foreach (Sprite bg in _uiBackGround.bgList)
            {
                Debug.Log(bg.name);
            }

        Dictionary<string, AudioClip> dictionary = new Dictionary<string, AudioClip>();
            foreach (AudioClip se in _soundList)
            {
                dictionary.Add(se.name, se);
            }

            _audioManager.bgm.SetAudioClipDict(dictionary);
            _listView.gameObject.SetActive(false);
            _isPartStarted = true;
            StartCoroutine(coWork());
        }, null, null, 5);
        // Reset so that entry numbers for this script start from 1.
        _talkNum = 0;
    }

    /// <summary>
    /// Returns the stored lines for a label, or null if the label is unknown.
    /// </summary>
    private List<string> LoadLabel(string labelName)
    {
        List<string> value = new List<string>();
        if (_rootList.TryGetValue(labelName, out value))
        {
            return value;
        }

        return null;
    }

    /// <summary>
    /// Builds one list item per scenario file name for the selection view.
    /// </summary>
    private void CreateView()
    {
        List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
        foreach (string fileName in _fileNameList)
        {
            MUUIListItemView.Info info = new MUUIListItemView.Info();
            info.text = fileName;
            infos.Add(info);
        }

        _listView.SetItemInfos(infos);
    }

    /// <summary>
    /// Stores the selected file name, which is the change coSetUp is polling for. If nothing is
    /// selected, it does nothing.
    /// </summary>
    public void OnPushADVScript()
    {
        MUUIListItemView.Info selectedInfo = _listView.selectedInfo;
        if (selectedInfo != null)
        {
            _loadScriptName = selectedInfo.text;
        }
    }

    /// <summary>
    /// Fills the file list, waits one frame at a time until OnPushADVScript sets a name, and only
    /// then runs Init with that name.
    /// </summary>
    private IEnumerator coSetUp()
    {
        ReadFileName();
        while (_loadScriptName == string.Empty)
        {
            yield return null;
        }

        Init(_loadScriptName, "main");
    }

    /// <summary>
    /// Loads scenario/&lt;fileName&gt; as a TextAsset and returns its lines. A copy of the lines is
    /// also kept in _backUplist.
    /// </summary>
    private List<string> ReadFile(string fileName)
    {
        List<string> lines = new List<string>();
        Debug.Log("AAAAAAAAAAAA");
        Debug.Log("scenario/" + fileName);
        TextAsset textAsset = Resources.Load<TextAsset>("scenario/" + fileName);
        // Split on "\r\n" and "\n", so no line keeps a trailing '\r'.
        lines = new List<string>(textAsset.text.Split(new string[2]
        {
            "\r\n", "\n"
        }, StringSplitOptions.None));
        _backUplist = new List<string>(lines.ToArray());
        return lines;
    }

    /// <summary>
    /// Each asset under the scenario resources folder adds its name, whatever its type.
    /// </summary>
    private void ReadFileName()
    {
        UnityEngine.Object[] scripts = Resources.LoadAll("scenario");
        _fileNameList = new List<string>();
        foreach (UnityEngine.Object script in scripts)
        {
            _fileNameList.Add(script.name);
            Debug.Log(script.name);
        }

        CreateView();
    }

    /// <summary>
    /// Keeps Update idle until the chosen script has loaded.
    /// </summary>
    private void Start()
    {
        _isPartStarted = false;
        StartCoroutine(coSetUp());
    }

    /// <summary>
    /// A second way to start: after 0.2 s it loads a fixed script through PRIVITRAResources and, on
    /// success, passes the loaded text to Init. coWork starts at once without waiting for that
    /// load.
    /// </summary>
    private IEnumerator coDelayStart()
    {
        _databaseList = new List<string>();
        yield return new WaitForSeconds(0.2f);
        _loadScriptName = "mock";
        PRIVITRAResources.LoadText(_loadScriptName + "0", delegate(Result<TextAsset> result)
        {
            if (result.code == ResultCode.Success)
            {
                Init(result.asset.text, "main");
            }
        });
        StartCoroutine(coWork());
    }

    /// <summary>
    /// Collects the UI roots that UnLoad destroys at the end of the story.
    /// </summary>
    private void SetReleaceObjects()
    {
        _releaceObjectList = new List<GameObject>();
        _releaceObjectList.Add(_uiTalkWindow.gameObject);
        _releaceObjectList.Add(_uiLog.gameObject);
        _releaceObjectList.Add(_uiErrorLog.gameObject);
        _releaceObjectList.Add(_uiBackGround.gameObject);
        _releaceObjectList.Add(_characters.gameObject);
        _releaceObjectList.Add(_uiTalkOptions.gameObject);
        _releaceObjectList.Add(_audioManager.gameObject);
        _releaceObjectList.Add(_modalwindow.gameObject);
    }

    /// <summary>
    /// Finds the first shown character with this GameObject name and sets its sibling index to the
    /// number of shown characters. When the characters are their parent's only children, that is
    /// the end of the order, which uGUI draws in front.
    /// </summary>
    private void UpdateDrawOrder(string name)
    {
        foreach (GameObject showCharacter in _showCharacter)
        {
            if (showCharacter.name == name)
            {
                showCharacter.transform.SetSiblingIndex(_showCharacter.Count);
                break;
            }
        }
    }

    /// <summary>
    /// Gives the listed characters sibling indices that count down from _showCharacter.Count in
    /// list order. A name that is not on screen is skipped and does not use up an index.
    /// </summary>
    private void UpdateDrawOrder(List<string> names)
    {
        int siblingIndex = _showCharacter.Count;
        foreach (string name in names)
        {
            foreach (GameObject showCharacter in _showCharacter)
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
    /// Returns true only in the frame the left button goes down, and only when no 2D collider
    /// overlaps the mouse position. A click on a collider logs that object's name and returns
    /// false.
    /// </summary>
    private bool TouchCollection()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePosition = Input.mousePosition;
            Collider2D collider2D = Physics2D.OverlapPoint(mousePosition);
            if (!collider2D)
            {
                return true;
            }

            Debug.Log(collider2D.gameObject.name);
        }

        return false;
    }

    /// <summary>
    /// Decides each frame whether to start the next entry. Nothing happens during loading, while
    /// the log is open, after the script runs out, or while an entry is running. The branches are
    /// checked in order, so a waiting _isNext beats fast mode, fast mode beats auto mode, and auto
    /// mode beats a click.
    /// </summary>
    private void Update()
    {
        if (!_isPartStarted || _uiTalkOptions.IsLog())
        {
            return;
        }

        if (_databaseList.Count == 0)
        {
            return;
        }

        if (_isNext && !_isWork)
        {
            _isNext = false;
            StartCoroutine(coWork());
        }
        else if (_uiTalkOptions.IsFast() && !_isWork)
        {
            // In fast mode a new entry starts on every idle frame, with no input needed.
            StartCoroutine(coWork());
        }
        else if (_uiTalkOptions.IsAuto() && !_isWork)
        {
            // Example: with _autoSpan at 3, the counter needs about 30 idle frames (3 / 0.1)
            // before the next entry starts.
            if (_autoSpanCounter >= _autoSpan)
            {
                StartCoroutine(coWork());
                _autoSpanCounter = 0f;
            }
            else
            {
                _autoSpanCounter += 0.1f;
            }
        }
        else if (!_isWork && TouchCollection())
        {
            StartCoroutine(coWork());
        }
    }

    /// <summary>
    /// True when the character is not a line marker or a half- or full-width space, which means a
    /// line starting with it continues the current block of text.
    /// </summary>
    private bool IsText(char c)
    {
        string markers = "/@=＠＝ 　";
        if (markers.IndexOf(c.ToString()) == -1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Replaces every occurrence of each character in targetChar with a half-width space.
    /// </summary>
    private string ReplaceSpace(string text, string targetChar)
    {
        for (int i = 0; i < targetChar.Length; i++)
        {
            char c = targetChar[i];
            text = text.Replace(c.ToString(), " ");
        }

        return text;
    }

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
    /// Reads script lines until one entry is built, runs it, then stops. The break after the
    /// handler means each call handles at most one entry. Blank lines, lines starting with "//" and
    /// label lines are dropped along the way, and if the list runs out first, no handler runs.
    /// </summary>
    private IEnumerator coWork()
    {
        _isWork = true;
        List<string> dataList = new List<string>();
        while (_databaseList.Count != 0)
        {
            // Only half-width spaces are removed here, so a line made only of full-width spaces
            // does not count as blank.
            if (_databaseList[0].Replace(" ", string.Empty).Length == 0)
            {
                _databaseList.RemoveAt(0);
                continue;
            }

            if (_databaseList[0][0] == '/' && _databaseList[0][1] == '/')
            {
                _databaseList.RemoveAt(0);
                continue;
            }

            // The first character picks the kind of entry: @ starts a speaker line, = a command
            // and * a label. Anything else is narration shown as a popup.
            string marker = _databaseList[0][0].ToString();
            if (marker == "@" || marker == "＠")
            {
                string header = _databaseList[0];
                // Every occurrence of the marker in the line becomes "char:", and the split on ':'
                // then gives ["char", rest]. For example, "@nao" becomes ["char", "nao"].
                header = header.Replace(header[0].ToString(), "char:");
                List<string> collection = new List<string>(header.Split(':'));
                dataList = new List<string>(collection);
                _databaseList.RemoveAt(0);
                // The following lines are added as dialogue as long as each starts with a text
                // character. An empty line, a marker line or the end of the list ends the block.
                if (_databaseList.Count != 0 && _databaseList[0].Length != 0 && IsText(_databaseList[0][0]))
                {
                    while (true)
                    {
                        if (_databaseList.Count == 0)
                        {
                            break;
                        }

                        dataList.Add(_databaseList[0]);
                        _databaseList.RemoveAt(0);
                        if (_databaseList.Count == 0 || _databaseList[0].Length == 0)
                        {
                            break;
                        }

                        if (!IsText(_databaseList[0][0]))
                        {
                            break;
                        }
                    }
                }
            }
            else if (marker == "=" || marker == "＝")
            {
                // Example: "＝move, name = nao , pos=left" becomes ["move", "name=nao",
                // "pos=left"]. The full-width = is turned into a plain one, the marker is dropped,
                // and the fields are split on commas and trimmed of half- and full-width spaces.
                string command = _databaseList[0];
                command = command.Replace("＝", "=");
                command = command.Remove(0, 1);
                List<string> tmpList = new List<string>(command.Split(','));
                foreach (string field in tmpList)
                {
                    if (field == string.Empty)
                    {
                        continue;
                    }

                    string tmpStr = field;
                    // Trims trailing spaces. The inner check stops the loop when an all-space
                    // field becomes empty.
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

                        dataList.Add(tmpStr);
                    }
                }

                List<string> cList = new List<string>(dataList.ToArray());
                dataList.Clear();
                // The command name loses every space, not just those at its ends. The other fields
                // are rebuilt as "key=value" with both sides trimmed.
                dataList.Add(ReplaceAny(cList[0], " 　", string.Empty));
                cList.RemoveAt(0);
                foreach (string param in cList)
                {
                    List<string> container = new List<string>();
                    List<string> keyVal = new List<string>(param.Split('='));
                    foreach (string part in keyVal)
                    {
                        if (part == string.Empty)
                        {
                            continue;
                        }

                        string tmp = part;
                        while (tmp[tmp.Length - 1].ToString() == " " || tmp[tmp.Length - 1].ToString() == "　")
                        {
                            tmp = tmp.Remove(tmp.Length - 1, 1);
                            if (tmp.Length == 0)
                            {
                                break;
                            }
                        }

                        if (tmp.Length == 0)
                        {
                            continue;
                        }

                        while (tmp[0].ToString() == " " || tmp[0].ToString() == "　")
                        {
                            tmp = tmp.Remove(0, 1);
                        }

                        container.Add(tmp);
                    }

                    // Each parameter field needs both a key and a value here. Only the first two
                    // parts are kept, so "a=b=c" becomes "a=b".
                    dataList.Add(container[0] + "=" + container[1]);
                }

                _databaseList.RemoveAt(0);
            }
            else if (marker == "*" || marker == "＊")
            {
                // Labels only mark jump targets for ReplacePart and are skipped during playback.
                _databaseList.RemoveAt(0);
                continue;
            }
            else
            {
                // Narration takes this line plus at most one following text line.
                dataList.Add("popup");
                dataList.Add(_databaseList[0]);
                _databaseList.RemoveAt(0);
                if (_databaseList.Count != 0 && _databaseList[0].Length != 0 && IsText(_databaseList[0][0]))
                {
                    dataList.Add(_databaseList[0]);
                    _databaseList.RemoveAt(0);
                }
            }

            // The entry number goes up before the handler runs, so the first entry gets 1.
            yield return StartCoroutine(coStart(dataList, ++_talkNum));
            dataList.Clear();
            break;
        }
        // Also reached without running any entry once the script is used up.
        _isWork = false;
    }

    /// <summary>
    /// Public entry point: marks the part as started, hides the fade image and runs the next entry.
    /// </summary>
    public void AdventurePartStart()
    {
        _isPartStarted = true;
        _fadeImg.SetActive(false);
        StartCoroutine(coWork());
    }

    /// <summary>
    /// Shows the log when the log option is on and resets its read position.
    /// </summary>
    public void LogOption()
    {
        bool isLog = _uiTalkOptions.IsLog();
        _uiLog.SetActive(isLog);
        if (isLog)
        {
            _uiLog.ResetReadPlace();
        }
    }

    /// <summary>
    /// Shows the error log if it is hidden, and hides it if it is shown.
    /// </summary>
    public void ErrorLogOption()
    {
        bool isShow = !_uiErrorLog.IsActiveSelf();
        _uiErrorLog.SetActive(isShow);
        if (isShow)
        {
            _uiErrorLog.ResetReadPlace();
        }
    }

    /// <summary>
    /// Switches the local talk and fade speeds between the skip values, which Init sets to 0, and
    /// the defaults taken from the inspector.
    /// </summary>
    public void FastOption()
    {
        if (_uiTalkOptions.IsFast())
        {
            _talkSpeed = MUADUIOptionSpeed.skipTalkSpeed;
            _fadeSpeed = MUADUIOptionSpeed.skipFadeSpeed;
        }
        else
        {
            _talkSpeed = MUADUIOptionSpeed.defaultTalkSpeed;
            _fadeSpeed = MUADUIOptionSpeed.defaultFadeSpeed;
        }
    }

    /// <summary>
    /// Asks for confirmation before skipping. Only the first button ends the story; the second does
    /// nothing.
    /// </summary>
    public void SkipOption()
    {
        MUDialogs.Show("Skip\n\n" + _loadScriptName + "\nこのストーリーをスキップしますか？", delegate
        {
            StartCoroutine(coReadEndData());
        }, "はい", delegate
        {
        }, "いいえ");
    }

    private IEnumerator coStart(List<string> dataList, int talkNum)
    {
        yield return StartCoroutine(coReadData(dataList, talkNum));
    }

    /// <summary>
    /// Sends the entry to a handler based on its first token, and each handler removes that token
    /// before reading its parameters. Most cases wait one more frame after the handler, but
    /// production, variableunit and automove return straight away. An unknown command runs nothing
    /// and leaves _isNext false, so playback waits for the next advance.
    /// </summary>
    private IEnumerator coReadData(List<string> data, int lastTalk)
    {
        string type = data[0];
        switch (type)
        {
            case "char":
                yield return StartCoroutine(coReadCharData(data, lastTalk));
                break;
            case "delete":
                yield return StartCoroutine(coReadDeleteData(data));
                break;
            case "shake":
                yield return StartCoroutine(coReadShakeData(data));
                break;
            case "move":
                yield return StartCoroutine(coReadMoveData(data));
                break;
            case "in":
                yield return StartCoroutine(coReadInData(data, lastTalk));
                break;
            case "talkpos":
                yield return StartCoroutine(coReadTalkpos(data));
                break;
            case "popup":
                yield return StartCoroutine(coReadPopUpData(data));
                break;
            case "end":
                yield return StartCoroutine(coReadEndData());
                break;
            case "draworder":
                yield return StartCoroutine(coReadDraworderData(data));
                break;
            case "fade":
                yield return StartCoroutine(coReadFadeData(data));
                break;
            case "background":
                yield return StartCoroutine(coReadBackGroundData(data));
                break;
            case "bgm":
                yield return StartCoroutine(coReadBGMData(data));
                break;
            case "se":
                yield return StartCoroutine(coReadSEData(data));
                break;
            case "wait":
                yield return StartCoroutine(coReadWaitData(data));
                break;
            case "jump":
                yield return StartCoroutine(coReadJumpData(data));
                break;
            case "emotion":
                yield return StartCoroutine(coReadEmotionData(data));
                break;
            case "modalwindow":
                yield return StartCoroutine(coReadModalWindowData(data));
                break;
            case "jumplabel":
                yield return StartCoroutine(coReadJumpLabel(data));
                break;
            case "production":
                yield return StartCoroutine(coReadProduction(data));
                yield break;
            case "variableunit":
                yield return StartCoroutine(coRefreshPosition(data));
                yield break;
            case "automove":
                yield return StartCoroutine(coAutoMove(data));
                yield break;
            case "balloon":
                yield return StartCoroutine(coReadBalloon(data));
                break;
            case "narration":
                yield return StartCoroutine(coNarrationOption(data));
                break;
            case "hide":
                yield return StartCoroutine(coReadHide(data));
                break;
            case "push":
                yield return StartCoroutine(coReadPush(data));
                break;
            case "other":
                yield return StartCoroutine(coReadOtherInfo(data));
                break;
            case "talkwindow":
                yield return StartCoroutine(coReadTalkWindow(data));
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Clears the talk window, then shows or hides it over the given time. The parameters are
    /// parsed by TalkWindow.CreateTalkWindowData.
    /// </summary>
    private IEnumerator coReadTalkWindow(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.TalkWindow twd = BriviTia.TalkWindow.CreateTalkWindowData(data);
        if (!_uiTalkWindow.IsActiveSelf())
        {
            _uiTalkWindow.SetActive(true);
        }

        _uiTalkWindow.Clear();
        if (twd.isActive)
        {
            yield return StartCoroutine(_uiTalkWindow.coShowTalkWindow(twd.time));
        }
        else
        {
            yield return StartCoroutine(_uiTalkWindow.coHideTalkWindow(twd.time));
        }

        _isNext = twd.isNext;
    }

    /// <summary>
    /// Shows a place caption when one is given, and waits for it only when isWait is set.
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
                yield return StartCoroutine(_otherInfo.coShowPlaceUI(od.place, _uiTalkOptions));
            }
            else
            {
                StartCoroutine(_otherInfo.coShowPlaceUI(od.place, _uiTalkOptions));
            }
        }

        _isNext = od.isNext;
    }

    /// <summary>
    /// Expects "key=a&amp;b". The listed characters are marked as talking and the others as not;
    /// then it waits one fade and moves on. Only the = sign is converted from full width.
    /// </summary>
    private IEnumerator coReadPush(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        string field = ReplaceAny(data[0], "=＝", "=");
        string names = field.Split('=')[1];
        List<string> nameList = new List<string>(names.Split('&'));
        foreach (string name in nameList)
        {
            Debug.Log(name);
        }

        SetColor(nameList, _fadeSpeed, 0f);
        yield return new WaitForSeconds(_fadeSpeed);
        _isNext = true;
    }

    /// <summary>
    /// When isHide is true, each named scene object is deactivated; when false, each is activated.
    /// Names that GameObject.Find cannot find are skipped.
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

        _isNext = true;
    }

    /// <summary>
    /// Passes the current fast-mode state to the balloon coroutine and waits for it to finish.
    /// </summary>
    private IEnumerator coReadBalloon(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.BalloonData bd = BriviTia.BalloonData.CreateBalloonData(data);
        yield return StartCoroutine(_uiBackGround.coCreateBalloon(bd, _uiTalkOptions.IsFast()));
        _isNext = bd.isNext;
    }

    /// <summary>
    /// With no parameters, a default ProductionData is used. The production object is shown only
    /// while its fade animation runs. Afterwards the options panel comes back and playback moves on
    /// after one more second.
    /// </summary>
    private IEnumerator coReadProduction(List<string> data)
    {
        data.RemoveAt(0);
        BriviTia.ProductionData pd = default(BriviTia.ProductionData);
        pd = new BriviTia.ProductionData();
        if (data.Count != 0)
        {
            pd = BriviTia.ProductionData.CreateProductionData(data);
        }

        _productionItem.SetActive(true);
        yield return StartCoroutine(_productionItem.coFadeAnimation(_fadeImg, pd));
        _productionItem.SetActive(false);
        _uiTalkOptions.ShowOptions();
        yield return new WaitForSeconds(1f);
        _isNext = true;
    }

    /// <summary>
    /// Looks for a "label=name" parameter and restarts playback at that label. Without one,
    /// ReplacePart is called with an empty name.
    /// </summary>
    private IEnumerator coReadJumpLabel(List<string> data)
    {
        foreach (string datum in data)
        {
            Debug.Log(datum);
        }

        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        string labelName = string.Empty;
        foreach (string datum in data)
        {
            List<string> keyVal = new List<string>(datum.Split('='));
            if (keyVal.Count == 2 && keyVal[0] == "label")
            {
                labelName = keyVal[1];
            }
        }

        ReplacePart(labelName);
        _isNext = true;
    }

    /// <summary>
    /// Waits for the player's choice, then continues from the label named by the result.
    /// </summary>
    private IEnumerator coReadModalWindowData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.ModalWindowData mwd = BriviTia.ModalWindowData.CreateModalWindowData(data);
        yield return StartCoroutine(_modalwindow.coWorkModalWindow(mwd.selectList, mwd.rootList));
        ReplacePart(_modalwindow.selectResult);
        _isNext = true;
    }

    /// <summary>
    /// Reloads the current script and replaces _databaseList with every line after the first label
    /// line, which is "*" or "＊" followed by rootName. Those lines include later labels, which
    /// coWork skips. If no label matches, _databaseList stays as it was.
    /// </summary>
    private void ReplacePart(string rootName)
    {
        string scriptText = string.Empty;
        // The text only arrives through the callback. The split below uses it straight away, so
        // this relies on the callback having already run before LoadText returns; if it has not,
        // scriptText stays empty and no lines are found.
        PRIVITRAResources.LoadText(_loadScriptName, delegate(Result<TextAsset> result)
        {
            if (result.code == ResultCode.Success)
            {
                scriptText = result.asset.text;
            }
        });
        bool isFound = false;
        List<string> lines = new List<string>(scriptText.Split(new string[2]
        {
            "\r\n", "\n"
        }, StringSplitOptions.None));
        foreach (string line in lines)
        {
            if (isFound)
            {
                _databaseList.Add(line);
                continue;
            }

            if (line.Length == 0)
            {
                continue;
            }

            if (!(line[0].ToString() == "*"))
            {
                if (!(line[0].ToString() == "＊"))
                {
                    continue;
                }
            }

            // Only the marker is removed, so a label line with trailing spaces does not match the
            // plain name.
            string label = line.Remove(0, 1);
            if (rootName == label)
            {
                _databaseList = new List<string>();
                isFound = true;
            }
        }
    }

    /// <summary>
    /// Keeps only the named characters that are on screen and plays the emotion on each. Example: a
    /// delay of 0.5 with _fadeSpeed at 0.3 becomes 1.1 seconds. With isWait, all but the last start
    /// together and the last one is waited on. _isNext is updated only when at least one target
    /// exists.
    /// </summary>
    private IEnumerator coReadEmotionData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.EmotionData em = BriviTia.EmotionData.CreateEmotionData(data);
    List<string> targetList = new List<string>(em.nameList.ToArray());
        // Walks backwards so that RemoveAt does not shift the entries still to be checked.
        for (int j = targetList.Count - 1; j >= 0; j--)
        {
            GameObject targetObj = SearchObject(targetList[j]);
            if (targetObj == null)
            {
                targetList.RemoveAt(j);
            }
        }

        if (targetList.Count != 0)
        {
            em.delay += _fadeSpeed * 2f;
            if (em.isWait)
            {
                for (int i = 0; i < targetList.Count - 1; i++)
                {
                    StartCoroutine(SearchObject(targetList[i]).GetComponent<MUADUICharInfo>().coPlayEmotion(em.type, em.delay, _uiTalkOptions));
                }

                yield return StartCoroutine(SearchObject(targetList[targetList.Count - 1]).GetComponent<MUADUICharInfo>().coPlayEmotion(em.type, em.delay, _uiTalkOptions));
            }
            else
            {
                foreach (string name in targetList)
                {
                    StartCoroutine(SearchObject(name).GetComponent<MUADUICharInfo>().coPlayEmotion(em.type, em.delay, _uiTalkOptions));
                }
            }

            _isNext = em.isNext;
        }
    }

    /// <summary>
    /// Uses the same filtering and waiting as the emotion handler. Nothing happens when no target
    /// is on screen or the jump count is 0.
    /// </summary>
    private IEnumerator coReadJumpData(List<string> data)
    {
        foreach (string datum in data)
        {
            Debug.Log(datum);
        }

        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.JumpData jd = BriviTia.JumpData.CreateJumpData(data);
    List<string> jumpList = new List<string>(jd.nameList.ToArray());
    for (int j = jumpList.Count - 1; j >= 0; j--)
        {
            GameObject targetObj = SearchObject(jumpList[j]);
            if (targetObj == null)
            {
                jumpList.RemoveAt(j);
            }
        }

        if (jumpList.Count != 0 && jd.count != 0)
        {
            if (jd.isWait)
            {
                for (int i = 0; i < jumpList.Count - 1; i++)
                {
                    StartCoroutine(coJumpObject(jumpList[i], jd.power, jd.count, jd.delay));
                }

                yield return StartCoroutine(coJumpObject(jumpList[jumpList.Count - 1], jd.power, jd.count, jd.delay));
            }
            else
            {
                foreach (string name in jumpList)
                {
                    StartCoroutine(coJumpObject(name, jd.power, jd.count, jd.delay));
                }
            }

            _isNext = jd.isNext;
        }
    }

    /// <summary>
    /// Makes a character hop count times, each hop following half a sine wave of height up. Since
    /// deg is elapsed time × 720, one hop lasts 0.25 s; at 60 fps a frame adds about 12 degrees.
    /// The do-while loop gives at least one hop. Fast mode ends it before it starts, or cuts each
    /// remaining hop short and restores y. If the character is removed, it ends without restoring
    /// y.
    /// </summary>
    private IEnumerator coJumpObject(string name, float up, int counter, float delay)
    {
        if (_uiTalkOptions.IsFast())
        {
            yield break;
        }

        if (delay != 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Each hop first waits two fade durations, the same extra delay the emotion handler adds.
        yield return new WaitForSeconds(_fadeSpeed * 2f);
        int count = 0;
        GameObject targetObj = SearchObject(name);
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
                if (_uiTalkOptions.IsFast())
                {
                    break;
                }

                float sinF = Mathf.Sin(Mathf.Deg2Rad * deg) * up;
                GameObject target = SearchObject(name);
                if (target == null)
                {
                    yield break;
                }

                target.transform.localPosition = new Vector3(target.transform.localPosition.x, originPosY + sinF, target.transform.localPosition.z);
                add += Time.deltaTime;
                deg = (int)(add * 4f * 180f);
                yield return null;
            }

            add = 0f;
            deg = 0;
            count++;
        }
        while (counter > count);
        targetObj.transform.localPosition = new Vector3(targetObj.transform.localPosition.x, originPosY, targetObj.transform.localPosition.z);
    }

    /// <summary>
    /// Waits for a number of seconds, 1 by default, set by a "time=seconds" parameter. _isNext is
    /// set before the wait, but coWork keeps _isWork set until this returns, so the next entry
    /// still starts after the wait.
    /// </summary>
    private IEnumerator coReadWaitData(List<string> data)
    {
        data.RemoveAt(0);
        float waitTime = 1f;
        foreach (string src in data)
        {
            string source = data[0].Replace(" ", string.Empty);
            List<string> keyVal = new List<string>(source.Split('='));
            if (keyVal[0] == "time" && float.TryParse(keyVal[1], out float result))
            {
                waitTime = result;
            }

            Debug.Log(src);
        }

        _isNext = true;
        yield return new WaitForSeconds(waitTime);
    }

    /// <summary>
    /// Runs coSEWork in line when isWait is set; otherwise it runs alongside playback.
    /// </summary>
    private IEnumerator coReadSEData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.SEData se = BriviTia.SEData.CreateSEData(data);
        if (se.isWait)
        {
            yield return StartCoroutine(coSEWork(se.seName, se.delay, se.repeat));
        }
        else
        {
            StartCoroutine(coSEWork(se.seName, se.delay, se.repeat));
        }

        _isNext = se.isNext;
    }

    /// <summary>
    /// After the delay, finds the sound by name (the last match if names repeat) and plays it
    /// playNum + 1 times in a row: a playNum of 0 plays it once, 2 plays it three times. The loop
    /// runs until the last play ends, and stops early if another call puts a different clip on the
    /// SE source. In fast mode, or with an unknown name, nothing plays.
    /// </summary>
    private IEnumerator coSEWork(string name, float delay, int playNum)
    {
        yield return new WaitForSeconds(delay);
        if (_uiTalkOptions.IsFast())
        {
            yield break;
        }

        AudioClip seClip = null;
        foreach (AudioClip se in _soundList)
        {
            if (se.name == name)
            {
                seClip = se;
            }
        }

        if (!(seClip == null))
        {
            while (seClip == null)
            {
                yield return null;
            }

            _audioManager.se.Stop();
            _audioManager.se.clip = seClip;
            while (playNum >= 0 || _audioManager.se.isPlaying)
            {
                if (name != _audioManager.se.clip.name)
                {
                    yield break;
                }

                if (playNum >= 0 && !_audioManager.se.isPlaying)
                {
                    _audioManager.se.Play();
                    playNum--;
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// Applies play, stop, pause or unpause to the BGM player; any other type changes nothing. The
    /// loop flag is applied only when it parses as a bool.
    /// </summary>
    private IEnumerator coReadBGMData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.BGMData bgmd = BriviTia.BGMData.CreateBGMData(data);
        switch (bgmd.type)
        {
            case "play":
                _audioManager.bgm.Play(bgmd.bgmName);
                break;
            case "stop":
                _audioManager.bgm.Stop();
                break;
            case "pause":
                _audioManager.bgm.CurrentAudioSource.Pause();
                break;
            case "unpause":
                _audioManager.bgm.CurrentAudioSource.UnPause();
                break;
        }

        if (bool.TryParse(bgmd.loop, out bool isLoop))
        {
            _audioManager.bgm.CurrentAudioSource.loop = isLoop;
            Debug.Log(bgmd.loop);
        }

        _isNext = true;
    }

    /// <summary>
    /// When asked to, the characters on screen fade out alongside the background, over a third of
    /// the fade for a cross fade and half of it otherwise: with a 1.5 s fade they are removed in
    /// 0.5 s or 0.75 s. The talk window text is cleared first, and the place caption is shown only
    /// when isWait is set.
    /// </summary>
    private IEnumerator coReadBackGroundData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.BackGroundData bgd = BriviTia.BackGroundData.CreateBackGroundData(data, _uiColorContainer);
        List<string> deleteCharList = new List<string>();
        if (bgd.isDeleteChara && _showCharacter.Count != 0)
        {
            foreach (GameObject unit in _showCharacter)
            {
                deleteCharList.Add(unit.name);
            }

            float duration = ((bgd.type == BriviTia.BackGroundData.FADE_TYPE.CROSS_FADE) ? (bgd.fadeSpeed / 3f) : (bgd.fadeSpeed / 2f));
            StartCoroutine(coDeleteUnit(deleteCharList, duration));
        }

        _uiTalkWindow.text = string.Empty;
        _uiTalkWindow.charaName = string.Empty;
        if (bgd.type == BriviTia.BackGroundData.FADE_TYPE.CROSS_FADE)
        {
            yield return StartCoroutine(_uiBackGround.coCrossFade(bgd.bgName, bgd.fadeSpeed, bgd.mat));
        }
        else
        {
            yield return StartCoroutine(_uiBackGround.coFade(bgd.bgName, bgd.fadeSpeed, bgd.mat));
        }

        if (bgd.place != string.Empty && bgd.isWait)
        {
            yield return StartCoroutine(_otherInfo.coShowPlaceUI(bgd.place, _uiTalkOptions));
        }

        _isNext = bgd.isNext;
    }

    /// <summary>
    /// Finds each name among this object and its children, or as "window" or "screen". It then
    /// tweens the Image alpha from its current value to 0 for the "out" type, or to 1 for any other
    /// type. Fast mode makes the fade instant.
    /// </summary>
    private IEnumerator coReadFadeData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.FadeData fd = BriviTia.FadeData.CreateFadeData(data);
        if (_uiTalkOptions.IsFast())
        {
            fd.time = 0f;
        }

        List<string> fadeList = new List<string>();
        foreach (string name in fd.nameList)
        {
            Transform target = GetObject(name);
            if (target == null)
            {
                target = GetUniqueNameObject(name);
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
            foreach (string name2 in fadeList)
            {
                // Each target needs an Image component to supply its starting alpha.
                GameObject target2 = GetObject(name2).gameObject;
                uTweenAlpha.Begin(target2, fd.time, 0f, target2.GetComponent<Image>().color.a, endVal.a);
            }

            yield return new WaitForSeconds(fd.time);
        }
        else
        {
            foreach (string name3 in fadeList)
            {
                GameObject target3 = GetObject(name3).gameObject;
                uTweenAlpha.Begin(target3, fd.time, 0f, target3.GetComponent<Image>().color.a, endVal.a);
            }
        }

        _isNext = fd.isNext;
    }

    /// <summary>
    /// Searches this object and all its children depth first, checking the object itself first; the
    /// first name match wins.
    /// </summary>
    private Transform GetObject(string name)
    {
        List<Transform> childList = new List<Transform>();
        GetAllChild(base.transform, childList);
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
    /// Adds the transform, then its children in pre-order.
    /// </summary>
    private void GetAllChild(Transform transform, List<Transform> childList)
    {
        childList.Add(transform);
        for (int i = 0; i < transform.childCount; i++)
        {
            GetAllChild(transform.GetChild(i), childList);
        }
    }

    /// <summary>
    /// Expects "key=a&amp;b" with half- or full-width separators, and reorders the listed
    /// characters.
    /// </summary>
    private IEnumerator coReadDraworderData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        string field = data[0];
        field = ReplaceAny(ReplaceAny(field, "=＝", "="), "&＆", "&");
        string[] names = new List<string>(field.Split('='))[1].Split('&');
        List<string> nameList = new List<string>(names);
        UpdateDrawOrder(nameList);
        _isNext = true;
    }

    /// <summary>
    /// Destroys the UI roots collected in SetReleaceObjects and drops this class's references to
    /// them.
    /// </summary>
    private void UnLoad()
    {
        foreach (GameObject releaceObject in _releaceObjectList)
        {
            UnityEngine.Object.Destroy(releaceObject);
        }

        _uiTalkWindow = null;
        _uiLog = null;
        _uiErrorLog = null;
        _uiBackGround = null;
        _characters = null;
        _uiTalkOptions = null;
        _audioManager = null;
        _modalwindow = null;
    }

    /// <summary>
    /// Ends playback: clears the remaining lines, fades the screen to black over one second,
    /// destroys the UI and loads the DebugADVPart scene. SceneManager.LoadScene takes effect on the
    /// next frame, so onCompletion runs before the new scene is in place.
    /// </summary>
    private IEnumerator coReadEndData()
    {
        _uiTalkWindow.Clear();
        _databaseList.Clear();
        _uiTalkWindow.SetActiveText(false);
        _uiTalkWindow.SetActiveName(false);
        _fadeImg.SetActive(true);
        uTweenColor.Begin(_fadeImg.gameObject, 1f, 0f, _fadeImg.color, Color.black);
        yield return new WaitForSeconds(1f);
        UnLoad();
        SceneManager.LoadScene("DebugADVPart");
        if (onCompletion != null)
        {
            onCompletion();
        }
    }

    /// <summary>
    /// Shows narration text all at once instead of typing it. The window opens first if it is
    /// hidden, and the text fades in only if the last narration command turned fading on. The text
    /// goes into the log with no speaker name.
    /// </summary>
    private IEnumerator coReadPopUpData(List<string> data)
    {
        data.RemoveAt(0);
        string text = string.Empty;
        foreach (string line in data)
        {
            text = text + line + "\n";
        }

        _uiTalkWindow.charaName = string.Empty;
        _uiTalkWindow.text = text;
        if (!_uiTalkWindow.IsActiveSelf())
        {
            _uiTalkWindow.SetActive(true);
            yield return StartCoroutine(_uiTalkWindow.coShowTalkWindow(1f));
        }

        _uiTalkWindow.SetActiveButton(false);
        if (_isNarrationFade)
        {
            yield return StartCoroutine(_uiTalkWindow.coTextFadeIn(_fadeSpeed * 3f));
        }

        _uiTalkWindow.SetActiveButton(true);
        _uiLog.GetComponent<MUADUILog>().AddLog(string.Empty, text);
    }

    /// <summary>
    /// Splits the text on '$' into lines, so "A$B" becomes "A\nB" once the last newline is removed.
    /// The fade setting stored here also applies to later popup entries. The text is typed at the
    /// talk speed and logged under showName.
    /// </summary>
    private IEnumerator coNarrationOption(List<string> data)
    {
        foreach (string datum in data)
        {
            Debug.Log(datum);
        }

        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.NarrationData nd = default(BriviTia.NarrationData);
        nd = new BriviTia.NarrationData();
        if (data.Count != 0)
        {
            nd = BriviTia.NarrationData.CreateNarrationData(data);
            _isNarrationFade = nd.isFade;
            _uiTalkWindow.SetActiveButton(false);
            List<string> textList = new List<string>(nd.text.Split('$'));
            string normalText = string.Empty;
            foreach (string line in textList)
            {
                normalText = normalText + line + "\n";
            }

            normalText = normalText.Remove(normalText.Length - 1);
            MUADUITalk uitalk = default(MUADUITalk);
            uitalk = new MUADUITalk(nd.showName, normalText);
            yield return null;
            if (!_uiTalkWindow.IsActiveSelf())
            {
                _uiTalkWindow.SetActive(true);
                yield return StartCoroutine(_uiTalkWindow.coShowTalkWindow(1f));
            }

            yield return StartCoroutine(uitalk.coTalkStart(_talkSpeed, _uiTalkWindow, _uiTalkOptions));
            _uiTalkWindow.SetActiveButton(true);
            string name = ((nd.showName == string.Empty) ? string.Empty : nd.showName);
            _uiLog.GetComponent<MUADUILog>().AddLog(name, normalText);
        }
    }

    /// <summary>
    /// Applies each "pos=left" or "pos=center" parameter. Spaces are removed first, and other
    /// values are ignored.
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
            string str = original.Replace(" ", string.Empty);
            List<string> dataList = new List<string>(str.Split('='));
            if (dataList[0] == "pos")
            {
                ChangeTalkPos(dataList[1]);
            }
        }

        _isNext = true;
    }

    /// <summary>
    /// Each case clears the window, moves the text and sets its alignment. An unknown position
    /// changes nothing.
    /// </summary>
    private void ChangeTalkPos(string talkpos)
    {
        switch (talkpos)
        {
            case "left":
                _uiTalkWindow.Clear();
                _uiTalkWindow.GetText().transform.localPosition = new Vector3(100f, -50f, 0f);
                _uiTalkWindow.SetTextAlignment(TextAnchor.UpperLeft);
                break;
            case "center":
                _uiTalkWindow.Clear();
                _uiTalkWindow.GetText().transform.localPosition = new Vector3(0f, -50f, 0f);
                _uiTalkWindow.SetTextAlignment(TextAnchor.UpperCenter);
                break;
        }
    }

    /// <summary>
    /// Brings a known character on screen without any dialogue. Nothing happens if the name is not
    /// in the character table or the character is already shown. A missing costume falls back to
    /// the table's default, and if the screen is full, the speaker who spoke longest ago is removed
    /// first.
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
        foreach (PRIVITRAManager.PRIVITRACharaData charaData in _charaDataList)
        {
            if (charaData._charaName == ind.trueName)
            {
                cData = charaData;
            }
        }

        if (!(cData._charaName == string.Empty))
        {
            Debug.Log(cData._charaName);
            GameObject tmpObj = SearchObject(ind.trueName);
            if (tmpObj != null)
            {
                yield break;
            }

            if (ind.costume == string.Empty)
            {
                foreach (var charaData in _charaDataList)
                {
                    if (charaData._charaName == ind.trueName)
                    {
                        ind.costume = charaData._defaultCostume;
                    }
                }
            }

            MUADUITalk uitalk = new MUADUITalk(cData, ind.trueName, ind.fakeName, ind.face, string.Empty, lastTalk, ind.color, ind.costume, ind.anim);
            if (_showCharacter.Count >= SHOW_MAX_UNIT)
            {
                yield return StartCoroutine(coDeleteOldTalkUnit());
            }

            if (ind.isWait)
            {
                yield return StartCoroutine(coCreateCharacter(uitalk, ind.pos));
            }
            else
            {
                StartCoroutine(coCreateCharacter(uitalk, ind.pos));
            }

            _isNext = ind.isNext;
        }
    }

    /// <summary>
    /// Shakes the named objects, or "window" or "screen", along one axis set by "height" or
    /// "width"; any other type gives no offset. With isWait it waits targetFrameRate × time frames,
    /// or until fast mode is turned on.
    /// </summary>
    private IEnumerator coReadShakeData(List<string> data)
    {
        data.RemoveAt(0);
        BriviTia.ShakeData sd = default(BriviTia.ShakeData);
        sd = new BriviTia.ShakeData();
        if (data.Count != 0)
        {
            sd = BriviTia.ShakeData.CreateShakeData(data);
        }

        if (_uiTalkOptions.IsFast())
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
            Transform target = GetObject(name);
            if (target == null)
            {
                target = GetUniqueNameObject(name);
            }

            if (!(target == null))
            {
                shakeList.Add(target.name);
            }
        }

        foreach (string name in shakeList)
        {
            StartCoroutine(coShakeObject(name, power, sd.time));
        }

        if (sd.isWait)
        {
            int frames = (int)(Application.targetFrameRate * sd.time);
            int count = 0;
            while (frames > count)
            {
                if (_uiTalkOptions.IsFast())
                {
                    break;
                }

                count++;
                yield return null;
            }
        }

        _isNext = sd.isNext;
    }

    /// <summary>
    /// Maps the reserved names "window" and "screen" to the talk window and to this scene object.
    /// Any other name gives null.
    /// </summary>
    private Transform GetUniqueNameObject(string name)
    {
        Transform result = null;
        switch (name)
        {
            case "window":
                result = _uiTalkWindow.transform;
                break;
            case "screen":
                result = base.transform;
                break;
        }

        return result;
    }

    /// <summary>
    /// Each frame, deg goes up by 90, so the offset cycles through 0, +power, 0 and -power. The
    /// starting local position is restored at the end unless the object has gone.
    /// </summary>
    private IEnumerator coShakeObject(string name, Vector3 power, float time)
    {
        Transform targetObj = GetObject(name);
        if (targetObj == null || time == 0f)
        {
            yield break;
        }

        // targetFrameRate is -1 when no rate is set; 30 is assumed in that case.
        int frameRate = ((Application.targetFrameRate != -1) ? Application.targetFrameRate : 30);
        // The frame count is frameRate*time, truncated: 1.5 s at 30 fps shakes for 45 frames and
        // 0.5 s for 15.
        int shakeTime = (int)(frameRate * time);
        int count = 0;
        int deg = 0;
        Vector3 originPos = targetObj.transform.localPosition;
        while (shakeTime > count)
        {
            if (_uiTalkOptions.IsFast())
            {
                break;
            }

            if (GetObject(name) == null)
            {
                yield break;
            }

            Vector2 PosXY = new Vector2(Mathf.Sin(Mathf.Deg2Rad * deg) * power.x, Mathf.Sin(Mathf.Deg2Rad * deg) * power.y);
            targetObj.localPosition = new Vector3(originPos.x + PosXY.x, originPos.y + PosXY.y, targetObj.localPosition.z);
            deg += 90;
            count++;
            yield return null;
        }

        targetObj.transform.localPosition = originPos;
    }

    /// <summary>
    /// Expects "key=a&amp;b" or "key=all", where "all" removes every character on screen. Playback
    /// moves on after the fade-out wait.
    /// </summary>
    private IEnumerator coReadDeleteData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        string field = data[0];
        field = ReplaceAny(ReplaceAny(field, "=＝", "="), "&＆", "&");
        string[] names = new List<string>(field.Split('='))[1].Split('&');
        List<string> nl = new List<string>(names);
        if (nl.Count == 0)
        {
            yield break;
        }

        if (nl.Count == 1 && nl[0] == "all")
        {
            nl = new List<string>();
            foreach (GameObject unit in _showCharacter)
            {
                nl.Add(unit.name);
            }
        }

        yield return StartCoroutine(coDeleteUnit(nl));
        _isNext = true;
    }

    /// <summary>
    /// A numeric position moves the character by that much from its current x. A named position
    /// (left, center or right) moves it to that slot. Fast mode makes the move instant.
    /// </summary>
    private IEnumerator coReadMoveData(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        BriviTia.MoveData mv = BriviTia.MoveData.CreateMoveData(data);
        bool isVariablePos = float.TryParse(mv.pos, out var offset);
        Vector3 moveVec = GetPosition(mv.pos);
        if (_uiTalkOptions.IsFast())
        {
            mv.time = 0f;
        }

        GameObject targetObj;
        if ((targetObj = SearchObject(mv.name)) != null)
        {
            if (mv.isWait)
            {
                yield return StartCoroutine(coMoveObject(mv.name, moveVec, mv.time, isVariablePos));
            }
            else
            {
                StartCoroutine(coMoveObject(mv.name, moveVec, mv.time, isVariablePos));
            }
        }

        _isNext = mv.isNext;
    }

    /// <summary>
    /// A non-zero number gives an x offset. Anything else must name a MOVE_POS member, in any
    /// letter case, and maps to that slot; CENTER is the zero vector. The text "0" parses as zero,
    /// so it goes to Enum.Parse, which accepts numeric text, and the result is the zero vector.
    /// </summary>
    private Vector3 GetPosition(string type)
    {
        float.TryParse(type, out var x);
        if (x != 0f)
        {
            return new Vector3(x, 0f, 0f);
        }

        Vector3 fixedPos = Vector3.zero;
        MOVE_POS key = (MOVE_POS)Enum.Parse(typeof(MOVE_POS), type, true);
        _fixedPositions.TryGetValue(key, out fixedPos);
        if (fixedPos != Vector3.zero)
        {
            return fixedPos;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Moves x in a straight line over frameRate × duration frames, then snaps to the end point.
    /// Example: at 30 fps over 1 s from -584 to 0, it moves about 19.5 units a frame for 29 frames,
    /// then snaps. It stops without snapping if the object is removed or something else changes its
    /// x, so a newer move cancels an older one.
    /// </summary>
    private IEnumerator coMoveObject(string name, Vector3 moveVec, float duration, bool isVariablePos = false)
    {
        GameObject targetObj = SearchObject(name);
        if (targetObj == null)
        {
            yield break;
        }

        Vector3 prevPos = targetObj.transform.localPosition;
        float startPosX = targetObj.transform.localPosition.x;
        float endPosX = (isVariablePos ? (startPosX + moveVec.x) : moveVec.x);
        // -1 means no target frame rate is set; 30 fps is assumed in that case.
        float frameRate = ((!(Application.targetFrameRate == -1f)) ? Application.targetFrameRate : 30f);
        float dur = frameRate * duration;
        float count = 1f;
        while (dur > count)
        {
            if (SearchObject(name) == null || prevPos.x != targetObj.transform.localPosition.x)
            {
                yield break;
            }

            if (_uiTalkOptions.IsFast())
            {
                break;
            }

            float PosX = startPosX + (endPosX - startPosX) * (count / dur);
            targetObj.transform.localPosition = new Vector3(PosX, targetObj.transform.localPosition.y, targetObj.transform.localPosition.z);
            prevPos = targetObj.transform.localPosition;
            count += 1f;
            yield return null;
        }

        if (SearchObject(name) == null)
        {
            yield break;
        }

        targetObj.transform.localPosition = new Vector3(endPosX, targetObj.transform.localPosition.y, targetObj.transform.localPosition.z);
    }

    /// <summary>
    /// Matches on each shown character's charInfo name, not its GameObject name.
    /// </summary>
    private GameObject SearchObject(string name)
    {
        foreach (GameObject showCharacter in _showCharacter)
        {
            MUCharInfo charInfo = showCharacter.GetComponent<MUADUICharInfo>().charInfo;
            if (charInfo.name == name)
            {
                return showCharacter;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds one speaker entry. data[0] holds the name followed by parameters separated by ',' or
    /// '、', and the other lines are the dialogue. A dummy speaker talks without a character on
    /// screen. Otherwise coShowUnit shows or updates the character and types the text. The text
    /// goes into the log under the fake name if one is given.
    /// </summary>
    private IEnumerator coReadCharData(List<string> data, int lastTalk)
    {
        data.RemoveAt(0);
        string joinNames = ReplaceAny(data[0], ",、", ",");
        List<string> nameData = new List<string>(joinNames.Split(','));
        List<string> container = new List<string>();
        foreach (string field in nameData)
        {
            if (field == string.Empty)
            {
                continue;
            }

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

                container.Add(tmpStr);
                continue;
            }
        }

        // Drops the name line; the lines left are the dialogue.
        data.RemoveAt(0);
        string _nameEng = container[0];
        container.RemoveAt(0);
        BriviTia.CharData charData = new BriviTia.CharData(_talkSpeed);
        if (container.Count != 0)
        {
            charData = BriviTia.CharData.CreateCharData(container, _talkSpeed);
        }

        string talk = string.Empty;
        if (data.Count != 0)
        {
            foreach (string line in data)
            {
                talk = talk + line + "\n";
            }
        }

        if (talk != string.Empty)
        {
            string source = talk;
            // The number of "\n" characters equals the number of lines, and only text with two or
            // more lines loses its final newline: "Hi" stays "Hi\n", while the lines "A" and "B"
            // become "A\nB".
            if (talk.Length - source.Replace("\n", string.Empty).Length >= 2)
            {
                talk = talk.Remove(talk.Length - 1, 1);
            }
        }

        PRIVITRAManager.PRIVITRACharaData cData = new PRIVITRAManager.PRIVITRACharaData(string.Empty, string.Empty, string.Empty);
        foreach (PRIVITRAManager.PRIVITRACharaData charaData in _charaDataList)
        {
            if (charaData._charaName == _nameEng)
            {
                cData = charaData;
            }
        }

        MUADUITalk uitalk = new MUADUITalk(cData, _nameEng, charData.fakeName, charData.face, talk, lastTalk, charData.color, charData.costume, charData.anim);
        if (charData.isDummy)
        {
            // GameObject.Find searches the active scene objects; if one has this name, the entry
            // is skipped.
            if (GameObject.Find(_nameEng) != null)
            {
                _isNext = true;
            }
            else
            {
                yield return null;
                _isVoicePlay = true;
                if (!_uiTalkWindow.IsActiveSelf())
                {
                    _uiTalkWindow.SetActive(true);
                    yield return StartCoroutine(_uiTalkWindow.coShowTalkWindow(1f));
                }

                // The voice starts alongside typing, and coVoicePlay then waits for it to finish
                // or be skipped.
                StartCoroutine(coVoiceWork(charData.voiceList, string.Empty));
                yield return StartCoroutine(uitalk.coTalkStart(_talkSpeed, _uiTalkWindow, _uiTalkOptions, charData.isDummy));
                yield return StartCoroutine(coVoicePlay());
                string nameStr = ((charData.fakeName == string.Empty) ? uitalk.charInfo.name : uitalk.charInfo.fakeName);
                if (uitalk.ConvertText(talk).Length != 0)
                {
                    _uiLog.GetComponent<MUADUILog>().AddLog(nameStr, uitalk.ConvertText(talk));
                }

                _isNext = charData.isNext;
            }

            yield break;
        }

        if (!_uiTalkWindow.IsActiveSelf())
        {
            _uiTalkWindow.SetActive(true);
            yield return StartCoroutine(_uiTalkWindow.coShowTalkWindow(1f));
        }

        if (charData.isWait)
        {
            yield return StartCoroutine(coShowUnit(uitalk, charData.pos, charData.talkSpeed, charData.isShake, charData.voiceList));
        }
        else
        {
            // Without isWait, the log entry below is added while the character is still being
            // shown.
            StartCoroutine(coShowUnit(uitalk, charData.pos, charData.talkSpeed, charData.isShake, charData.voiceList));
        }

        string nameStr2 = ((charData.fakeName == string.Empty) ? uitalk.charInfo.name : uitalk.charInfo.fakeName);
        if (uitalk.ConvertText(talk).Length != 0)
        {
            _uiLog.GetComponent<MUADUILog>().AddLog(nameStr2, uitalk.ConvertText(talk));
        }

        _isNext = charData.isNext;
    }

    /// <summary>
    /// Updates a character already on screen, matched by image id, or creates one, then shows the
    /// line; a costume change recreates the character. With no text, only the face, material or
    /// animation changes. With text, the speaker is marked as talking and brought forward, the face
    /// and voice are applied, and the text is typed before the window button is turned back on.
    /// </summary>
    private IEnumerator coShowUnit(MUADUITalk uitalk, string pos, float talkspeed, bool isShake = false, List<string> voiceList = null)
    {
        _uiTalkWindow.SetActiveButton(false);
        MUCharInfo ci = uitalk.charInfo;
        MUCharInfo charaInfo = SearchId(ci.imgID);
        bool isFaceChange = false;
        bool isAnimChange = false;
        if (charaInfo.imgID != null)
        {
            charaInfo.lastTalkNum = uitalk.charInfo.lastTalkNum;
            if (uitalk.charInfo.face != charaInfo.face && uitalk.charInfo.face != string.Empty)
            {
                charaInfo.face = uitalk.charInfo.face;
                isFaceChange = true;
            }

            if (uitalk.charInfo.anim != charaInfo.anim && uitalk.charInfo.anim != string.Empty)
            {
                charaInfo.anim = uitalk.charInfo.anim;
                isAnimChange = true;
            }

            if (uitalk.charInfo.colorType != charaInfo.colorType && uitalk.charInfo.colorType != string.Empty)
            {
                charaInfo.colorType = uitalk.charInfo.colorType;
            }

            // Both assignments take the name and fake name from uitalk.
            charaInfo.name = ((uitalk.charInfo.name != charaInfo.name) ? uitalk.charInfo.name : charaInfo.name);
            charaInfo.fakeName = ((uitalk.charInfo.fakeName != charaInfo.fakeName) ? uitalk.charInfo.fakeName : charaInfo.fakeName);
            // An empty stored costume counts as "default" in the comparison below.
            if (charaInfo.costume == string.Empty)
            {
                charaInfo.costume = "default";
            }

            if (uitalk.charInfo.costume != string.Empty && charaInfo.costume != uitalk.charInfo.costume)
            {
                yield return StartCoroutine(coDeleteUnit(new List<string> { uitalk.charInfo.name }));
                yield return StartCoroutine(coCreateCharacter(uitalk, pos));
            }
            else
            {
                // Writes the updated info back to the matching character's component.
                SetCharaInfo(uitalk.charInfo.imgID, charaInfo);
            }
        }
        else
        {
            if (_showCharacter.Count >= SHOW_MAX_UNIT)
            {
                yield return StartCoroutine(coDeleteOldTalkUnit());
            }

            charaInfo.colorType = uitalk.charInfo.colorType;
            uitalk.SetCostume();
            yield return StartCoroutine(coCreateCharacter(uitalk, pos));
        }

        // Stops here when no prefab was found during creation.
        if (SearchObject(uitalk.charInfo.name) == null)
        {
            _uiTalkWindow.SetActiveButton(true);
            yield break;
        }

        if (uitalk.GetBaseTalk().Length == 0)
        {
            MUADUICharInfo target2 = SearchObject(uitalk.charInfo.name).GetComponent<MUADUICharInfo>();
            Material mate2 = _uiColorContainer.GetMaterialColor(charaInfo.colorType);
            if (isFaceChange)
            {
                StartCoroutine(target2.coSetFace(uitalk.charInfo.face, _fadeSpeed, 0f));
            }
            else
            {
                StartCoroutine(target2.coSetMaterial(mate2));
            }

            if (isAnimChange)
            {
                StartCoroutine(target2.coSetAnim(uitalk.charInfo.anim));
            }

            _uiTalkWindow.SetActiveButton(true);
        }
        else
        {
            SetColor(uitalk.charInfo.name, _fadeSpeed, 0f);
            UpdateDrawOrder(uitalk.charInfo.name);
            yield return new WaitForSeconds(_fadeSpeed);
            MUADUICharInfo target = SearchObject(uitalk.charInfo.name).GetComponent<MUADUICharInfo>();
            Material mate3 = _uiColorContainer.GetMaterialColor(charaInfo.colorType);
            if (isFaceChange)
            {
                StartCoroutine(target.coSetFace(uitalk.charInfo.face, _fadeSpeed, 0f));
            }
            else
            {
                StartCoroutine(target.coSetMaterial(mate3));
            }

            if (isAnimChange)
            {
                StartCoroutine(target.coSetAnim(uitalk.charInfo.anim));
            }

            if (isShake)
            {
                StartCoroutine(uitalk.coShake(_uiTalkWindow.gameObject));
            }

            string connectfolder = string.Empty;
            foreach (PRIVITRAManager.PRIVITRACharaData charaData in _charaDataList)
            {
                if (uitalk.charInfo.name == charaData._charaName)
                {
                    connectfolder = charaData._connectFolder;
                }
            }

            // Set before the voice coroutine starts, so coVoicePlay waits even though coVoiceWork
            // first waits a frame.
            _isVoicePlay = true;
            StartCoroutine(coVoiceWork(voiceList, connectfolder));
            yield return StartCoroutine(uitalk.coTalkStart(talkspeed, _uiTalkWindow, _uiTalkOptions));
            yield return StartCoroutine(coVoicePlay());
            _uiTalkWindow.SetActiveButton(true);
        }
    }

    /// <summary>
    /// Waits one frame, then plays the clips that match nameList, in order. Fast mode, an empty
    /// list or no matches clear _isVoicePlay and play nothing. Any voice sequence already running
    /// is stopped first.
    /// </summary>
    private IEnumerator coVoiceWork(List<string> nameList, string id)
    {
        yield return null;
        if (_uiTalkOptions.IsFast())
        {
            _isVoicePlay = false;
            yield break;
        }

        if (nameList.Count == 0)
        {
            _isVoicePlay = false;
            yield break;
        }

        List<AudioClip> clist = new List<AudioClip>();
        foreach (string usevoice in nameList)
        {
            foreach (AudioClip voice in _voiceList)
            {
                // Names match regardless of letter case, and only the first clip for each name is
                // used.
                if (usevoice.ToLower() == voice.name.ToLower())
                {
                    clist.Add(voice);
                    break;
                }
            }
        }

        if (clist.Count == 0)
        {
            _isVoicePlay = false;
            yield break;
        }

        if (_voiceCo != null)
        {
            StopCoroutine(_voiceCo);
        }

        _voiceCo = null;
        _voiceCo = coVoiceAction(clist);
        StartCoroutine(_voiceCo);
    }

    /// <summary>
    /// Plays each clip in turn, starting the next once the source stops. The loop ends after the
    /// last clip finishes, and fast mode or an advance click ends it at once. In every case
    /// _isVoicePlay is cleared, which releases coVoicePlay.
    /// </summary>
    private IEnumerator coVoiceAction(List<AudioClip> aclist)
    {
        int index = 0;
        _audioManager.voice.Stop();
        while (aclist.Count >= index)
        {
            if (!_audioManager.voice.isPlaying)
            {
                if (aclist.Count <= index)
                {
                    break;
                }

                _audioManager.voice.Stop();
                _audioManager.voice.clip = aclist[index++];
                _audioManager.voice.Play();
            }

            if (_uiTalkOptions.IsFast() || TouchCollection())
            {
                _isVoicePlay = false;
                yield break;
            }

            yield return null;
        }

        Resources.UnloadUnusedAssets();
        _isVoicePlay = false;
    }

    /// <summary>
    /// Waits frame by frame until voice playback is over.
    /// </summary>
    private IEnumerator coVoicePlay()
    {
        while (_isVoicePlay)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Returns the info of the shown character with this image id, or a new MUCharInfo if there is
    /// none. Callers treat a null imgID as "not found".
    /// </summary>
    private MUCharInfo SearchId(string targetId)
    {
        MUCharInfo result = default(MUCharInfo);
        result = new MUCharInfo();
        foreach (GameObject showCharacter in _showCharacter)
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
    /// Replaces the info on the first shown character with this image id.
    /// </summary>
    private void SetCharaInfo(string targetId, MUCharInfo ci)
    {
        foreach (GameObject showCharacter in _showCharacter)
        {
            if (showCharacter.GetComponent<MUADUICharInfo>().charInfo.imgID == targetId)
            {
                showCharacter.GetComponent<MUADUICharInfo>().charInfo = ci;
                break;
            }
        }
    }

    /// <summary>
    /// Removes the shown character with the lowest lastTalkNum, the one who spoke longest ago; on a
    /// tie, the later one in the list goes. The child is found under _characters by that name, so
    /// the GameObject name must equal the info name.
    /// </summary>
    private IEnumerator coDeleteOldTalkUnit()
    {
        MUCharInfo ci = default(MUCharInfo);
        foreach (GameObject obj in _showCharacter)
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

        yield return StartCoroutine(_characters.transform.FindChild(ci.name).GetComponent<MUADUICharInfo>().coDeleteObject(_fadeSpeed, 0f));
        _showCharacter.Remove(_characters.transform.FindChild(ci.name).gameObject);
    }

    /// <summary>
    /// Fades out all the named characters at once and takes each off the list right away, then
    /// waits one duration. A duration of 0 means the fade speed. Names not on screen are ignored.
    /// With auto-move on, the remaining characters are spread out again afterwards.
    /// </summary>
    private IEnumerator coDeleteUnit(List<string> names, float duration = 0f)
    {
        if (duration == 0f)
        {
            duration = _fadeSpeed;
        }

        foreach (string name in names)
        {
            MUCharInfo ci = default(MUCharInfo);
            foreach (GameObject obj in _showCharacter)
            {
                if (obj.name == name)
                {
                    ci = obj.GetComponent<MUADUICharInfo>().charInfo;
                    break;
                }
            }

            if (ci.name != null)
            {
                StartCoroutine(_characters.transform.FindChild(ci.name).GetComponent<MUADUICharInfo>().coDeleteObject(duration, 0f));
                _showCharacter.Remove(_characters.transform.FindChild(ci.name).gameObject);
            }
        }

        yield return new WaitForSeconds(duration);
        if (_isAutoMove)
        {
            yield return StartCoroutine(coUpdateCharacterPos());
        }
    }

    /// <summary>
    /// Creates a character from the prefab whose name equals its costume. It places the character
    /// at orderPos or the first free slot, adds it to _showCharacter, spreads the characters out
    /// again if auto-move is on, and waits for the fade-in. A missing face is set to a fixed
    /// default name.
    /// </summary>
    private IEnumerator coCreateCharacter(MUADUITalk uitalk, string orderPos)
    {
        if (uitalk.charInfo.face == string.Empty)
        {
            uitalk.SetFace("kihon");
        }

        GameObject prefab = null;
        foreach (GameObject asset in _characterPrefabList)
        {
            string prefabName = uitalk.charInfo.costume;
            if (asset.name == prefabName)
            {
                prefab = asset;
            }
        }

        // If no loaded prefab matches the costume name, no character is created. The prefabs are
        // loaded in Init.
        if (prefab == null)
        {
            yield break;
        }

        Material mat = _uiColorContainer.GetMaterialColor(uitalk.charInfo.colorType);
        Debug.Log(mat.name);
        Vector3 pos;
        if (orderPos != string.Empty)
        {
            pos = GetPosition(orderPos);
        }
        else
        {
            pos = FindEmptyPosition();
        }

        GameObject obj = UnityEngine.Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
        // With worldPositionStays false, pos is used as the local position under _characters.
        obj.transform.SetParent(_characters.transform, worldPositionStays: false);
        obj.GetComponent<MUADUICharInfo>().Init(uitalk.charInfo, mat);
        _showCharacter.Add(obj);
        if (_isAutoMove)
        {
            yield return StartCoroutine(coUpdateCharacterPos());
        }

        yield return StartCoroutine(obj.GetComponent<MUADUICharInfo>().coFadeIn(_fadeSpeed, 0f));
    }

    /// <summary>
    /// Collects the non-zero slots, which are LEFT and RIGHT since CENTER is zero. Each shown
    /// character removes the first slot within 120 units of its x. Example: one character at -584
    /// takes LEFT, so RIGHT at 584 is returned. If no slot is free, it turns auto-move on and
    /// returns the centre.
    /// </summary>
    private Vector3 FindEmptyPosition()
    {
        if (_isAutoMove)
        {
            return new Vector3(0f, 0f);
        }

        List<Vector3> freeSlots = new List<Vector3>();
        MOVE_POS[] values = (MOVE_POS[])Enum.GetValues(typeof(MOVE_POS));
        foreach (MOVE_POS key in values)
        {
            Vector3 fixedPos = Vector3.zero;
            _fixedPositions.TryGetValue(key, out fixedPos);
            if (fixedPos == Vector3.zero)
            {
                continue;
            }

            freeSlots.Add(fixedPos);
        }

        foreach (GameObject showCharacter in _showCharacter)
        {
            foreach (Vector3 slot in freeSlots)
            {
                float distanceX = slot.x - showCharacter.transform.localPosition.x;
                if (Mathf.Abs(distanceX) < 120f)
                {
                    freeSlots.Remove(slot);
                    break;
                }
            }
        }

        if (freeSlots.Count != 0)
        {
            return freeSlots[0];
        }

        _isAutoMove = true;
        return new Vector3(0f, 0f);
    }

    /// <summary>
    /// Sets auto-move from "key=true" or "key=false". A value that does not parse turns it off,
    /// because bool.TryParse returns false on failure.
    /// </summary>
    private IEnumerator coAutoMove(List<string> data)
    {
        data.RemoveAt(0);
        if (data.Count == 0)
        {
            yield break;
        }

        string[] keyVal = data[0].Split('=');
        bool.TryParse(keyVal[1], out _isAutoMove);
        _isNext = true;
    }

    /// <summary>
    /// Reads "unit=N" into SHOW_MAX_UNIT and removes the speakers who spoke longest ago until at
    /// most N remain. When auto-move is on, it spreads the rest across the background as
    /// coUpdateCharacterPos does, but ordered by world x.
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
            List<string> dataList = new List<string>(original.Split('='));
            if (dataList.Count == 2 && dataList[0] == "unit" && int.TryParse(dataList[1], out int maxUnit))
            {
                SHOW_MAX_UNIT = maxUnit;
            }
        }

        if (_showCharacter.Count == 0)
        {
            _isNext = true;
            yield break;
        }

        // The width comes from the first character before any removal and is used for all of them.
        float characterWidth = _showCharacter[0].GetComponent<RectTransform>().sizeDelta.x;
        while (_showCharacter.Count > SHOW_MAX_UNIT)
        {
            yield return StartCoroutine(coDeleteOldTalkUnit());
        }

        if (!_isAutoMove)
        {
            _isNext = true;
            yield break;
        }

        List<GameObject> charList = new List<GameObject>();
        // charList is the same list object, so sorting it also reorders _showCharacter.
        charList = _showCharacter;
        charList.Sort((GameObject a, GameObject b) => (int)a.transform.position.x - (int)b.transform.position.x);
        float distance = (_uiBackGround.GetWidth() - characterWidth / 2f * _showCharacter.Count) / (_showCharacter.Count + 1);
        float waitTime = 0.35f;
        for (int i = 1; i <= _showCharacter.Count; i++)
        {
            float x = (distance + characterWidth / 2f) * i - characterWidth / 2f / 2f - _uiBackGround.GetWidth() / 2f;
            GameObject chara = charList[i - 1];
            Vector3 toPos = new Vector3(x, chara.transform.localPosition.y, chara.transform.localPosition.z);
            uTweenPosition.Begin(chara, chara.transform.localPosition, toPos, waitTime, 0f).easeType = EaseType.easeInQuart;
        }

        _isNext = true;
    }

    /// <summary>
    /// Spreads the shown characters evenly across the background width, in order of local x,
    /// tweening each one over 0.35 s. Example: with a width of 1920, a character width of 400 and 3
    /// characters, gap = (1920 - 600) / 4 = 330, giving x = -530, 0 and 530.
    /// </summary>
    private IEnumerator coUpdateCharacterPos()
    {
        if (_showCharacter.Count == 0)
        {
            yield break;
        }

        float characterWidth = _showCharacter[0].GetComponent<RectTransform>().sizeDelta.x;
        List<GameObject> charList = new List<GameObject>();
        // This is the same list object, so sorting reorders _showCharacter itself.
        charList = _showCharacter;
        charList.Sort((GameObject a, GameObject b) => (int)a.transform.localPosition.x - (int)b.transform.localPosition.x);
        float distance = (_uiBackGround.GetWidth() - characterWidth / 2f * _showCharacter.Count) / (_showCharacter.Count + 1);
        float waitTime = 0.35f;
        for (int i = 1; i <= _showCharacter.Count; i++)
        {
            float x = (distance + characterWidth / 2f) * i - characterWidth / 2f / 2f - _uiBackGround.GetWidth() / 2f;
            GameObject chara = charList[i - 1];
            Vector3 toPos = new Vector3(x, chara.transform.localPosition.y, chara.transform.localPosition.z);
            uTweenPosition.Begin(chara, chara.transform.localPosition, toPos, waitTime, 0f).easeType = EaseType.easeInQuart;
        }
    }

    /// <summary>
    /// Refreshes the colours of every shown character and marks the one whose GameObject name
    /// matches as talking, and the others as not. Unlike the list overload, this one also calls
    /// UpdateColor.
    /// </summary>
    private void SetColor(string name, float duration, float delay)
    {
        foreach (GameObject showCharacter in _showCharacter)
        {
            _uiColorContainer.UpdateColor(showCharacter);
            if (showCharacter.name == name)
            {
                showCharacter.GetComponent<MUADUICharInfo>().SetColor(istalk: true, duration, delay);
            }
            else
            {
                showCharacter.GetComponent<MUADUICharInfo>().SetColor(istalk: false, duration, delay);
            }
        }
    }

    /// <summary>
    /// Marks the listed characters as talking and the rest as not, without calling UpdateColor.
    /// </summary>
    private void SetColor(List<string> nameList, float duration, float delay)
    {
        foreach (GameObject showCharacter in _showCharacter)
        {
            if (TryGetObject(nameList, showCharacter.name))
            {
                showCharacter.GetComponent<MUADUICharInfo>().SetColor(istalk: true, duration, delay);
            }
            else
            {
                showCharacter.GetComponent<MUADUICharInfo>().SetColor(istalk: false, duration, delay);
            }
        }
    }

    /// <summary>
    /// True when targetName appears in nameList.
    /// </summary>
    private bool TryGetObject(List<string> nameList, string targetName)
    {
        foreach (string name in nameList)
        {
            if (targetName == name)
            {
                return true;
            }
        }

        return false;
    }
}
