/*
 * Runs the waiting room scene. Setup loads the actor list, then the current actor's voice and
 * music lists, then the room model, UI resources and every listed audio clip as one group,
 * reporting progress along the way. After setup the scene moves between a Top view and the Voice
 * or Music list views; each change swings the 3D camera, and _isMove blocks further view changes
 * and actor actions until the camera callback clears it. Changing cast moves the actor and reloads
 * the sound data and clips for the new actor, with the buttons hidden until that load finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MUWaitingRoomJWData;
using PRITALIX;

public class MUWaitingRoomManager : MUScene
{
    /// <summary>
    /// Top is the free view with buttons shown; Voice and Music each have their own list window.
    /// </summary>
    public enum ViewStatus
    {
        Top = 0,
        Voice,
        Music,
        Length,
    }

    [SerializeField]
    private MUWaitingRoomUIMenu _uiCanvas;

    [SerializeField]
    private MUWaitingRoom3D _3dCanvas;

    [SerializeField]
    private Transform _roomRoot;

    [SerializeField]
    private List<GameObject> _buttonList;

    /// <summary>
    /// Sound data for the current actor, replaced whole by each GetSoundDataApi response; its clips
    /// are filled in afterwards by the requests from AddSoundResourcesRequests.
    /// </summary>
    private MUWaitingRoomJWData.SoundData _soundData;
    private JWDataList<ActorList> _actorInfoList;
    
    private ViewStatus _viewStatus;

    private AudioClip _defaultClip;

    private ViewStatus _prevStatus;

    /// <summary>
    /// Actor id for which each list window was last built, so reopening a window for the same actor
    /// only shows it again; both start at 0, so the first open for any nonzero actor id builds the
    /// list.
    /// </summary>
    private int _prevActorVoiceId;
    private int _prevActorMusicId;

    /// <summary>
    /// True while a camera move runs; only that move's completion callback clears it.
    /// </summary>
    private bool _isMove;

    protected override GameObject GetDialogRoot()
    {
        return _uiCanvas.dialogRoot;
    }

    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // Setup always starts on actor 2, and the sound request below uses whatever id the 3D
        // canvas then reports.
        _3dCanvas.ChangeActor(2);
        _viewStatus = ViewStatus.Top;
        _prevStatus = _viewStatus;

        //ボーカロイドリスト取得
        ActorInfoListApi(() =>
        {
            progress(0.1f);
            //コスチュームのマスターデータ取得
            CostumeMasterDataApi(() =>
            {
                progress(0.2f);

                GetSoundDataApi(_3dCanvas.GetActorId(), () =>
                {
                    progress(0.3f);

                    // UI resources, every clip and the room model go into one list so a single
                    // load group reports their combined progress.
                    var requests = new List<UUResources.IRequest>();

                    _uiCanvas.AddResourcesRequests(requests);
                    AddSoundResourcesRequests(requests);

                    // The room model is attached under _roomRoot only if it loaded; a missing
                    // asset is skipped without error.
                    requests.Add(new UUResources.Request<GameObject>("model/mdl_waitingroom", result =>
                    {
                        if (result.asset != null)
                        {
                            _roomRoot.AddChild(result.asset);
                        }

                    }, null));

                    UUResources.RequestGroup.LoadGroup(requests.ToArray(), result =>
                    {
                        _defaultClip = MUGameManager.instance.audioBGM.clip;
                        completion();

                    }, pv =>
                    {
                        // Group progress pv from 0 to 1 is mapped onto 0.2 to 1.0, so pv 0.5
                        // reports 0.6.
                        progress(0.2f + pv * 0.8f);

                    }, null, 5);
                });
            });
        });
    }

    /// <summary>
    /// The response handler parses the "result" object into _soundData; callers' completion reads
    /// _soundData, so it relies on that handler having run first.
    /// </summary>
    private void GetSoundDataApi(int actorId, Action completion)
    {
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.WaitingRoom.ActorRoomList(actorId, (api, responce) =>
        {
                _soundData = JWData.Create<MUWaitingRoomJWData.SoundData>(responce.data.AsDictionary(), "result");
        }), completion);
    }

    /// <summary>
    /// Used after a cast change: fetches the new actor's lists, then loads only their clips,
    /// without the UI or room resources.
    /// </summary>
    private void GetSoundDataApiAndLoadResources(int actorId, Action completion)
    {
        GetSoundDataApi(actorId, () =>
        {
            List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
            AddSoundResourcesRequests(requests);

            UUResources.RequestGroup.LoadGroup(requests.ToArray(), result =>
            {
                completion();
            }, null, null, 5);
        });
    }

    /// <summary>
    /// Adds one clip request per music and voice entry, at "music/" or "voice/" plus resourceId.
    /// Each result is matched back by comparing the loaded asset's name with resourceId, so every
    /// entry with that id, duplicates included, gets the same clip, and a failed load leaves clip
    /// null.
    /// </summary>
    private void AddSoundResourcesRequests(List<UUResources.IRequest> requests)
    {
        foreach(MusicData data in _soundData.musicList)
        {
            requests.Add(new UUResources.Request<AudioClip>("music/" + data.resourceId, result => 
            {
                foreach (MusicData dataB in _soundData.musicList)
                {
                    if(result.asset != null && dataB.resourceId == result.asset.name)
                    {
                        dataB.clip = result.asset;
                    }
                }
            }, null));
        }

        foreach (VoiceData data in _soundData.voiceList)
        {
            requests.Add(new UUResources.Request<AudioClip>("voice/" + data.resourceId, result =>
            {
                foreach (VoiceData dataB in _soundData.voiceList)
                {
                    if (result.asset != null && dataB.resourceId == result.asset.name)
                    {
                        dataB.clip = result.asset;
                    }
                }
            }, null));
        }
    }

    private void ActorInfoListApi(Action completion)
    {
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Actor.List((api, responce) =>
        {
                _actorInfoList = JWData.Create<JWDataList<ActorList>>(responce.data.AsDictionary(), "list");
        }), completion);
    }

    /// <summary>
    /// Calls completion straight away, so setup proceeds to the sound data request without any
    /// request of its own.
    /// </summary>
    private void CostumeMasterDataApi(Action completion)
    {
        completion();
    }    

    /// <summary>
    /// Ignored while a camera move runs. Voice and Music hide the buttons and turn the camera
    /// right; the list is rebuilt only if the actor changed since that window was last built,
    /// otherwise the existing window is shown again. _viewStatus switches at once, before the
    /// camera arrives.
    /// </summary>
    private void SetViewStatus(ViewStatus status)
    {
        if (_isMove) return;

        switch (status)
        {
            case ViewStatus.Top:
                
                ButtonsActive(true);
                _isMove = false;

                break;

            case ViewStatus.Voice:
                
                _isMove = true;
                ButtonsActive(false);

                _3dCanvas.LookCameraPosChange(MUWaitingRoom3D.LookPos.Right, () => { _isMove = false; });

                if(_prevActorVoiceId != _3dCanvas.GetActorId())
                {
                    _prevActorVoiceId = _3dCanvas.GetActorId();
                    _uiCanvas.CreateListView(ViewStatus.Voice, _soundData); 
                }
                else
                {
                    _uiCanvas.ShowWindow(ViewStatus.Voice);
                }

                break;

            case ViewStatus.Music:
                
                _isMove = true;
                ButtonsActive(false);

                _3dCanvas.LookCameraPosChange(MUWaitingRoom3D.LookPos.Right, () => { _isMove = false; });

                if (_prevActorMusicId != _3dCanvas.GetActorId())
                {
                    _prevActorMusicId = _3dCanvas.GetActorId();
                    _uiCanvas.CreateListView(ViewStatus.Music, _soundData);
                }
                else
                {
                    _uiCanvas.ShowWindow(ViewStatus.Music);
                }

                break;
        }

        _prevStatus = _viewStatus;

        _viewStatus = status;
    }

    private void ButtonsActive(bool isActive)
    {
        foreach (GameObject button in _buttonList)
        {
            button.SetActive(isActive);
        }
    }

    /// <summary>
    /// From Top, return goes to the previous scene, or to Home when GoBackToPrevScene returns
    /// false; from a list view it closes the list like the clear button.
    /// </summary>
    public void OnPushReturn()
    {
        switch (_viewStatus)
        {
            case ViewStatus.Top:
                if (!MUGameManager.instance.GoBackToPrevScene())
                {
                    MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar, true);
                }
                break;

            default:
                OnPushClearButton();
                break;
        }
    }

    public void OnPushClearButton()
    {
        if (_isMove) return;

        if (_viewStatus == ViewStatus.Voice)
        {
            _isMove = true;
            _uiCanvas.HideWindow(ViewStatus.Voice);
            // _isMove is cleared before SetViewStatus(Top) because SetViewStatus returns early
            // while it is set; Top then shows the buttons again.
            _3dCanvas.LookCameraPosChange(MUWaitingRoom3D.LookPos.Center, () => { _isMove = false; SetViewStatus(ViewStatus.Top); });
        }
        else if (_viewStatus == ViewStatus.Music)
        {
            _isMove = true;
            _uiCanvas.HideWindow(ViewStatus.Music);
            _3dCanvas.LookCameraPosChange(MUWaitingRoom3D.LookPos.Center, () => { _isMove = false; SetViewStatus(ViewStatus.Top); });
        }
    }

    /// <summary>
    /// Picking the current actor does nothing; otherwise the buttons stay hidden through the actor
    /// move and the sound reload, and come back only once the new clips have loaded.
    /// </summary>
    public void OnPushChangeCast()
    {
        _uiCanvas.OnPushChangeCast(_3dCanvas.GetActorId(), _actorInfoList, selectedId =>
        {
            if (selectedId == _3dCanvas.GetActorId())
            {
                return;
            }

            ButtonsActive(false);

            _3dCanvas.MoveActor(selectedId, () => 
            {
                GetSoundDataApiAndLoadResources(selectedId, () =>
                {
                    ButtonsActive(true);
                });
            });

        });
    }

    public void OnPushPlayVoice()
    {
        SetViewStatus(ViewStatus.Voice);
    }

    public void OnPushPlayMusic()
    {
        SetViewStatus(ViewStatus.Music);
    }

    public void OnPushActorAction()
    {
        // Actor actions run only in the Top view and only while the camera is still.
        if (_viewStatus == ViewStatus.Top && !_isMove)
        {
            _3dCanvas.RandomActorAction();
        }
    }
}
