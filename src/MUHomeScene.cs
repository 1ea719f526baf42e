/*
 * Drives the home screen. SetupScene asks the server for the home voice situations and the home
 * data, and the home-data reply starts LoadLayout. LoadLayout loads a randomly chosen actor
 * layout, the studio model, the menu, any tutorial slide and friend-bonus icons. One frame later,
 * LoadResources loads the favourite character, shuffled other characters, their voices and the
 * banner images. Picking an actor, by tap or by menu button, hides the UI, moves the camera to
 * that actor and makes it wave, and going back restores everything. The On... handlers change
 * scene for _selectedActor's character.
 */
using UnityEngine;
using PRITALIX;

using System.Collections.Generic;

public class MUHomeScene : MUScene
{
    /// <summary>
    /// Returned by GetDialogRoot as the root object for this scene's dialogs.
    /// </summary>
    [SerializeField]
    private Canvas _uiDialog;

    [SerializeField]
    private MUHome3DController2 _3DController;

    /// <summary>
    /// Replaced in LoadLayout by the instantiated layout prefab, whose camera transforms, actor
    /// slots and onSelected event the rest of the scene uses.
    /// </summary>
    [SerializeField]
    private MUHomeActorLayout _currentLayout;

    /// <summary>
    /// Parent under which the studio model is instantiated.
    /// </summary>
    [SerializeField]
    private Transform _roomRoot;

    /// <summary>
    /// Shown when an actor gets focus and hidden again by the go-back action.
    /// </summary>
    [SerializeField]
    private MUHomeBalloonButton[] _balloonButtons;

    [SerializeField]
    private MUUIMenuRef _uiMenuRef;

    [SerializeField]
    private UUUIAlphaAnimationCanvasGroup _uiHeader;

    [SerializeField]
    private MUHomeUIUserStatus _userStatus;

    [SerializeField]
    MUUIBadge _missionNumberBadge;

    [SerializeField]
    MUUIBadge _presentNumberBadge;

    [SerializeField]
    MUUIBanner _banner;

    [SerializeField]
    private UUUIAlphaAnimationCanvasGroup _uiRight;

    /// <summary>
    /// Layout prefab names under "Home/ActorLayout/"; one is picked at random on each load, so the
    /// array needs at least one entry.
    /// </summary>
    [SerializeField]
    private string[] _layouts;

    /// <summary>
    /// Parsed from the home-data reply and may be null; the badges, the info check and the banner
    /// code all test it first.
    /// </summary>
    private MUHomeData _homeData;
    /// <summary>
    /// Sequence currently run by PlayMainAnim; kept so that starting a new one stops the old one
    /// first.
    /// </summary>
    private UUUpdate _mainAnim;
    /// <summary>
    /// Actor that has camera focus, or null when none; the scene-change handlers read its
    /// appearance.
    /// </summary>
    private MUHomeActor _selectedActor;
    private MUOwnUserData _playerData;
    /// <summary>
    /// Stays null when the voice situation list could not be built, and voice loading and playback
    /// are then skipped.
    /// </summary>
    private MUVoiceJWData.VoicePlayData _voicePlayData;




    protected override GameObject GetDialogRoot()
    {
        return _uiDialog.gameObject;
    }

