using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRITALIX;

/// <summary>
/// MUServerへのアクセス処理を担うクラス
/// </summary>
public class MUMakeCostumeManager : MUScene
{
    #region CONST VAL
    /// <summary>
    /// Texture name for the costume-making button; SetupScene loads it from "ui/" plus this name
    /// and puts the sprite on _makeCostumeImage.
    /// </summary>
    const string _makeCostumeImageName = "ui_btn_make_costume";
    /// <summary>
    /// Texture name for the reinforce button, loaded the same way from "ui/" and put on
    /// _reinforceImage.
    /// </summary>
    const string _reinforceImageName = "ui_btn_reinforce";
    #endregion

    #region PUBLIC CLASS
    /// <summary>
    /// Optional argument of SetupScene. When it is given, actorId picks the character toggle whose
    /// list is built first and showCanvas becomes the opening canvas. When it is null, toggle 2 and
    /// TOP_MENU are used.
    /// </summary>
    public class SetupData
    {
        public int actorId;
        public MUMAKECOSTUME_CHANGE_CANVAS showCanvas;
    }
    #endregion

    #region ENUM
    /// <summary>
    /// Each value except Lenght maps to a canvas in GetCanvas. Lenght maps to null, so ChangeCanvas
    /// and coChangeCanvas do nothing for it.
    /// </summary>
    public enum MUMAKECOSTUME_CHANGE_CANVAS
    {
        TOP_MENU,           // トップメニュー
        CREATE_COSTUME,     // 制服作成画面
        Lenght,
    }
    #endregion

    #region VARIABLE
    // UI関係
    [SerializeField]
    MUMakeCostumeUIMenu _uiCanvas;                  // UICanvas
    [SerializeField]
    MUMakeCostumeBackGround _bgCanvas;              // BGCanvas
    /// <summary>
    /// Returned by GetCanvas for TOP_MENU.
    /// </summary>
    [SerializeField]
    MUMakeCostumeTopMenu _topMenuCanvas;            // トップメニューCanvas
    /// <summary>
    /// Returned by GetCanvas for CREATE_COSTUME. It also builds the costume item list and hands out
    /// the character toggles.
    /// </summary>
    [SerializeField]
    MUMakeCostumeCreateCostume _createCostumeCanvas;// 制服作成画面Canvas

    /// <summary>
    /// Adds its own resources to the request group built in SetupScene.
    /// </summary>
    [SerializeField]
    MUUILoadBackground _background;                 // Background
    /// <summary>
    /// Canvases that ShowCanvas switches on and off. A canvas that is not in this list is never
    /// activated or deactivated by a canvas change.
    /// </summary>
    [SerializeField]
    List<MUBaseCanvas> _changeCanvasList = null;    // 変形するCanvas

    /// <summary>
    /// Handed to the base scene through GetDialogRoot.
    /// </summary>
    [SerializeField]
    GameObject _dialogRoot;
    /// <summary>
    /// Completion prefab. It is instantiated far off to the side at x = 4000 and must carry
    /// MUCreateCostumeCompletionManager, because coShowPerformance reads that component without a
    /// null check.
    /// </summary>
    [SerializeField]
    GameObject _showPrefab = null;
    /// <summary>
    /// Scene cameras. They are switched off while the completion prefab is shown and switched back
    /// on before the closing fade.
    /// </summary>
    [SerializeField]
    List<Camera> _cameraList = null;

    /// <summary>
    /// Gets the sprite built from the "ui/" texture once the load group finishes.
    /// </summary>
    [SerializeField]
    UnityEngine.UI.Image _makeCostumeImage;
    [SerializeField]
    UnityEngine.UI.Image _reinforceImage;

    /// <summary>
    /// Seconds for each half of a canvas fade, so one switch takes about 0.4 s (0.2 s to cover, 0.2
    /// s to reveal).
    /// </summary>
    readonly float _defaultDelayTime = 0.2f;

