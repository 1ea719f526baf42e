/*
 * Drives a story-event scene. Setup first checks the event period, then chains server requests for
 * the repertoires, one NPC singer per repertoire and each singer's costume master data. It then
 * loads the canvases' resources, reporting progress from 0.1 to 1.0, and shows the top menu.
 * Canvas switches are requested through the static ChangeCanvasAction and picked up in Update.
 * Each runs as a coroutine that fades an overlay in, swaps canvases, runs the caller's action,
 * waits while _isApiConnecting is set, then fades out. The push handlers open mission,
 * cast-selection and status dialogs, and the start handler checks tickets and passes a filled
 * MUACStartData to the ActionPart scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using PRITALIX;
using Weltavan;
using Weltavan.ServerApi;
using Weltavan.ServerApi.SApis;

public class MUStoryEventManager : MUScene 
{
    /// <summary>
    /// Canvases the scene can switch between. Length is not a canvas: GetCanvas returns null for
    /// it, and coChangeCanvas ignores it, so a request with it changes nothing.
    /// </summary>
    public enum MUSTORY_EVENT_CHANGE_CANVAS
    {
        TOP_MENU,
        SELECT_CAST,
        Length,
    }   

    [SerializeField]
    MUStoryEventUIMenu _uiCanvas;
    [SerializeField]
    MUStoryEventTopMenu _topMenuCanvas;
    [SerializeField]
    MUStoryEventSelectCast _selectCastCanvas;
    [SerializeField]
    MUStoryEventActor _actorCanvas;
    [SerializeField]
    MUStoryEventBackGround _bgCanvas;
    [SerializeField]
    private List<MUBaseCanvas> _changeCanvasList;
    [SerializeField]
    private List<MUStory.StageIconData> _stageIconList;
    [SerializeField]
    private MUActorCastSelect _castSelectCanvas;

    /// <summary>
    /// Activated when the event is missing or over, just before the out-of-period dialog is shown.
    /// </summary>
    [SerializeField]
    GameObject _hideImage;


    /// <summary>
    /// Static so the static ChangeCanvasAction and other scripts share it. It holds the canvas
    /// shown after the last finished transition, and OnPushReturn branches on it.
    /// </summary>
    public static MUSTORY_EVENT_CHANGE_CANVAS _currentCanvas;
    /// <summary>
    /// Target canvas of the pending or running transition, set by ChangeCanvasAction.
    /// </summary>
    private static MUSTORY_EVENT_CHANGE_CANVAS _setCanvas;
    private static MUSTORY_EVENT_CHANGE_CANVAS _prevCanvas;
    /// <summary>
    /// Set by ChangeCanvasAction and cleared at the start of coChangeCanvas; Update starts one
    /// transition each time it finds it true.
    /// </summary>
    private static bool _isChangeAction;
    /// <summary>
    /// Busy flag set by the request helpers (except CallEventInfoApi) while a request runs;
    /// coChangeCanvasAction keeps the overlay up until it is false.
    /// </summary>
    private static bool _isApiConnecting;


    /// <summary>
    /// Seconds for each half of a transition: the overlay fades in, canvases swap, then it fades
    /// out, so a transition takes at least 0.4 s.
    /// </summary>
    private float _defaultDelayTime = 0.2f;
    /// <summary>
    /// Filled by CallCostumeMasterSeriesListDataApi; read by the status windows and to find a
    /// costume series bonus when starting.
    /// </summary>
    private MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList;
    /// <summary>
    /// Read from the "eventSpecial" key of the repertoire response and passed to the cast status
    /// window.
    /// </summary>
    private PRITALIX.JWDataList<MUSelectPerformanceJWData.EventSpecialData> _eventSpecialList;
    /// <summary>
    /// One entry per repertoire, in repertoire order, built by CallNPCDataApi; GetNPCData searches
    /// it by singer id.
    /// </summary>
    List<MUSelectPerformanceJWData.PlayNPCSingerData> _npcDataList;
    /// <summary>
    /// Event period data; null when the info request returns code 1011, which SetupScene treats as
    /// the event being over.
    /// </summary>
    private MUSelectPerformanceJWData.EventRenditionData _rendition;

    protected override GameObject GetDialogRoot()
    {
        // Dialogs are parented under the UI menu canvas.
        return _uiCanvas.GetDialogRoot();
    }

    public string GetNpcName()
    {
        // Assumes the current music unit's singer is in _npcDataList, since GetNPCData returns
        // null otherwise. Subscribed as the top menu's singerNpcName handler.
        return GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).singerOwnerName;
    }

    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {

        // Lets the top menu ask for a full reload of the NPC list; this parameterless overload is
        // the one that resets _npcDataList.
        _topMenuCanvas.OnNeedNPCData += CallNPCDataApi;
        _topMenuCanvas.singerNpcName += GetNpcName;
        

      // The rest of setup runs inside this callback. The requests below are chained through
      // completion callbacks, so each starts only after the previous one finished.
      CallEventInfoApi(() =>
      {
          // Out-of-period case: no rendition, or the local clock is past endDate. Setup reports
          // full progress and completes at once, and closing the dialog moves to StoryTop.
          if (_rendition == null || System.DateTime.Now > _rendition.endDate)
          {
              progress(1);
              _hideImage.SetActive(true);
              MUDialogs.Show("イベント開催期間外", "イベントの開催期間が終了しました。", () =>
        {
            MUGame.ChangeScene(MUSceneID.StoryTop, MUSceneTransitionType.QuickStar);
        }, "閉じる", null, null, null);

              completion();
          }
          else
          {
              // Boost items are enabled only for ranking events.
              _selectCastCanvas.BoostItemActive(_rendition.isRanking);
              // The series list is requested alongside and not waited on; its callback fills
              // _seriesList whenever it returns.
              CallCostumeMasterSeriesListDataApi(() => {  });
              // Order matters here: the NPC requests index into repertoireList, which is only set
              // by the repertoire response.
              CallRepertoireApi(() =>
                {
                    progress(0.1f);
                    CallNPCDataApi(() =>
                    {
                        progress(0.2f);
                        // Each canvas adds its requests to one shared list so everything loads as
                        // a single group.
                        var requests = new List<UUResources.IRequest>();

                        _topMenuCanvas.AddResource(requests);
                        _bgCanvas.AddResource(requests);
                        _uiCanvas.AddResourcesRequests(requests);
                        // Runs after CallNPCDataApi, so _npcDataList holds one singer per
                        // repertoire, and each singer needs at least one costume.
                        EarlyDrawActor();

                        // The group reports its own progress from 0 to 1, which is mapped into the
                        // remaining 0.2 to 1.0 range. For example, pv = 0.5 gives 0.2 + 0.4 = 0.6.
                        UUResources.RequestGroup.LoadGroup(requests.ToArray(),
                            (UUResources.Result<UnityEngine.Object> result) =>
                            {
                                _actorCanvas.SetPerformer(_topMenuCanvas.logData);
                                _topMenuCanvas.Init(_stageIconList);
                                string npcName = string.Empty;
                                // A non-zero repertoireId in logData marks an earlier play record;
                                // its singer decides which NPC name is shown first.
                                if (_topMenuCanvas.logData.repertoireId != 0)
                                {
                                    string serchID = string.Empty;
                                    // serchID ends as the singerId of a loaded NPC equal to
                                    // logData.singerId, or stays empty if none matches. The outer
                                    // loop's element does not affect the result.
                                    foreach (var repertoire in _topMenuCanvas.repertoireList)
                                    {
                                        foreach (var npc in _npcDataList)
                                        {
                                            if (npc.singerId == _topMenuCanvas.logData.singerId.ToString())
                                            {
                                                serchID = npc.singerId;
                                            }
                                        }
                                    }

                                    foreach (var npc in _npcDataList)
                                    {
                                        if (npc.singerId == serchID)
                                        {
                                            npcName = npc.singerOwnerName;
                                        }
                                    }

                                    // No loaded NPC matched the logged singer, so the name falls
                                    // back to the first repertoire's singer, as in the no-log
                                    // case.
                                    if (serchID == string.Empty)
                                    {
                                        npcName = GetNPCData(_topMenuCanvas.repertoireList[0].singerList).singerOwnerName;
                                    }                                   
                                }
                                else
                                {
                                    npcName = GetNPCData(_topMenuCanvas.repertoireList[0].singerList).singerOwnerName;
                                }

                                // completion is called only after the top menu finishes its move,
                                // so the scene is not reported ready before then.
                                _topMenuCanvas.FinishMoveAction(true ,()=> 
                                {
                                    _uiCanvas.UpdateSceneLabel("Top");
                                    completion();

                                    Debug.Log(_actorCanvas.GetPerformerId());

                                }, npcName);
                            },
                            (float pv) => { progress(0.2f + (pv * 0.8f)); });
                    });
                });
          }
      });

        // These lines are outside the info callback, so they run once CallEventInfoApi returns,
        // without waiting for its response. They reset the transition state and show the top menu.
        _isChangeAction = false;
        _currentCanvas = MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU;
        ShowCanvas(_topMenuCanvas);
    }

    /// <summary>
    /// アイテム切り替えによってNPCのチェンジ処理により
    /// キャラクターの画像がロードされていないのでぬるぽが発生するため、事前読み込みをする。
    /// </summary>
    void EarlyDrawActor()
    {
        foreach (var npc in _npcDataList)
        {
            _actorCanvas.EarlyDrawActor(npc.costumes[0]);
        }

    }

    /// <summary>
    /// Linear search that returns the first NPC whose singerId equals id, or null when none does.
    /// Most callers use the result directly, so the singer must already be loaded.
    /// </summary>
    MUSelectPerformanceJWData.PlayNPCSingerData GetNPCData(string id)
    {
        foreach(MUSelectPerformanceJWData.PlayNPCSingerData data in _npcDataList)
        {
            if (data.singerId == id)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Starts a fresh NPC list and fetches singers one repertoire at a time, requesting each
    /// singer's costume master data before moving on. With three repertoires: fetch 0 and its
    /// costumes, then 1, then 2, after which Count 3 equals 3 and completion runs. repertoireList
    /// must be non-empty, and each singerList must parse as an int.
    /// </summary>
    void CallNPCDataApi(System.Action completion)
    {
        _isApiConnecting = true;
        _npcDataList = new List<MUSelectPerformanceJWData.PlayNPCSingerData>();

        // The list was just reset, so Count is 0 and this asks for the first repertoire's singer.
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
                new Weltavan.ServerApi.SApis.Play.SingerList(int.Parse(_topMenuCanvas.repertoireList[_npcDataList.Count].singerList), (UUServerApi.IApi api, UUServerApi.Response responce) => {
                    PRITALIX.JWDataList<MUSelectPerformanceJWData.PlayNPCSingerData> data = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUSelectPerformanceJWData.PlayNPCSingerData>>(PRITALIX.SafeValue.AsDictionary(responce.data), "list");
                    // Only the first element of the response list is kept, so each round adds one
                    // NPC.
                    _npcDataList.Add(data[0]);
                })
            },
            () => {
                _isApiConnecting = false;
                // The last entry is the singer just added.
                List<int> costume =  _npcDataList[_npcDataList.Count - 1].costumes;
                CallCostumeMasterDataApi(costume, () => { 
                    // The list grows by one each round, so the chain ends once every repertoire
                    // has its singer.
                    if(_npcDataList.Count == _topMenuCanvas.repertoireList.Count)
                    {
                        completion();
                    }
                    else
                    {
                        CallNPCDataApi(int.Parse(_topMenuCanvas.repertoireList[_npcDataList.Count].singerList), completion);
                    }
                });
            });
    }


    /// <summary>
    /// Same step as the parameterless overload, but for a given singer id and without resetting
    /// _npcDataList. It appends to the list the chain is building, so that list must already exist.
    /// </summary>
    void CallNPCDataApi(int id, System.Action completion)
    {
        _isApiConnecting = true;

        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
                new Weltavan.ServerApi.SApis.Play.SingerList(id, (UUServerApi.IApi api, UUServerApi.Response responce) => {
                    PRITALIX.JWDataList<MUSelectPerformanceJWData.PlayNPCSingerData> data = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUSelectPerformanceJWData.PlayNPCSingerData>>(PRITALIX.SafeValue.AsDictionary(responce.data), "list");
                    _npcDataList.Add(data[0]);
                })
            },
            () => {
                _isApiConnecting = false;
                List<int> costume =  _npcDataList[_npcDataList.Count - 1].costumes;
                CallCostumeMasterDataApi(costume, () => { 
                    if(_npcDataList.Count == _topMenuCanvas.repertoireList.Count)
                    {
                        completion();
                    }
                    else
                    {
                        // The next repertoire index equals the current Count.
                        CallNPCDataApi(int.Parse(_topMenuCanvas.repertoireList[_npcDataList.Count].singerList), completion);
                    }
                });
            });
    }

    
    /// <summary>
    /// The response is not read; this only waits for the costume master request for these ids to
    /// finish, then clears the busy flag and continues.
    /// </summary>
    void CallCostumeMasterDataApi(List<int> ids, System.Action completion)
    {
        _isApiConnecting = true;

        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[] {
                new Weltavan.ServerApi.SApis.Costume.MasterList(ids, (UUServerApi.IApi api, UUServerApi.Response responce) => {
                })
            },
            () => {
                _isApiConnecting = false;
                completion();
            });
    }

    /// <summary>
    /// Sends an empty send-data object and stores the "result" entry of the response in
    /// _seriesList.
    /// </summary>
    void CallCostumeMasterSeriesListDataApi(System.Action completion)
    {
        _isApiConnecting = true;

        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[] {
                new Weltavan.ServerApi.SApis.MUServerApisEditCostume.MasterSeriesList(new MUCostumeSettingJWData.CostumeSettingSeriesListSendData(), (UUServerApi.IApi api, UUServerApi.Response responce) => {
                    _seriesList = PRITALIX.JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(PRITALIX.SafeValue.AsDictionary(responce.data), "result");
                })
            },
            () => {
                _isApiConnecting = false;
                completion();
            });

    }

    /// <summary>
    /// The Event.List response feeds the top menu directly: the repertoire list, the last play log
    /// and the NPC singer names. The event special list is read separately under "eventSpecial".
    /// </summary>
    void CallRepertoireApi(System.Action completion)
    {
        _isApiConnecting = true;

        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[] {
                new Weltavan.ServerApi.SApis.Play.Event.List((UUServerApi.IApi api, UUServerApi.Response responce) => {
                    MUSelectPerformanceJWData.RepertoireListData repertoire = PRITALIX.JWData.Create<MUSelectPerformanceJWData.RepertoireListData>(responce.data);
                    _topMenuCanvas.repertoireList = repertoire.repertoireList;
                    _topMenuCanvas.logData = repertoire.logData;
                    _topMenuCanvas.SetUpNPCSingerName();

                    _eventSpecialList  = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUSelectPerformanceJWData.EventSpecialData>>(PRITALIX.SafeValue.AsDictionary(responce.data), "eventSpecial");
                })
            },
            () => {
                _isApiConnecting = false;
                completion();
            });
    }

    /// <summary>
    /// Leaves _isApiConnecting untouched. Code 0 stores the event period and code 1011 clears it;
    /// any other code leaves _rendition as it was. completion runs in every case.
    /// </summary>
    void CallEventInfoApi(System.Action completion)
    {

        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[] {
                new Weltavan.ServerApi.SApis.Play.Event.Info((UUServerApi.IApi api, UUServerApi.Response responce) => {
                    if (responce.code == 0)
                    {
                        _rendition = PRITALIX.JWData.Create<MUSelectPerformanceJWData.EventRenditionData>(responce.data);
                    }
                    else if (responce.code == 1011)
                    {
                        _rendition = null;
                    }


                })
            },
            () => {
                completion();
            });
    }

    /// <summary>
    /// Polls the static change flag each frame, so requests from static callers, which cannot start
    /// coroutines, run as a coroutine on this component.
    /// </summary>
    void Update()
    {
        if (!_isChangeAction)
        {
            return;
        }

        StartCoroutine(coChangeCanvas(_action));
    }


    /// <summary>
    /// Action run mid-transition, after the canvases swap; static because ChangeCanvasAction is
    /// static.
    /// </summary>
    private static System.Action _action;

    /// <summary>
    /// Only records the request; the transition starts on the next Update. A second call before
    /// then replaces both the target and the action, so only the last request runs.
    /// </summary>
    public static void ChangeCanvasAction(MUSTORY_EVENT_CHANGE_CANVAS c, System.Action a = null)
    {
        _setCanvas = c;
        _isChangeAction = true;
        _action = null;
        _action = a;
    }

    /// <summary>
    /// Maps an enum value to its serialized canvas; Length and other values give null.
    /// </summary>
    MUBaseCanvas GetCanvas(MUSTORY_EVENT_CHANGE_CANVAS c)
    {
        switch (c)
        {
            case MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU:
                return _topMenuCanvas;
            case MUSTORY_EVENT_CHANGE_CANVAS.SELECT_CAST:
                return _selectCastCanvas;
            default:
                return null;
        }
    }

    /// <summary>
    /// Shows the canvas for _setCanvas; a null mapping leaves the active canvases as they are.
    /// </summary>
    void ChangeCanvas()
    {
        MUBaseCanvas canvas = GetCanvas(_setCanvas);

        if (canvas == null)
        {
            return;
        }

        ShowCanvas(canvas);
    }

    /// <summary>
    /// Canvases are compared by canvasName, not by reference, so every list entry sharing the
    /// target's name stays active.
    /// </summary>
    void ShowCanvas(MUBaseCanvas target)
    {
        foreach (MUBaseCanvas canvas in _changeCanvasList)
        {
            canvas.gameObject.SetActive(canvas.canvasName == target.canvasName);
        }
    }

    /// <summary>
    /// Clearing the flag first keeps Update from starting another copy on the next frame. Both
    /// handled targets run the same transition; any other value ends with no change.
    /// </summary>
    IEnumerator coChangeCanvas(System.Action action = null)
    {
        // 現在のキャンバスから次のキャンバスへ変更する

        _isChangeAction = false;

        switch (_setCanvas)
        {
            case MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU:
                yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas,action));
                break;
            case MUSTORY_EVENT_CHANGE_CANVAS.SELECT_CAST:
                yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, action));
                break;
        }
    }

    /// <summary>
    /// One full transition. Buttons on both canvases stay disabled throughout, so input cannot
    /// start another change midway.
    /// </summary>
    IEnumerator coChangeCanvasAction(MUSTORY_EVENT_CHANGE_CANVAS from_, MUSTORY_EVENT_CHANGE_CANVAS to_, System.Action action = null)
    {
        MUBaseCanvas current = GetCanvas(from_);
        MUBaseCanvas next = GetCanvas(to_);

        current.SetButtonEnable(false);
        next.SetButtonEnable(false);

        _uiCanvas.fadeImage.enabled = true;
        // Fades the overlay up over _defaultDelayTime, and the wait below lets it cover the screen
        // before the swap.
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 0.0f, 1.0f);

        yield return new WaitForSeconds(_defaultDelayTime);

        // The old canvas is hidden by alpha, and ChangeCanvas also deactivates it.
        current.group.alpha = 0.0f;
        next.group.alpha = 1.0f;

        ChangeCanvas();

        // The caller's action runs after the new canvas is active, so it can set that canvas up
        // while the overlay still covers the screen.
        if (action != null)
        {
            action();
        }

        // Bookkeeping comes after the action, so the action still sees the old _currentCanvas.
        _prevCanvas = _currentCanvas;
        _currentCanvas = _setCanvas;

        // The overlay stays up while a request, or a wait started by the action, keeps the busy
        // flag set.
        while (_isApiConnecting)
        {
            yield return null;
        }

        Debug.Log("unk");

        // Fades back out over the same time, then hides the overlay and re-enables the buttons.
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 1.0f, 0.0f);

        yield return new WaitForSeconds(_defaultDelayTime);

        _uiCanvas.fadeImage.enabled = false;

        current.SetButtonEnable(true);
        next.SetButtonEnable(true);
    }


    /// <summary>
    /// Back button: from the top menu it leaves the scene; from cast selection it returns to the
    /// top menu and resets the actor display, label and background during the transition.
    /// </summary>
    public void OnPushReturn()
    {
        switch (_currentCanvas)
        {
            case MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU:
                MUGameManager.instance.GoBackToPrevScene();
                break;
            case MUSTORY_EVENT_CHANGE_CANVAS.SELECT_CAST:
                ChangeCanvasAction(MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU, () => 
                    {
                        _actorCanvas.SetShowActorMode(MUStoryEventActor.ShowMode.NONE, null);
                        _uiCanvas.UpdateSceneLabel("Top");
                        _bgCanvas.UpdateBG(MUStoryEventBackGround.TextureType.TOP);
                    });
                break;
        }

        return;
    }


    /// <summary>
    /// Requests the mission for the current repertoire and stage difficulty, then loads the reward
    /// icon and mission resources before showing the missions dialog.
    /// </summary>
    public void OnPushMusicMission()
    {
        MURepertoireMissionData musicMissionData = null;

        int id = _topMenuCanvas.GetMusicUnit().repertoire.repertoireMissionId;
        MUStageDifficulty.Type difficultyId = _topMenuCanvas.GetMusicUnit().currentStage.difficulty;

        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
                new Weltavan.ServerApi.SApis.Play.Mission(id, difficultyId, (UUServerApi.IApi api, UUServerApi.Response responce) => {
                    musicMissionData = PRITALIX.JWData.Create<MURepertoireMissionData>(responce.data);
                })
            },
            () => {

                // Runs after the request finishes and assumes its callback set musicMissionData
                // and that comboList has at least one entry.
                List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

                // The first combo reward's icon is loaded by combining "icon" with its resourceId
                // as a path.
                requests.Add(
                    new UUResources.Request<Texture2D>(
                        System.IO.Path.Combine("icon", musicMissionData.missionDataList.comboList[0].reward.resourceId),
                        (UUResources.Result<Texture2D> result) => { }
                    )
                );

                musicMissionData.missionDataList.AddResourcesRequests(requests);

                // The dialog opens only after the whole group has loaded; the result itself is not
                // inspected.
                UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) =>
                    {
                        MUDialogs.ShowSongMissions(musicMissionData.missionDataList, null);
                    });
            });



    }

    /// <summary>
    /// Switches to cast selection. The action sets the label, performer, status window, actor
    /// layout and background while the overlay covers the screen.
    /// </summary>
    public void OnPushSelectMusic()
    {

        Debug.Log(_topMenuCanvas.GetMusicUnit().repertoire.music.stageList.Count);
        Debug.Log(_topMenuCanvas.GetMusicUnit().currentStage.musicId);

        ChangeCanvasAction(MUSTORY_EVENT_CHANGE_CANVAS.SELECT_CAST, () =>
        {
            _uiCanvas.UpdateSceneLabel("SelectCast");
            Debug.Log(GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes.Count);

            _actorCanvas.SetPerformerAppearance(_topMenuCanvas.GetMusicUnit().repertoire.GetPerformerList());

            _selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr, _eventSpecialList, GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList));


            // The actor layout follows the NPC's costume count: 3, 2 and 1 each have a mode, and
            // any other count leaves the mode unchanged.
            if (GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes.Count == 3)
            {


                _actorCanvas.SetShowActorMode(MUStoryEventActor.ShowMode.SELECT_CAST_THREE, () =>
                {
                    // Setting the busy flag holds the transition overlay, and coWaitReadCostume
                    // clears it after 0.5 s. This delays the fade-out only if SetShowActorMode
                    // calls back before coChangeCanvasAction reaches its wait loop.
                    _isApiConnecting = true;
                    StartCoroutine(coWaitReadCostume(0.5f, () => _isApiConnecting = false));
                });

            }
            else if (GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes.Count == 2)
            {
                _actorCanvas.SetShowActorMode(MUStoryEventActor.ShowMode.SELECT_CAST_TWO, () =>
                {
                    _isApiConnecting = true;
                    StartCoroutine(coWaitReadCostume(0.5f, () => _isApiConnecting = false));
                });
            }
            else if (GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes.Count == 1)
            {
                _actorCanvas.SetShowActorMode(MUStoryEventActor.ShowMode.SELECT_CAST, () =>
                {
                    _isApiConnecting = true;
                    StartCoroutine(coWaitReadCostume(0.5f, () => _isApiConnecting = false));
                });
            }

            _bgCanvas.UpdateBG(MUStoryEventBackGround.TextureType.CAST);
        });




    }

    /// <summary>
    /// Waits waitTime seconds, then runs completion once.
    /// </summary>
    IEnumerator coWaitReadCostume(float waitTime, System.Action completion)
    {
        yield return new WaitForSeconds(waitTime);
        completion();
    }

    /// <summary>
    /// Passes the current NPC's costume id list to the actor canvas.
    /// </summary>
    public void OnPushEarlyUpdateActor()
    {
        _actorCanvas.SetEvent3Singer(GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes);
    }

    /// <summary>
    /// Opens the performer dialog, which fills the selection list when shown. "決定" applies the
    /// chosen appearance and refreshes the status window, and "戻る" only hides the selection.
    /// </summary>
    public void OnPushSelectCastActor()
    {
        MUCastSelectDialog.GetContentDialog(false).ShowWithButton(
             "パフォーマー選択",
             () =>
             {
                 // A zero eventRenditionId limits the choice to the current singer.
                 if (_topMenuCanvas.GetMusicUnit().repertoire.eventRenditionId == 0) {
                     List<int> appearanceId = new List<int>() { _actorCanvas.GetSingerId() };
                     _castSelectCanvas.SetDrawMode(true, appearanceId, _actorCanvas.GetPerformerId());
                 }
                 else {
                     // Otherwise the candidates are ids 1 to 8 minus the repertoire's performers;
                     // performers {2, 5} leave {1, 3, 4, 6, 7, 8}. Remove drops only the first
                     // occurrence and ignores ids not in the list.
                     List<int> appearanceId = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
                     foreach(int id in _topMenuCanvas.GetMusicUnit().repertoire.GetPerformerList())
                     {
                         appearanceId.Remove(id);
                     }

                     _castSelectCanvas.SetDrawMode(true, appearanceId, _actorCanvas.GetPerformerId());
                 }

             },
             () =>
             {
                _actorCanvas.SetPerformerAppearance(_castSelectCanvas.GetAppearance());
                _selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr, _eventSpecialList, GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList));
                _castSelectCanvas.SetDrawMode(false, null);
             },
             "決定",
             () =>
             {
                 _castSelectCanvas.SetDrawMode(false, null);
             },
             "戻る",
             null);
     }

    /// <summary>
    /// Status detail for the current performer, built from the loaded series list and the
    /// repertoire's star attribute.
    /// </summary>
    public void OnPushShowStatusDetailButton()
    {
        MUSelectPerformanceDialogs.ShowStatusDetail(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
    }

    public void OnPushBoostItem()
    {
        MUSelectPerformanceDialogs.ShowBoostItem();
    }


    /// <summary>
    /// The start dialog receives action and decides when to run it; startData is created up front
    /// and filled inside it.
    /// </summary>
    public void OnPushSelectCastButton()
    {
        MUACStartData startData = new MUACStartData();

        System.Action action = () => {
            // Tickets must be at least the stage cost, so an equal count is enough. Otherwise a
            // dialog offers the ticket shop.
            if (MUGameManager.instance.ownUserData.ticket >= _topMenuCanvas.GetMusicUnit().currentStage.cost)
            {
                MUActorData actor = MUGameManager.instance.ownUserData.GetActorData(_actorCanvas.GetPerformerId());
                List<MUCostumeData> costumeDatas = new List<MUCostumeData>();
                foreach (int costume in actor.costumes)
                {
                    costumeDatas.Add(MUGameManager.instance.ownUserData.costumes.AtId(costume));
                }
                MUCostumeSettingJWData.CostumeSettingSeriesListInfo costumeSeries = null;
                // A series is looked up only when the performer wears exactly two costumes from
                // the same series; the last matching entry in _seriesList wins, and otherwise null
                // is passed.
                if (costumeDatas.Count == 2 && costumeDatas[0].seriesid == costumeDatas[1].seriesid)
                {
                    foreach (var series in _seriesList.result)
                    {
                        if (series.costumeseriesid == costumeDatas[0].seriesid)
                        {
                            costumeSeries = series;
                        }
                    }
                }
                // Performer stats combine actor, costumes, series and the repertoire's star
                // attribute; only rhythm, technique, physical and charisma are copied into
                // startData below.
                MUOutputStatus.Status performerStatus = new MUOutputStatus.Status(actor, actor.costumes, costumeSeries, _topMenuCanvas.GetMusicUnit().repertoire.starAttr, null);

                // Singer fields come from the current repertoire's NPC. Its singerId is a string
                // there and is parsed back to an int.
                startData.singerType = GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).singerType;
                startData.singerId = int.Parse(GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).singerId);
                // The stage name is the id of the first stage resource.
                startData.stageName = _topMenuCanvas.GetMusicUnit().currentStage.stageResourceList[0].resourceId;
                startData.singerOwnerRank = GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).singerOwnerRank;
                startData.singerOwnerName = GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).singerOwnerName;
                startData.singerOwnerId = GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).singerOwnerId;
                startData.actStatus = new MUActStatus()
                {
                    rhythm = performerStatus.rhythm,
                    technique = performerStatus.technique,
                    physical = performerStatus.physical,
                    charisma = performerStatus.charisma
                };
                startData.repertoireId = _topMenuCanvas.GetMusicUnit().repertoire.repertoireId;
                startData.difficulty = _topMenuCanvas.GetMusicUnit().currentStage.difficulty;
                startData.stageDisplayName = _topMenuCanvas.GetMusicUnit().repertoire.music.title;
                startData.isSingerFollowed = false;
                startData.eventRenditionId = _topMenuCanvas.GetMusicUnit().repertoire.eventRenditionId;
                startData.performerId = (MUChara.ID)_actorCanvas.GetPerformerId();

                // Runs only after every startData field above has been set.
                MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, startData, MUSceneTransitionType.ActionPart, true);
            }
            else {
                MUDialogs.Show("チケット不足", "チケットが不足しています", () =>
                {
                    MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket, null, "閉じる", null, null, null);
                }, "チケット購入へ", null, "閉じる", null);
            }
        };

        MUSelectPerformanceDialogs.ShowStart(_topMenuCanvas.GetMusicUnit(), action);

    }
}