    protected override void Awake()
    {
        base.Awake();

        // Menu buttons are matched by their GameObject name, which SelectActor uses as a character
        // key.
        this._uiMenuRef.onClickButton += (button) =>
        {
            this.SelectActor(button.transform.name);
        };
    }

    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {
        // Cached because LoadResources reads the favourite actor's id and appearances from it.
        this._playerData = MUGameManager.instance.ownUserData;

        // Both calls go out in one InvokeWWW. Only the home-data callback continues into
        // LoadLayout; the voice callback just stores _voicePlayData for the later voice requests.
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[]
            {
                new Weltavan.ServerApi.SApis.Voice.SituationList("home",
                    (api, responce) =>
                    {
                        var voiceSituationDataList = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData(responce.data);

                        if (voiceSituationDataList != null)
                            this._voicePlayData = MUVoiceJWData.VoicePlayData.GetPlayData(voiceSituationDataList);
                    }
                ),
                new Weltavan.ServerApi.SApis.User.HomeData(
                    (api, response) =>
                    {
                        this._homeData = JWData.Create<MUHomeData>(response.data);

                        if (this._homeData != null)
                        {
                            this._missionNumberBadge.number = this._homeData.mission;
                            this._presentNumberBadge.number = this._homeData.present;
                        }
                        // The status and the layout load happen even when the home data could not
                        // be parsed.
                        this._userStatus.UpdateStatus();
                        this.LoadLayout(progress, completion, data);
                    }
                ),
            }
        );
    }




    private void LoadLayout(System.Action<float> progress, System.Action completion, object data=null)
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
        // chosen.
        var layoutPath = this._layouts[Random.Range(0, this._layouts.Length)];
        var requests = new List<UUResources.IRequest>();

        // Adds requests for the home tutorial slide if it has not been displayed yet; the returned
        // slide is shown after loading.
        var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Home, requests);

        this._uiMenuRef.AddResourcesRequests(requests);

        requests.Add(new UUResources.Request<GameObject>(
            "Home/ActorLayout/" + layoutPath,
            (result) =>
            {
                if (result.asset != null)
                    this._currentLayout = this.transform.AddChild<MUHomeActorLayout>(result.asset);
            }
        ));
        requests.Add(new UUResources.Request<GameObject>(
            "model/mdl_home_studio",
            (result) =>
            {
                if (result.asset != null)
                    this._roomRoot.AddChild(result.asset);
            }
        ));

        // A login-bonus aggregate only comes in as the scene data; anything else, or null, leaves
        // homeSetupData null, and then no friend-bonus dialog appears.
        MULoginBonusJWData.AggregateResultResponce aggJWData = data as MULoginBonusJWData.AggregateResultResponce;
        MULoginBonusJWData.HomeSetupData homeSetupData = null;
        if (aggJWData != null)
        {
            homeSetupData = new MULoginBonusJWData.HomeSetupData();
            this.AddFriendBonusResourcesRequests(requests, aggJWData, homeSetupData);
        }
        

        // Runs after the tutorial slide, or at once when none was shown. The info dialog opens
        // when today's read flag is unset, or when the once-a-day option is off and the server
        // reports new info. Example: read today true, once-a-day false, newInfoFlg true gives the
        // dialog. Read today true with once-a-day true skips it and shows only the friend bonus.
        System.Action afterTutorialAction = (() =>
        {
            var isCheckOnceADay = MUStorageParam<MUConfigParam>.ReadIntBool("InfoOnceADay",false);
            var isReadedToday = MUStorageParam<MUConfigParam>.ReadIntBool("InfoOnceADayReaded",false);
            if (isReadedToday==false || ((isCheckOnceADay==false) && (this._homeData != null && this._homeData.newInfoFlg == true)))
            {
                this.ShowInfo(true, () =>
                {
                    //输入信息读后将flag设为true
                    MUStorageParam<MUConfigParam>.Write("InfoOnceADayReaded", true);
                    //屏蔽掉信息以后在显示好友bonus
                    if (homeSetupData != null)
                        MUDialogs.ShowFriendBonus(homeSetupData, null, null, null);
                });
            }
            else
            {
                //读取好友bonus
                if (homeSetupData != null)
                    MUDialogs.ShowFriendBonus(homeSetupData, null, null, null);               
            }
           
        });

        // Stage one. This callback can rely on _currentLayout because the layout request's
        // callback assigned it while the group loaded.
        UUResources.RequestGroup.LoadGroup(
            requests.ToArray(),
            (result) =>
            {
                this._3DController.onSelectedActor += this.OnSelectedActor;

                this._3DController.canRotation = true;
                this._3DController.canActorSelection = true;
                // The camera starts at the layout's first camera transform, so every layout needs
                // at least one.
                this._3DController.cameraTransform = this._currentLayout.cameraTransforms[0];

                // LoadResources is started one frame later, with a frame count of 1.
                UUExtEventDelegator.DelayActionWithFrameCount(
                    this,
                    () =>
                    {
                        this.LoadResources(
                            (pv) =>
                            {
                                // Maps stage two into 0.1 to 1.0; for example pv 0.5 reports 0.55.
                                progress(0.1f + pv * 0.9f);
                            },
                            () =>
                            {
                                // No banner pages were requested (no carousel URL passed the
                                // filter), so the banner is hidden.
                                if (this._banner.pageCount == 0)
                                {
                                    this._banner.SetActive(false);
                                }

                                // The scene reports itself ready before the tutorial, info and
                                // friend-bonus dialogs appear.
                                completion();
                                // When Show returns false no slide was shown, so the follow-up
                                // action runs directly.
                                if (!MUTutorialSlide.Show(tutorialSlide, afterTutorialAction))
                                {
                                    afterTutorialAction();
                                }
                            }
                        );
                    },
                    1
                );
            },
            (pv) =>
            {
                // Stage one fills progress from 0 to 0.1.
                progress(pv * 0.1f);
            },
            null,
            5
        );
    }

    /// <summary>
    /// Adds nothing when the voice data or this character's list is missing.
    /// </summary>
    private void AddVoiceResourcesRequests(List<UUResources.IRequest> requests, MUChara.ID id)
    {
        if (this._voicePlayData != null)
        {
            var dataList = this._voicePlayData.GetSTDataList(id);
            if (dataList != null)
            {
                dataList.AddResourcesRequests(requests);
            }
        }
    }

    /// <summary>
    /// The loaded appearance and motions are applied to the given layout actor once its request
    /// completes.
    /// </summary>
    private void AddActorResourcesRequests(List<UUResources.IRequest> requests, MUActorAppearances aap, MUHomeActor actor)
    {
        requests.Add(
            MUActor.GetLoadRequests(
                aap,
                actor.actSet,
                (code, ars, motions) =>
                {
                    actor.SetAppearance(ars, motions);
                }
            )
        );
    }

    public void LoadResources(System.Action<float> progress, System.Action completion)
    {
        // IDs 1 to 8 sit at indices 0 to 7, so removing index favoriteActorId-1 removes the
        // favourite. For example, favourite 3 removes index 2, which holds ID 3.
        var allList = new List<MUChara.ID>();

        // 全キャラIDを登録
        for (int i = 1; i <= 8; i++)
            allList.Add((MUChara.ID)i);

        // まず、お気に入りキャラをリストから抜く
        allList.RemoveAt((int)(_playerData.favoriteActorId - 1));

        // ランダムで他７キャラを投入
        var randList = new List<MUChara.ID>();
        // Each pass moves one randomly chosen remaining ID, which leaves randList as a random
        // order of the seven other characters.
        while (allList.Count > 0)
        {
            var index = Random.Range(0, allList.Count);
            randList.Add(allList[index]);
            allList.RemoveAt(index);
        }

        var requests = new List<UUResources.IRequest>();

        // お気に入りActorデータのリソースリクエストとボイスデータを用意
        this.AddActorResourcesRequests(requests, _playerData.favoriteActorAppearances, this._currentLayout.favoriteActor);
        this.AddVoiceResourcesRequests(requests, _playerData.favoriteActorId);

        // ランダムActorリスト分のリソースリクエストとボイスデータを用意
        int actorIndex = 0;

        // Stops once every otherActors slot is filled. With 5 slots, only the first 5 shuffled IDs
        // get models and voices.
        foreach (var rid in randList)
        {
            if (actorIndex >= this._currentLayout.otherActors.Length)
                break;
            this.AddActorResourcesRequests(requests, _playerData.GetActorAppearances(rid), this._currentLayout.otherActors[actorIndex]);
            this.AddVoiceResourcesRequests(requests, rid);
            actorIndex++;
        }
        var pagerinfo = new List<MUUIPager.PageInfo>();
        //set banners into ref list
        if (this._homeData != null && this._homeData.carousel.Count > 0)
        {
            // Entries whose imageUrl does not start with "http" (IndexOf equals 0) are dropped.
            // The banner gets requests only when at least one entry is left.
            foreach (var _carouselinfo in this._homeData.carousel)
            {
                // use http in public database only
                if (_carouselinfo.imageUrl.IndexOf("http") == 0)
                {
                    var t_carouselinfo = _carouselinfo;
                    pagerinfo.Add(new MUUIPager.PageInfo(t_carouselinfo.imageUrl, t_carouselinfo.category));
                }

            }
            if (pagerinfo.Count > 0)
            {
                this._banner.AddResourcesRequests(
                    pagerinfo,
                    requests
                );
            }
        }

        // The "home" group's completion ignores the result and reports done.
        UUResources.RequestGroup.LoadGroup(
            requests.ToArray(),
            (result) =>
            {
                completion();
            },
            (pv) =>
            {
                progress(pv);
            },
            "home",
            5
        );
    }

    /// <summary>
    /// Stops any running sequence, then steps the new one each frame via Loop until its Update
    /// returns false, and clears _mainAnim at that point.
    /// </summary>
    private void PlayMainAnim(UUUpdate uu)
    {
        UUUpdate.Stop(ref this._mainAnim);
        this._mainAnim = uu;
        UUExtEventDelegator.Loop(
            this,
            () =>
            {
                var ret = uu.Update(Time.deltaTime);
                if (ret == false)
                {
                    this._mainAnim = null;
                }
                return ret;
            }, true
        );
    }

    private void SelectActor(string key)
    {
        // The key is lowercased before the lookup; a missing character or actor means nothing
        // happens.
        var ei = MUChara.Infos[key.ToLower()];

        if (ei != null)
        {
            var actor = this._currentLayout.FindActor((int)ei.intValue);
            if (actor != null)
            {
                this.OnSelectedActor(actor);
            }
        }
    }


    /// <summary>
    /// Gives one actor camera focus. The camera position and direction, the actor's direction and
    /// motion, and the menu tab are captured so that onGoBack can put them back.
    /// </summary>
    public void OnSelectedActor(MUHomeActor acon)
    {
        // Selecting the actor that is already focused does nothing.
        if (this._selectedActor == acon)
            return;

        this._selectedActor = acon;

        // The UI stays locked until the camera move toward the actor finishes in the onSelected
        // sequence.
        MUGameManager.instance.LockUI();

        var cp = this._3DController.cameraPosition;
        var cd = this._3DController.cameraDirection;
        var ad = acon.actor.localDirection;
        var mt = acon.motion;
        var ti = this._uiMenuRef.uiMenu.tabIndex;

        // Declared before it is assigned so the lambda can remove itself from onGoBack and clear
        // itself.
        UnityEngine.Events.UnityAction onGoBack = null;

        onGoBack = () =>
        {
            MUGameManager.instance.LockUI();

            this._currentLayout.selectedPositionNo = 0;
            this._3DController.canRotation = true;
            this._3DController.canActorSelection = true;

            // Turns the actor back to its saved direction over 1.0.
            acon.RotateLocal(ad, 1.0f);
            foreach (var button in this._balloonButtons)
                button.Hide();

            // After 0.3 the camera returns to the saved position and direction and unlocks the UI
            // when done, and the saved motion and animator updates are restored.
            this.PlayMainAnim(UUUpdateQueues.New(
                new List<UUUpdate>
                {
                    UUUpdateWaitAction.New(
                        0.3f,
                        () =>
                        {
                            this._3DController.MoveCamera(
                                cp,
                                0.0f,
                                cd,
                                (finished) =>
                                {
                                    MUGameManager.instance.UnlockUI();
                                }
                            );
                            acon.motion = mt;
                            acon.hasAnimatorUpdate = true;
                        }
                    ),
                }
            ));

            // Removing the back listener and every 3D click listener keeps a later selection from
            // triggering this closure again.
            this._uiMenuRef.uiMenu.onGoBack.RemoveListener(onGoBack);
            this._3DController.onClick.RemoveAllListeners();
            this._uiMenuRef.uiMenu.SetActiveFooterCast(this._uiMenuRef.prefabMenuFooterCast, true);
            this._uiMenuRef.uiMenu.SetActiveFooter(true, true, null);
            this._uiMenuRef.uiMenu.tabIndex = ti;//これを上にあると表示し直すのでアニメーションを行く途中で割り込まれて変になる
            // The header, right panel and banner fade back in only if the go-back button's hide
            // animation finished.
            this._uiMenuRef.uiMenu.SetActiveGoBackButton(
                false,
                true,
                (finished) =>
                {
                    if (finished)
                    {
                        this._uiHeader.Fade(1.0f, 0.3f);
                        this._uiRight.Fade(1.0f, 0.3f);
                        this._banner.Show(0.3f);
                    }
                }
            );
            // Cleared so the same actor can be selected again.
            this._selectedActor = null;

            onGoBack = null;
        };

        // Rotation and picking stay off while an actor has focus.
        this._3DController.canRotation = false;
        this._3DController.canActorSelection = false;
        this._uiMenuRef.uiMenu.SetActiveFooter(
            false,
            true,
            (finished) =>
            {
                this._uiMenuRef.uiMenu.SetActiveFooterCast(null, true);
            }
        );
        // The go-back button, its listener and tap-to-go-back are attached only after the header
        // fade finishes, so an unfinished fade attaches none of them.
        this._uiHeader.Fade(
            0.0f,
            0.3f,
            (finished) =>
            {
                if (finished)
                {
                    this._uiMenuRef.uiMenu.SetActiveGoBackButton(true, true);
                    this._uiMenuRef.uiMenu.onGoBack.AddListener(onGoBack);
                    this._3DController.onClick.AddListener(() =>
                    {
                        MUGameManager.instance.SEPlayCancel();
                        onGoBack();
                    });
                }
            }
        );
        this._uiRight.Fade(0.0f, 0.3f);
        this._banner.Hide(0.3f);

        acon.PickAnimation();

        // Declared first so the handler can unsubscribe itself and run only once per selection.
        System.Action onSelected = null;

        onSelected = delegate ()
        {
            this._currentLayout.onSelected -= onSelected;

            // Captured before the facial and motion reset so the camera target comes from the
            // actor as it was selected.
            var target = acon.lookAtPosition;

            MUGameManager.instance.SEPlaySelect();

            onSelected = null;
            acon.hasAnimatorUpdate = false;
            acon.motion = MUActor.MotionID.Idle;
            acon.eye = MUActor.EyeType.Normal;
            acon.mouth = MUActor.MouthType.Normal;
            acon.emotion = MUActor.EmotionID.None;

            // Queue of three timed steps. After 0.1 the camera moves to the target and the actor
            // turns. After 0.5 the actor waves and smiles, the balloons show and a random voice
            // plays. After 0.6 the actor returns to idle with normal eyes.
            this.PlayMainAnim(
                UUUpdateQueues.New(
                    new List<UUUpdate>
                    {
                        UUUpdateWaitAction.New(
                            0.1f,
                            () =>
                            {
                                this._3DController.MoveCamera(
                                    target,
                                    4.0f,
                                    (finished) =>
                                    {
                                        MUGameManager.instance.UnlockUI();
                                    }
                                );
                                // cp - target points from the actor's look-at point toward the
                                // saved camera position, so the actor turns toward the viewer.
                                acon.Rotate(cp - target, 0.5f);
                            }
                        ),
                        UUUpdateWaitAction.New(
                            0.5f,
                            () =>
                            {
                                acon.motion = MUActor.MotionID.WaveHands;
                                acon.eye = MUActor.EyeType.Smile;
                                foreach (var button in this._balloonButtons)
                                {
                                    button.Show();
                                }
                                if (this._voicePlayData != null)
                                {
                                    this._voicePlayData.Play(acon.charaId, MUVoiceJWData.SituationType.Random);
                                }
                            }
                        ),
                        UUUpdateWaitAction.New(
                            0.6f,
                            () =>
                            {
                                acon.motion = MUActor.MotionID.Idle;
                                acon.eye = MUActor.EyeType.Normal;
                            }
                        ),
                    }
                )
            );
        };

        // The handler is subscribed before the position is set, so it is in place whenever the
        // layout raises onSelected afterwards.
        this._currentLayout.onSelected += onSelected;
        this._currentLayout.selectedPositionNo = acon.positionNo;
    }

    /// <summary>
    /// This and the handlers below read _selectedActor.appearance.chara, so they expect an actor to
    /// have focus.
    /// </summary>
    public void OnCharacterStory()
    {
        var bundle = new MUCharacterStoryManager.SetupData
        {
            characterID = _selectedActor.appearance.chara,
        };

        MUGame.ChangeScene(MUSceneID.CharacterStory, bundle, MUSceneTransitionType.QuickStar);
    }
    public void OnMission()
    {
        MUGame.ChangeScene(MUSceneID.Mission, MUSceneTransitionType.Fade);
    }
    public void OnPresent()
    {
        MUPresentDialog.ShowPresentListDialog(null);
    }
    public void OnProfile()
    {
        MUCastListManager.SetupData bundle = new MUCastListManager.SetupData();
        bundle.characterId = _selectedActor.appearance.chara;
        bundle.showCanvas = MUCastListManager.MUCastList_CHANGE_CANVAS.SELECT_CAST;
        MUGame.ChangeScene(MUSceneID.CharacterStatus, bundle, MUSceneTransitionType.QuickStar);
    }
    public void OnTraining()
    {
        MUGame.ChangeScene(MUSceneID.Training, _selectedActor.appearance.chara, MUSceneTransitionType.QuickStar);
    }
    public void OnChangeCostume()
    {
        MUGame.ChangeScene(MUSceneID.EditCostume, _selectedActor.appearance.chara, MUSceneTransitionType.QuickStar);
    }
    public void OnStrengthenCostume()
    {
        MUGame.ChangeScene(MUSceneID.CostumeReinforce, _selectedActor.appearance.chara, MUSceneTransitionType.QuickStar);
    }
    public void OnCreateCostume()
    {
        MUMakeCostumeManager.SetupData bundle = new MUMakeCostumeManager.SetupData();
        bundle.actorId = _selectedActor.appearance.chara;
        bundle.showCanvas = MUMakeCostumeManager.MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME;
        MUGame.ChangeScene(MUSceneID.MakeCostume, bundle, MUSceneTransitionType.QuickStar);
    }

    /// <summary>
    /// The manual info button shows no once-a-day checkbox and passes no follow-up action.
    /// </summary>
    public void OnInfo()
    {
        this.ShowInfo(false,null);
    }

    /// <summary>
    /// Fetches the "info" page. On code 0 it shows the page's url in a content dialog, and closing
    /// with the button saves the checkbox state under "InfoOnceADay". On any other code no dialog
    /// opens and completion is never called.
    /// </summary>
    private void ShowInfo(bool showCheckBox,System.Action completion)
    {
        MUServerApi.instance.InvokeWWW(
            new Weltavan.ServerApi.SApis.Page("info",
                (api, result) =>
                {
                    if (result.code == 0)
                    {
                        MUDCInfo infoContent = MUDCInfo.GetContent();
                        infoContent.SetContent(PRITALIX.SafeValue.GetString(result.data as System.Collections.IDictionary, "url"), showCheckBox, MUStorageParam<MUConfigParam>.ReadIntBool("InfoOnceADay", false));
                        MUContentDialog dialog = MUContentDialog.GetContentDialog(false, true);

                        dialog.ShowWithButton("お知らせ", infoContent, () =>
                        {
                            MUStorageParam<MUConfigParam>.Write("InfoOnceADay", infoContent.isCheckedOnceADay);
                        }, "閉じる",null,null,completion);
                    }
                }
            )
        );
    }

    public void OnHowto()
    {
        MUServerApi.instance.InvokeWWW(
            new Weltavan.ServerApi.SApis.Tips.List(
                (api, result) =>
                {
                    if (result.code == 0)
                    {
                        // Builds the tips from the "list" entry of the reply and shows them only
                        // when the call returned code 0.
                        var howtolist = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUDCHowtoItemView.HowtoInfo>>(result.data as System.Collections.IDictionary, "list");
                        MUDCHowto.Show(howtolist);
                    }
                }
            )
        );
    }

    /// <summary>
    /// Makes one list item per play-bonus entry and requests its icon from "icon" combined with
    /// "emblem_0" plus the actor id, so actor 3 loads "emblem_03". An icon is set only on Success.
    /// The group's completion fills setup only after all icon requests finish.
    /// </summary>
    private void AddFriendBonusResourcesRequests(List<UUResources.IRequest> requests,MULoginBonusJWData.AggregateResultResponce data, MULoginBonusJWData.HomeSetupData setup)
    {
  
        List<UUResources.IRequest> iconrequests = new List<UUResources.IRequest>();
        List<MUUIListItemView.Info> iteminfo  = new List<MUUIListItemView.Info>();
        foreach (var itemdata in data.playbonuslist)
        {
            MUFriendBonusListItem.FriendBonusListItemInfo item = new MUFriendBonusListItem.FriendBonusListItemInfo();
            item.actorid = itemdata.actorid;
            item.favcount = itemdata.popularity;
            item.favplus = itemdata.getPopularity;
            iconrequests.Add(new UUResources.Request<Texture2D>(
                System.IO.Path.Combine("icon", "emblem_0" + itemdata.actorid),
                (result) => {

                    if (result.code == UUResources.ResultCode.Success)
                        item.actoricon = result.asset.ToSprite();
                }
            ));
            iteminfo.Add(item);
        }
        requests.Add(new UUResources.RequestGroup(iconrequests.ToArray(),
            (result) => {

                setup.arr = data;
                setup.iteminfo = iteminfo;
            }, (pv) => {}));   
    }
}