    /// <summary>
    /// Toggle whose character list is shown. Its GameObject name parsed as an int is the character
    /// id used for the recipe lookup, the name lookup and the make request. It is null until the
    /// first OnPushRarityButton call.
    /// </summary>
    UnityEngine.UI.Toggle _currentToggle = null;
    /// <summary>
    /// Recipes grouped per character. SetupScene parses them only if still null. UpdateRecipeData
    /// replaces them each time it runs.
    /// </summary>
    MUMakeCostumeJWData.CostumeAllDataList _cosDataList = null;
    /// <summary>
    /// Costume master data for the ids found in the recipes. It is passed to CreateItemList
    /// together with _iconList.
    /// </summary>
    JWDataList<MUCostumeMasterData> _masterCostumeDataList = null;
    /// <summary>
    /// Sprites named after their texture assets. A failed load adds nothing, so the list can be
    /// shorter than the number of requests.
    /// </summary>
    List<Sprite> _iconList = null;

    /// <summary>
    /// Canvas now on screen. OnPushReturnButton reads it, ChangeCanvas updates it after a fade, and
    /// SetupScene sets it directly.
    /// </summary>
    public static MUMAKECOSTUME_CHANGE_CANVAS _currentCanvas;
    /// <summary>
    /// Target canvas, written by ChangeCanvasAction and read by coChangeCanvas.
    /// </summary>
    static MUMAKECOSTUME_CHANGE_CANVAS _setCanvas;
    /// <summary>
    /// Set by ChangeCanvasAction and cleared when the transition coroutine starts. SetupScene also
    /// clears it, so a request left over in this static state does not start a transition during
    /// setup.
    /// </summary>
    static bool _isChangeAction = false;
    /// <summary>
    /// Callback run mid-fade, while the overlay is opaque. A later ChangeCanvasAction call replaces
    /// it.
    /// </summary>
    static System.Action _action;

    Dictionary<MUVoiceJWData.VoiceSituationData, AudioClip> _voiceDic = null;
    #endregion

    #region PUBLIC METHOD
    protected override GameObject GetDialogRoot() { return _dialogRoot; }

    public override string bgmName { get { return "bgm_03"; } }

    /// <summary>
    /// 初期描画時に必要な情報をサーバーから取得
    /// </summary>
    /// <param name="data">初期化データ</param>
    /// <param name="progress">取得中経過通知(0～1:例0.5なら50%完了)</param>
    /// <param name="completion">取得後の通知</param>
    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {
        // Filled by the voice callback in the first batch and read in that batch's completion to
        // add voice resources. It stays null if no situation list or play data comes back.
        MUVoiceJWData.VoicePlayData voiceListData = null;
        MUUIActor2D actor2d = _uiCanvas.actor2d;

        // First stage: three API calls in one batch. Each callback reports 0.05, 0.1 or 0.15, and
        // the second lambda runs once the batch has finished.
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[]
            {
                // 作成可能制服リストを取得
                new Weltavan.ServerApi.SApis.MakeCostume.RecipeData((api, responce) =>
                {
                    progress(0.05f);
                    // Parsed only when still null, so a cached recipe list is reused on setup.
                    // Refreshes go through UpdateRecipeData instead.
                    if(_cosDataList == null)
                    {
                        _cosDataList = JWData.Create<MUMakeCostumeJWData.CostumeAllDataList>(responce.data);
                    }
                }),
                // マイアイテムを取得
                new Weltavan.ServerApi.SApis.MakeCostume.ItemData((api, response) =>
                {
                    progress(0.1f);
                    MUItemDataList ownItemDataList = JWData.Create<MUItemDataList>(response.data);
                    // Stores the owned items in shared user data. The icon loop in the completion
                    // lambda walks this collection.
                    MUGameManager.instance.ownUserData.SetItems(ownItemDataList.itemList);
                }),
                new Weltavan.ServerApi.SApis.Voice.SituationList("make_costume", (api, responce) =>
                {
                    progress(0.15f);
                    MUVoiceJWData.VoiceSituationDataList voiceSituationList = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData(responce.data);
                    if (voiceSituationList != null)
                    {
                        voiceListData = MUVoiceJWData.VoicePlayData.GetPlayData(voiceSituationList);
                        if (voiceListData != null)
                        {
                            // Gives the 2D actor the voice entries for MUChara.ID.Kate, which
                            // StartScene later plays.
                            actor2d.voicePlayData = voiceListData.GetSTDataList(MUChara.ID.Kate);
                        }
                    }
                })
            },
            () =>
            {
                // ローカルリクエストリストの作成
                _iconList = new List<Sprite>();
                // Every resource for the scene is gathered here and loaded as a single group only
                // after the master data arrives.
                List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
                foreach (MUItemData item in MUGameManager.instance.ownUserData.items)
                {
                    // Items with an empty resourceId get no icon request.
                    if(item.resourceId.Length == 0)
                    {
                        continue;
                    }
                    requests.Add(
                        new UUResources.Request<Texture2D>(
                            System.IO.Path.Combine("icon", item.resourceId),
                            r =>
                            {
                                // Only successful loads become sprites. Failures are skipped
                                // silently.
                                if(r.code == UUResources.ResultCode.Success)
                                {
                                    Vector2 textureSize = new Vector2(r.asset.width, r.asset.height);
                                    // Sprite covering the whole texture with its pivot at the
                                    // centre (Vector2.one / 2 = 0.5, 0.5). The asset name is
                                    // copied so sprites can later be matched by name.
                                    Sprite spriteTmp = Sprite.Create(r.asset, new Rect(Vector2.zero,textureSize),Vector2.one / 2);
                                    spriteTmp.name = r.asset.name;
                                    _iconList.Add(spriteTmp);
                                }
                            }));
                }
                // 制服アイコンの取得
                List<int> costumeIdList = new List<int>();
                // Deduplicates ids across all characters. For example, two recipes sharing
                // resourceId "101" produce one icon request, and costumeIdList later goes to the
                // MasterList request.
                List<string> resoruceIdList = new List<string>();
                foreach (MUMakeCostumeJWData.CostumeDataList cosInfo in _cosDataList.costumeDataList)
                {
                    foreach(MUMakeCostumeJWData.MakeCostumeData costumeData in cosInfo.costumeList)
                    {
                        if(!resoruceIdList.Contains(costumeData.resourceId))
                        {
                            resoruceIdList.Add(costumeData.resourceId);
                        }
                        if(!costumeIdList.Contains(costumeData.costumeId))
                        {
                            costumeIdList.Add(costumeData.costumeId);
                        }
                    }
                }
                // Unlike the icon requests, the two button-image callbacks use r.asset without
                // checking the result code.
                requests.Add(
                    new UUResources.Request<Texture2D>(
                        "ui/" + _makeCostumeImageName,
                        r =>
                        {
                            Vector2 textureSize = new Vector2(r.asset.width, r.asset.height);
                            Sprite spriteTmp = Sprite.Create(r.asset, new Rect(Vector2.zero, textureSize), Vector2.one / 2);
                            spriteTmp.name = r.asset.name;
                            _makeCostumeImage.sprite = spriteTmp;
                        }));
                requests.Add(
                    new UUResources.Request<Texture2D>(
                        "ui/" + _reinforceImageName,
                        r =>
                        {
                            Vector2 textureSize = new Vector2(r.asset.width, r.asset.height);
                            Sprite spriteTmp = Sprite.Create(r.asset, new Rect(Vector2.zero, textureSize), Vector2.one / 2);
                            spriteTmp.name = r.asset.name;
                            _reinforceImage.sprite = spriteTmp;
                        }));
                    // One icon request per distinct costume resource id, under "icon".
                    foreach(string id in resoruceIdList)
                    {
                        requests.Add(
                        new UUResources.Request<Texture2D>(
                            System.IO.Path.Combine("icon", id),
                            r =>
                            {
                                if (r.code == UUResources.ResultCode.Success)
                                {
                                    Vector2 textureSize = new Vector2(r.asset.width, r.asset.height);
                                    Sprite spriteTmp = Sprite.Create(r.asset, new Rect(Vector2.zero, textureSize), Vector2.one / 2);
                                    spriteTmp.name = r.asset.name;
                                    _iconList.Add(spriteTmp);
                                }
                            }));
                }

                // TutorialSlider
                var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.MakeCostume, requests);
                _background.AddResourcesRequests(requests);
                _uiCanvas.AddResourcesRequests(requests);
                actor2d.AddResourcesRequests(requests);
                if(voiceListData != null)
                {
                    voiceListData.AddResourcesRequests(requests);
                }

                // Issued only after the first batch, because costumeIdList comes from _cosDataList
                // filled by it.
                MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.MasterList(
                    costumeIdList,
                    (api, response) =>
                    {
                        progress(0.2f);
                        // The `as` cast leaves the field null if the response data has a different
                        // type.
                        _masterCostumeDataList = response.data as JWDataList<MUCostumeMasterData>;
                        // Progress for the resource load is scaled into the last 80%. For example,
                        // pv = 0.5 reports 0.2 + 0.5 × 0.8 = 0.6.
                        UUResources.RequestGroup.LoadGroup(
                            requests.ToArray(),
                            result =>
                            {
                                if (data != null)
                                {
                                    // The `as` cast gives null for any other type, and the next
                                    // lines then dereference setupData.
                                    SetupData setupData = data as SetupData;
                                    _uiCanvas.UpdateSceneLabel("CreateCostume");
                                    _uiCanvas.UpdateGuidePos(MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME);
                                    // _currentToggle is still null here, so OnPushRarityButton
                                    // builds the list and switches this toggle on.
                                    OnPushRarityButton(_createCostumeCanvas.GetToggle(setupData.actorId));
                                    _currentCanvas = setupData.showCanvas;
                                }
                                else
                                {
                                    _uiCanvas.UpdateSceneLabel("TopMenu");
                                    _uiCanvas.UpdateGuidePos(MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU);
                                    // Default character id when no SetupData is given.
                                    OnPushRarityButton(_createCostumeCanvas.GetToggle(2));
                                    _currentCanvas = MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU;
                                }
                                _isChangeAction = false;
                                // The first canvas is shown directly, without the fade coroutine.
                                ShowCanvas(GetCanvas(_currentCanvas));
                                completion();

                                // The tutorial slide opens only after the scene has reported
                                // completion.
                                MUTutorialSlide.Show(tutorialSlide, null, true);
                            },
                            pv =>
                            {
                                progress(0.2f + pv * 0.8f);
                            });
                    }));
            });
    }

    public override void StartScene()
    {
        base.StartScene();
        // Plays the voice assigned during setup once the base class has started the scene.
        _uiCanvas.actor2d.PlayVoice(MUVoiceJWData.SituationType.Normal);
    }

    /// <summary>
    /// 最新の材料情報を取得
    /// </summary>
    void UpdateRecipeData()
    {
        // Refresh after a make, called from coShowPerformance. It runs in sequence: recipe list,
        // then owned items, then icon loads, then master data, and ends by rebuilding the list for
        // _currentToggle.
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[]
            {
                // 作成可能制服リストを取得
                new Weltavan.ServerApi.SApis.MakeCostume.RecipeData((api, responce) =>
                {
                    _cosDataList = JWData.Create<MUMakeCostumeJWData.CostumeAllDataList>(responce.data);
                })
            },
            () =>
            {
                // Nested so the item request starts only after the recipe batch has finished.
                MUServerApi.instance.InvokeWWW(
                new UUServerApi.IApi[]
                {
                    // マイアイテムを取得
                new Weltavan.ServerApi.SApis.MakeCostume.ItemData((api, response) =>
                {
                    MUItemDataList ownItemDataList = JWData.Create<MUItemDataList>(response.data);
                    MUGameManager.instance.ownUserData.SetItems(ownItemDataList.itemList);
                }),
                },
                // ローカルリクエストリストの作成
                () =>
                {
                    // New request list, but _iconList is kept and extended rather than cleared.
                    List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
                    foreach (MUItemData item in MUGameManager.instance.ownUserData.items)
                    {
                        // Here the bare resourceId is used as the path, with "icon" passed to
                        // LoadGroup below.
                        requests.Add(
                            new UUResources.Request<Texture2D>(
                                item.resourceId,
                                r =>
                                {
                                    if (r.code == UUResources.ResultCode.Success)
                                    {
                                        Vector2 textureSize = new Vector2(r.asset.width, r.asset.height);
                                        Sprite spriteTmp = Sprite.Create(r.asset, new Rect(Vector2.zero, textureSize), Vector2.one / 2);
                                        spriteTmp.name = r.asset.name;
                                        if (!_iconList.Contains(spriteTmp))
                                        {
                                            _iconList.Add(spriteTmp);
                                        }
                                    }
                                }));
                    }
                    // 制服アイコンの取得
                    List<int> costumeIdList = new List<int>();
                    List<string> resoruceIdList = new List<string>();
                    foreach (MUMakeCostumeJWData.CostumeDataList cosInfo in _cosDataList.costumeDataList)
                    {
                        foreach (MUMakeCostumeJWData.MakeCostumeData data in cosInfo.costumeList)
                        {
                            if (!resoruceIdList.Contains(data.resourceId))
                            {
                                resoruceIdList.Add(data.resourceId);
                            }
                            if (!costumeIdList.Contains(data.costumeId))
                            {
                                costumeIdList.Add(data.costumeId);
                            }
                        }
                    }
                    foreach (string id in resoruceIdList)
                    {
                        requests.Add(
                        new UUResources.Request<Texture2D>(
                            id,
                            r =>
                            {
                                if (r.code == UUResources.ResultCode.Success)
                                {
                                    Vector2 textureSize = new Vector2(r.asset.width, r.asset.height);
                                    Sprite spriteTmp = Sprite.Create(r.asset, new Rect(Vector2.zero, textureSize), Vector2.one / 2);
                                    spriteTmp.name = r.asset.name;
                                    _iconList.Add(spriteTmp);
                                }
                            }));
                    }

                    // No progress callback (null) is passed. The master list is requested only
                    // after this group completes.
                    UUResources.RequestGroup.LoadGroup(
                        requests.ToArray(),
                        "icon",
                        UUResources.LoadMode.Both,
                        result =>
                        {
                            MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.MasterList(
                            costumeIdList,
                            (api, response) =>
                            {
                                // Replaces the master data and then rebuilds the list.
                                // _currentToggle is set by now, so OnPushRarityButton builds the
                                // list if that toggle is on and destroys it if it is off.
                                _masterCostumeDataList = null;
                                _masterCostumeDataList = response.data as JWDataList<MUCostumeMasterData>;
                                OnPushRarityButton(_currentToggle);
                            }));
                        },
                        null);
                });
            });
    }

    // Update is called once per frame
    void Update()
    {
        // Polls the static flag each frame, so a requested change starts on the first Update after
        // ChangeCanvasAction.
        if (!_isChangeAction)
        {
            return;
        }
        // coChangeCanvas clears the flag on its first step, so one request starts one transition.
        StartCoroutine(coChangeCanvas());
    }

    /// <summary>
    /// Static, so any component can request a change without a reference to this manager. Calling
    /// it again before Update runs overwrites both the target and the callback.
    /// </summary>
    public static void ChangeCanvasAction(MUMAKECOSTUME_CHANGE_CANVAS c, System.Action action = null)
    {
        _setCanvas = c;
        _isChangeAction = true;
        _action = null;
        _action = action;
    }

    /// <summary>
    /// Returns null for Lenght or any unlisted value.
    /// </summary>
    MUBaseCanvas GetCanvas(MUMAKECOSTUME_CHANGE_CANVAS target)
    {
        switch(target)
        {
            case MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU:
                return _topMenuCanvas;
            case MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME:
                return _createCostumeCanvas;
        }
        return null;
    }

    /// <summary>
    /// Runs mid-fade. _currentCanvas moves to the target only if a canvas exists for it.
    /// </summary>
    void ChangeCanvas()
    {
        MUBaseCanvas changeCanvas = GetCanvas(_setCanvas);
        if (changeCanvas == null)
        {
            return;
        }
        ShowCanvas(changeCanvas);
        _currentCanvas = _setCanvas;
    }

    /// <summary>
    /// Both cases start the same transition from the current canvas. Any other value does nothing.
    /// </summary>
    IEnumerator coChangeCanvas()
    {
        _isChangeAction = false;
        switch (_setCanvas)
        {
            case MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU:
                yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, _action));
                break;
            case MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME:
                yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, _action));
            break;
        }
    }

    /// <summary>
    /// Buttons on both canvases are disabled for the whole transition. The overlay is faded to
    /// opaque, the canvases are swapped and the callback runs while it is hidden, then the overlay
    /// fades out and the buttons come back.
    /// </summary>
    IEnumerator coChangeCanvasAction(MUMAKECOSTUME_CHANGE_CANVAS from_, MUMAKECOSTUME_CHANGE_CANVAS to_, System.Action action = null)
    {
        MUBaseCanvas current = GetCanvas(from_);
        MUBaseCanvas next = GetCanvas(to_);

        current.SetButtonEnable(false);
        next.SetButtonEnable(false);
        // フェードタイム
        _uiCanvas.fadeImage.enabled = true;
        // Tweens the overlay alpha from 0 to 1 over _defaultDelayTime, and the wait below lasts
        // the same time.
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 0, 1.0f);
        yield return new WaitForSeconds(_defaultDelayTime);
        // Canvas group alphas are changed while the overlay covers the screen, so the swap is not
        // visible.
        current.group.alpha = 0;
        next.group.alpha = 1;
        if (action != null)
        {
            // The callback runs before ChangeCanvas, so label and guide updates happen behind the
            // overlay.
            action();
        }
        // 次画面
        ChangeCanvas();

        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 1.0f, 0);
        yield return new WaitForSeconds(_defaultDelayTime);
        _uiCanvas.fadeImage.enabled = false;
        // 次の画面でボタン有効化
        current.SetButtonEnable(true);
        next.SetButtonEnable(true);
    }

    /// <summary>
    /// Matches by canvasName rather than by reference, switching on every listed canvas with the
    /// target's name and switching off all others.
    /// </summary>
    void ShowCanvas(MUBaseCanvas targetCanvas)
    {
        foreach (MUBaseCanvas canvas in _changeCanvasList)
        {
            canvas.gameObject.SetActive((canvas.canvasName == targetCanvas.canvasName) ? true : false);
        }
    }

    /// <summary>
    /// The toggle name must parse as an int character id. The first call (no current toggle) builds
    /// the list and forces the toggle on. Later calls build the list when the toggle is on and
    /// destroy it when it is off.
    /// </summary>
    public void OnPushRarityButton(UnityEngine.UI.Toggle t)
    {
        if (_currentToggle == null)
        {
            // The bool from CreateItemList is passed on to SetItemCount.
            bool b = _createCostumeCanvas.CreateItemList(_cosDataList.GetCostumeDataList(int.Parse(t.name)),
                                                    _iconList,
                                                    _masterCostumeDataList);
            _createCostumeCanvas.SetItemCount(b);
            _currentToggle = t;
            t.isOn = true;
            return;
        }
        if (t.isOn)
        {
            bool b = _createCostumeCanvas.CreateItemList(_cosDataList.GetCostumeDataList(int.Parse(t.name)),
                                                    _iconList,
                                                    _masterCostumeDataList);
            _createCostumeCanvas.SetItemCount(b);
            _currentToggle = t;
        }
        else
        {
            // A toggle turning off clears the list. The toggle turning on rebuilds it through the
            // branch above.
            _createCostumeCanvas.DestoryItemList();
        }

    }

    /// <summary>
    /// Searches _iconList for a sprite named after the costume's appearanceId, keeping the last
    /// match, then opens the result dialog.
    /// </summary>
    void ShowMakeDialog(MUCostumeData info)
    {
        Sprite icon = null;
        foreach (Sprite s in _iconList)
        {
            if (s.name == info.appearanceId.ToString())
            {
                icon = s;
            }
        }
        MUCommonItemInfoDialog.ShowDefaultCDDialog(
            info,
            "作製完了",
            "閉じる",
            null,
            null,
            null,
            null);
        _uiCanvas.SetImageDraw();
    }

    void ShowMakePreViewDialog(MUMakeCostumeListItemView.MakeItemInfo info)
    {
        string caracterName = null;
        // TryGetValue leaves caracterName null when the id has no entry.
        PRIVITRACharacterID.characterID.TryGetValue(int.Parse(_currentToggle.name), out caracterName);
        MUMakeCostumeDialogs.ShowCreateConfirm(
            caracterName,
            info.costumeData,
            () =>
            {
                // On confirm, material counts are reduced locally before the make request. For
                // example, having 5 of an item and needing 3 leaves 2. UpdateRecipeData later
                // reloads items from the server.
                MUOwnUserData ownUserData = MUGameManager.instance.ownUserData;
                foreach (MUMakeCostumeJWData.MakeCostumeData.NeedMaterialData material in info.costumeData.materialList)
                {
                    int haveNum = ownUserData.items.AtId(material.itemId).have;
                    ownUserData.items.AtId(material.itemId).have = haveNum - material.num;
                }
                // 完了演出など
                ShowPerformance((MUCostumeData cosData) =>
                {
                    ShowMakeDialog(cosData);
                }, info.costumeData);
            });
    }

    public void OnPushMakeButton(MUUIListViewController liv)
    {
        // The `as` cast yields null if the selected info is of another type.
        MUMakeCostumeListItemView.MakeItemInfo info = liv.selectedInfo as MUMakeCostumeListItemView.MakeItemInfo;
        ShowMakePreViewDialog(info);
    }

    void ShowPerformance(System.Action<MUCostumeData> action, MUMakeCostumeJWData.MakeCostumeData data)
    {
        // Calls SetImageDraw on the UI canvas before the performance coroutine starts.
        _uiCanvas.SetImageDraw();
        StartCoroutine(coShowPerformance(action, data));
    }

    /// <summary>
    /// Shows one dialog per item in order. Closing a dialog removes the first item and recurses, so
    /// three items give three dialogs in turn. The passed list is emptied, and an empty list shows
    /// nothing.
    /// </summary>
    void ShowGetMaterialDialogLoop(List<MUItemData> itemDataList)
    {
        if (itemDataList.Count == 0)
        {
            return;
        }
        MUItemData li = itemDataList[0];
        MUCommonItemInfoDialogContent.Show(
                    "素材アイテム",
                    li.resourceId,
                    li.name,
                    li.itemType,
                    "プレゼントボックスに送られます",
                    li.num,
                    () =>
                    {
                        itemDataList.RemoveAt(0);
                        ShowGetMaterialDialogLoop(itemDataList);
                    },
                    "OK");
    }

    /// <summary>
    /// 制服作成演出
    /// </summary>
    /// <param name="action">完了後に呼ぶメソッド</param>
    /// <param name="data">情報表示用データ</param>
    /// <returns></returns>
    IEnumerator coShowPerformance(System.Action<MUCostumeData> action, MUMakeCostumeJWData.MakeCostumeData data)
    {
        // ダイアログが消えるのを待つ
        yield return new WaitForSeconds(0.1f);
        // フェードタイム
        _uiCanvas.fadeImage.enabled = true;
        // A one-second fade to opaque, with a wait just under it (0.98 s) before the cameras go
        // off.
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, 1.0f, 0.0f, 0, 1.0f);
        yield return new WaitForSeconds(0.98f);
        // Scene cameras are disabled while the completion prefab is on screen.
        foreach(Camera c in _cameraList)
        {
            c.gameObject.SetActive(false);
        }

        // 制服作成
        MUMakeCostumeJWData.SendMakeCostumeData sendData = new MUMakeCostumeJWData.SendMakeCostumeData(
                                                                    data.costumeId,
                                                                    int.Parse(_currentToggle.name),
                                                                    data.recipeId);
        // Filled by the response callback and read in the batch completion.
        MUMakeCostumeJWData.MakedCostumeData resultData = null;
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[]
            {
                new Weltavan.ServerApi.SApis.MakeCostume.MakeCostumed(
                            sendData.GetJson(),
                            (api, response) =>
                            {
                                resultData = JWData.Create<MUMakeCostumeJWData.MakedCostumeData>(
                                        SafeValue.AsDictionary(response.data), "result");
                            })
            },
            () =>
            {
                // リビジョン0持っていない制服
                if (resultData.grade == null)
                {
                    MUCostumeData have = MUGameManager.instance.ownUserData.costumes.AtId(resultData.costumeData.id);
                    if (have == null)
                    {
                        MUGameManager.instance.ownUserData.SafeAddCostume(resultData.costumeData);
                        resultData.costumeData.UpdateMasterData();
                        action(resultData.costumeData);
                    }
                    else
                    {
                        // 持ってる場合は置き換え
                        MUGameManager.instance.ownUserData.UpdateCostumeData(resultData.costumeData);
                        // The costume is fetched again after UpdateCostumeData, and master data is
                        // updated on the stored instance.
                        have = MUGameManager.instance.ownUserData.costumes.AtId(resultData.costumeData.id);
                        have.UpdateMasterData();
                        action(have);
                    }
                    UpdateRecipeData();
                }
                // リビジョンあり
                else
                {
                    // リビジョンがあり、中身が違う＝上がってるので置き換える
                    if (resultData.grade.after != resultData.grade.before)
                    {
                        MUCostumeData have = MUGameManager.instance.ownUserData.costumes.AtId(resultData.costumeData.id);
                        if (have == null)
                        {
                            MUGameManager.instance.ownUserData.SafeAddCostume(resultData.costumeData);
                            resultData.costumeData.UpdateMasterData();
                            action(resultData.costumeData);
                        }
                        else
                        {
                            // 持ってる場合は置き換え
                            MUGameManager.instance.ownUserData.UpdateCostumeData(resultData.costumeData);
                            have = MUGameManager.instance.ownUserData.costumes.AtId(resultData.costumeData.id);
                            have.UpdateMasterData();
                            action(have);
                        }
                    }
                    // リビジョンがあり、中身が同じ＝未開放
                    else
                    {
                        // Grade unchanged: no costume is handed back. Instead the content group
                        // for givedMaterialId is fetched and each of its items is shown in a
                        // dialog.
                        MUContentGroup.ContentGroupList cgl = null;
                        MUServerApi.instance.InvokeWWW(
                        new UUServerApi.IApi[]
                        {
                            new Weltavan.ServerApi.SApis.Item.ContentGroup(resultData.givedMaterialId,
                                (api, r) =>
                                {
                                    JWDataList<MUContentGroup.ContentGroupList> li = JWData.Create<JWDataList<MUContentGroup.ContentGroupList>>(SafeValue.AsDictionary(r.data), "result");
                                    // Only the first group in the response is used.
                                    cgl = li[0];
                                }),
                        }, () =>
                        {
                            ShowGetMaterialDialogLoop(cgl.itemList);
                        });
                    }
                    UpdateRecipeData();
                }
            });

        // The prefab is created without waiting for the make request. The server reply and the
        // performance run side by side, and the callback fires whenever the reply arrives.
        GameObject showObj = Instantiate(_showPrefab, Vector3.right * 4000, Quaternion.identity) as GameObject;
        MUCreateCostumeCompletionManager manager = showObj.GetComponent<MUCreateCostumeCompletionManager>();
        manager.Init(data);
        showObj.SetActive(true);
        // Waits frame by frame for mouse button 0 (a click or tap) before leaving the performance.
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return null;
        }

        // FadeOout returns the seconds to wait before the prefab is destroyed.
        yield return new WaitForSeconds(manager.FadeOout());
        Destroy(showObj);
        foreach (Camera c in _cameraList)
        {
            c.gameObject.SetActive(true);
        }
        // Cameras are back on, and the overlay now fades from 1 to 0 over one second before it is
        // disabled.
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, 1.0f, 0.0f, 1, 0);
        yield return new WaitForSeconds(1.0f);
        _uiCanvas.fadeImage.enabled = false;
    }

    #endregion

    #region ONPUSH EVENT

    /// <summary>
    /// 戻るボタンEvent
    /// </summary>
    public void OnPushReturnButton()
    {
        // From the top menu the return button leaves the scene. From the creation screen it fades
        // back to the top menu and updates the label and guide mid-fade.
        switch (_currentCanvas)
        {
            case MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU:  //ホーム

                MUGameManager.instance.GoBackToPrevScene();

                break;

            case MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME:    // 制服作成画面




                ChangeCanvasAction(MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU, () =>
                {
                    _uiCanvas.UpdateSceneLabel("TopMenu");
                    _uiCanvas.UpdateGuidePos(MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU);
                });
                break;
        }
    }

    /// <summary>
    /// [EN]MakeCostumeButton clicked.
    /// [JP]制服作成ボタン押下時.
    /// </summary>
    public void OnPushMakeCostumeButton()
    {
        // Fades to the creation screen. The label and guide change while the overlay covers the
        // screen.
        ChangeCanvasAction(
            MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME,
            () =>
            {
                _uiCanvas.UpdateSceneLabel("CreateCostume");
                _uiCanvas.UpdateGuidePos(MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME);
            });
    }

    public void OnPushCostumeReinforceButton()
    {
        // Leaves for the reinforce scene with a fade transition.
        MUGame.ChangeScene(MUSceneID.CostumeReinforce, MUSceneTransitionType.Fade);
    }

    #endregion
}
