/*
 * Runs the costume setting scene, where the player dresses one actor in costumes they own. Two
 * CostumeSettingActorInfo objects share the same costume entry objects: info mirrors the actor's
 * saved outfit, and siminfo holds a trial outfit that feeds the stat comparison window. SetupScene
 * fetches the series master, initialises both infos, loads every resource in one batch and then
 * builds the list for the active tab. Tapping an item applies it to siminfo only. CostumeChange
 * applies it to info and sends it to the server, and on completion it writes the ids into local
 * actor data and refreshes the list and status.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeSettingScene : MUScene
{
    [SerializeField] MUCostumeSettingActorStatusWindow _actorstatus;

    [SerializeField] MUUIListViewController _lvController; //リスト

    public CostumeSettingActorInfo info = new CostumeSettingActorInfo(); //現在データ

    public CostumeSettingActorInfo siminfo = new CostumeSettingActorInfo(); //シミュレート用

    /// <summary>
    /// This is the costume category now listed. It also decides which slot TapListItem and
    /// CostumeChange write and which set-bonus rule GetListItemData applies.
    /// </summary>
    [SerializeField] MUCostumeWindowInfo.CostumeType _activeTab;

    [SerializeField] private MUActorCastSelect _castSelectCanvas;

    [SerializeField] MUUIMenuRef _uiMenuRef;
    [SerializeField] GameObject _dialogRoot;

    [SerializeField] MUCostumeSortFilter _sort;

    /// <summary>
    /// These settings are handed to both infos in InitCostumeData and passed to the sort dialog in
    /// SortTest.
    /// </summary>
    MUCostumeSortFilter.SortData _sortdata;

    [SerializeField] private MUUILoadBackground[] _backgrounds;

    [SerializeField] MUCostumeComparisonStatusWindow window;

    /// <summary>
    /// ダイアログ用のルート
    /// </summary>
    protected override GameObject GetDialogRoot()
    {
        return _dialogRoot;
    }

    /// <summary>
    /// キャスト選択
    /// </summary>
    public void OnPressCastSelectButton()
    {
        // The callbacks do three things: open the cast picker on the current actor; switch to the
        // picked appearance's chara and close the picker; or close it without any change.
        MUCastSelectDialog.GetContentDialog(false).ShowWithButton("キャスト選択",
           () => { _castSelectCanvas.SetDrawMode(true, null,info.actorid); },
           () => { ChangeCast(_castSelectCanvas.GetAppearance().chara); _castSelectCanvas.SetDrawMode(false); },
           "選択",
           () => { _castSelectCanvas.SetDrawMode(false); },
           "戻る"
        );
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {
        //所持衣装
        var costumes = MUGameManager.instance.ownUserData.costumes;
        // Each owned costume gets one wrapper, and that wrapper is added to both lists. Selection
        // and set-bonus flags set through info are therefore seen by siminfo as well.
        foreach (var c in costumes)
        {
            var gb = new MUCostumeWindowInfo.CostumeWindowInfo(c);
            info.costumes.Add(gb);
            siminfo.costumes.Add(gb);
        }

        var CostumeSettingSeriesListSendData = new MUCostumeSettingJWData.CostumeSettingSeriesListSendData();
        var seriesmaster = new MUCostumeSettingJWData.CostumeSettingSeriesList();

        _sortdata = new MUCostumeSortFilter.SortData();

        // seriesmaster starts as an empty instance, and the response handler replaces it with the
        // parsed "result" entry of the reply.
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
        {
            new Weltavan.ServerApi.SApis.MUServerApisEditCostume.MasterSeriesList(
                CostumeSettingSeriesListSendData,
                (api, responce) =>
                {
                    seriesmaster = PRITALIX.JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(PRITALIX.SafeValue.AsDictionary(responce.data), "result");
                }
            ),
        }, () =>
        {
            _actorstatus.SetSeriesMaster(seriesmaster);

            // When a scene argument is given, it must be a boxed int actor id. Otherwise the actor
            // id carried in the server's series list is used.
            if (data != null)
            {
                InitCostumeData((int)data);
            }
            else
            {
                InitCostumeData(seriesmaster.actorid);
            }
            // The menu, the actor status window and every background add their requests to a
            // single batch that loads together.
            var requests = new List<UUResources.IRequest>();
            _uiMenuRef.AddResourcesRequests(requests);
            _actorstatus.AddActorResourcesRequests(requests);

            foreach (var n in _backgrounds)
            {
                n.AddResourcesRequests(requests);
            }

            // The tutorial slide's resources join the same batch, and the slide is shown once the
            // whole batch finishes.
            MUTutorialSlide tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.EditCostume, requests);

            UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) =>
            {
                MUTutorialSlide.Show(tutorialSlide, null, true);
                //リスト
                InitList(GetListItemData(_activeTab));
                completion.Invoke();
            }, (float pv) =>
            {
                // Loading covers the last 90 percent of the reported progress. For example, pv 0.5
                // reports 0.1 + 0.5 × 0.9 = 0.55.
                progress(0.1f + pv * 0.9f);
            });
        });
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void InitCostumeData(int actorid)
    {
        // Both infos need the sort component and its settings, because their
        // ChangeCostumeSetToSeparate filters costumes with them.
        info._sort = _sort;
        info._sortdata = _sortdata;
        siminfo._sort = _sort;
        siminfo._sortdata = _sortdata;

        //アクター情報
        info.InitActor(actorid);
        // Both infos load the same saved data, so the trial outfit begins equal to the saved one.
        siminfo.InitActor(actorid);

        //画面情報初期化
        _actorstatus.InitWindowInfo(info);

        //設定中のコスチュームの並び
        SelectCostumeData(info.currentcostumesid);
    }
    /// <summary>
    /// アクター変更
    /// </summary>
    private void ChangeCast(int actorid)
    {
        // Both infos reset to the newly chosen actor's saved outfit, which discards any trial
        // change.
        info.InitActor(actorid);
        siminfo.InitActor(actorid);

        _actorstatus.CastChange(info);

        SelectCostumeData(info.currentcostumesid);

        InitList(GetListItemData(_activeTab));
    }

    /// <summary>
    /// 選択中コスチュームデータ
    /// </summary>
    private void SelectCostumeData(List<int> costumeids)
    {
        //初期化
        SetisselectAllOff();

        // Zero ids are empty slots and are skipped. Every other id marks the matching entry in
        // info.costumes as selected.
        for (var i = 0; i < costumeids.Count; i++)
        {
            if (costumeids[i] == 0)
            {
                continue;
            }
            info.costumes.FirstOrDefault(id => id.basedata.id == costumeids[i]).isSelect = true;
        }

    }

    /// <summary>
    /// リスト用データ
    /// </summary>
    private List<MUUIListItemView.Info> GetListItemData(MUCostumeWindowInfo.CostumeType type)
    {
        //初期化
        SetisSetBonusAllOff();
        //絞り込みとソートされたデータ取得 
        var filterdata = _sort.GetSortFilteredCostumesData(info.costumes, _sortdata,info.actorid, _activeTab);
        //コスチュームのグレーアウト処理
        foreach (var data in filterdata)
        {
            // On the Tops tab, tops that share the worn bottoms' series are flagged, and on the
            // Bottoms tab the reverse. A series id of 0 means none, and the Set tab flags nothing.
            // Example: bottoms of series 12 are worn, so on Tops every series-12 top gets
            // isSetBonus.
            switch (type)
            {
                case MUCostumeWindowInfo.CostumeType.Tops:
                    if (info.bottomsseriesid != 0 && data.basedata.seriesid == info.bottomsseriesid)
                    {
                        data.isSetBonus = true;
                    }
                    break;
                case MUCostumeWindowInfo.CostumeType.Bottoms:
                    if (info.topsseriesid != 0 && data.basedata.seriesid == info.topsseriesid)
                    {
                        data.isSetBonus = true;
                    }
                    break;
                default:
                    data.isSetBonus = false;
                    break;
            }
        }
        //ソートしたリストをもとに初期化
        return _sort.ExChangeData(filterdata);
    }

    /// <summary>
    /// タブ変更
    /// </summary>
    public void OnPressChangeCloth(MUUITabButtonBase tab)
    {
        // The tab must be an MUCostumeReinforceTab; its viewItemType becomes the active category.
        var data = tab as MUCostumeReinforceTab;
        //設定切り替え
        _activeTab = data.viewItemType;

        // The trial outfit is rebuilt from the saved appearance plus the costumes now applied in
        // info, which drops any preview from the previous tab.
        siminfo.InitAppearance();
        foreach (var c in info.currentcostumesdata)
        {
            siminfo.currentcostumesdata.Add(c);
        }
        //リスト初期化
        InitList(GetListItemData(_activeTab));
    }

    /// <summary>
    /// リスト初期化
    /// </summary>
    void InitList(List<MUUIListItemView.Info> items)
    {
        //リセットしてセット
        _lvController.SetItemInfos(null);
        _lvController.SetItemInfos(items);
    }

    /// <summary>
    /// アバターを決めるインデックス
    /// </summary>
    private int GetAppearanceIndex()
    {
        // Bottoms use appearance slot 1 unless the outfit has exactly one piece; a one-piece set,
        // or any other tab, uses slot 0.
        if (_activeTab == MUCostumeWindowInfo.CostumeType.Bottoms && info.currentcostumesdata.Count != 1)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    public void OnSelectedContent(MUCostumeWindowInfo.CostumeWindowInfo info_)
    {
        MUCommonItemInfoDialog.ShowDefaultCDDialog(info_.basedata, "衣装詳細", "閉じる");
    }

    /// <summary>
    /// リストアイテムタッチ
    /// </summary>
    public void TapListItem(MUCostumeWindowInfo.CostumeWindowInfo info_)
    {
        //ステータス影響後データ
        siminfo.CostumeChange(_activeTab, info_, info.costumes);
        //ステータスウィンドウ
        window.gameObject.SetActive(true);
        window.SetInfo(info,siminfo, info_, _activeTab, _actorstatus.seriesmaster);

        _actorstatus.PreLoadResource(siminfo, () =>
        {
            window.ActiveButton();
        });
    }

    /// <summary>
    /// コスチューム変更
    /// </summary>
    public void CostumeChange(MUCostumeWindowInfo.CostumeWindowInfo data)
    {
        // The change is applied to info first. The ids and position read just after it therefore
        // already include the new costume and any partner piece that was chosen automatically.
        info.CostumeChange(_activeTab, data, info.costumes);

        //APi情報
        var apidata = new MUCostumeSettingJWData.CostumeSettingSendData();
        apidata.actorid = info.actorid;
        apidata.position = info.position;
        apidata.costumeids = info.GetCostumeidList();

        data.isSelect = true;

        //セットボーナスインサート
        if (info.inserttargetid != 0)
        {
            InsertDefaultItem(info.inserttargetid, data);
        }

        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
        {
            new Weltavan.ServerApi.SApis.MUServerApisEditCostume.ActorSetCostume(
                apidata,
                (api, responce) =>
                {
                }
            ),
        }, () =>
        {
            //所持コスチュームが最新のものじゃないと不具合起きるからこのコードが必要
            MUGameManager.instance.ownUserData.GetActorData(MUChara.Infos[info.actorid].value).SetCostume(info.GetCostumeidList());
            // Selection flags are recomputed from the final id list, so the pieces worn before
            // lose their marks.
            SelectCostumeData(info.GetCostumeidList());
            _lvController.RefreshItemInfos();
            //ステータス画面リフレッシュ
            _actorstatus.UpdateWindowInfo(info);
        });
    }

    /// <summary>
    /// デフォルトアイテムをインサートさせる
    /// </summary>
    private void InsertDefaultItem(int sid, MUCostumeWindowInfo.CostumeWindowInfo f)
    {
        // Takes the first filtered entry of series sid in the current list and wraps its costume
        // data in a new entry. That entry is flagged as a set bonus and copies the tapped item's
        // selection. It then takes the old entry's place in info.costumes and replaces the list
        // item at the same filtered index.
        var d = _lvController.GetItemInfo(indexofdefaultcostume(sid)) as MUCostumeWindowInfo.CostumeWindowInfo;
        var defaultinfo = new MUCostumeWindowInfo.CostumeWindowInfo(d.basedata);
        defaultinfo.isSetBonus = true;
        defaultinfo.isSelect = f.isSelect;
        //インサート前にインサート対象を書き換えないとだめだった（謎）
        var index = info.costumes.IndexOf(d);
        info.costumes[index] = defaultinfo;

        _lvController.RemoveItemInfo(indexofdefaultcostume(sid));
        _lvController.InsertItemInfo(indexofdefaultcostume(sid), defaultinfo);
    }

    private int indexofdefaultcostume(int sid)
    {
        // The current filter and sort are run again, and the position of the first costume of
        // series sid is returned. First throws when no costume in the active tab has that series.
        var filterdata = _sort.GetSortFilteredCostumesData(info.costumes, _sortdata, info.actorid, _activeTab);
        int index = filterdata.IndexOf(filterdata.First(t => t.basedata.seriesid == sid));
        return index;
    }

    /// <summary>
    /// 全アイテムセレクトオフ
    /// </summary>
    private void SetisselectAllOff()
    {
        foreach (MUCostumeWindowInfo.CostumeWindowInfo c in info.costumes)
        {
            c.isSelect = false;
        }
    }
    /// <summary>
    /// 全アイテムセットボーナスオフ
    /// </summary>
    private void SetisSetBonusAllOff()
    {
        foreach (MUCostumeWindowInfo.CostumeWindowInfo c in info.costumes)
        {
            c.isSetBonus = false;
        }
    }

    public void OnPressBackButton()
    {
        MUGameManager.instance.GoBackToPrevScene();
    }

    /// <summary>
    /// ソートテスト
    /// </summary>
    public void SortTest()
    {
        // Confirming the sort dialog rebuilds the list with the current settings; the other two
        // callbacks are null.
        MUCommonItemInfoDialog.ShowCostumeSortDialog(_sortdata, "並び替え設定", "決定", "戻る", () =>
       {
           ChangeSortSetting();
       },null,null);
    }

    public void ChangeSortSetting()
    {
        SetisSetBonusAllOff();
        InitList(GetListItemData(_activeTab));
        // The list itself reads _sortdata directly; info receives the same settings only after the
        // rebuild.
        info._sortdata = _sortdata;
    }

    /// <summary>
    /// 衣装設定用アクター情報
    /// </summary>
    public class CostumeSettingActorInfo
    {
        /// <summary>
        /// This is the player's actor data. currentcostumesid reads its costumes list, so it
        /// reflects the saved outfit, not the trial one.
        /// </summary>
        public MUActorData actordata;
        /// <summary>
        /// These are the series of the worn top and bottoms, used for set-bonus highlighting. 0
        /// means no series or a one-piece outfit.
        /// </summary>
        public int topsseriesid;
        public int bottomsseriesid;
        public int inserttargetid; //セットボーナス用の衣装をインサートさせる為のシリアルidターゲット
        public MUCostumeSortFilter _sort;
        public MUCostumeSortFilter.SortData _sortdata;
        public CostumeSettingActorInfo simstatus;


        /// <summary>
        /// There is one entry per owned costume, and the same objects are shared between the
        /// scene's info and siminfo.
        /// </summary>
        public List<MUCostumeWindowInfo.CostumeWindowInfo> costumes = new List<MUCostumeWindowInfo.CostumeWindowInfo>();

        public int actorid
        {
            get { return (int)actordata.actorId; }
        }
        public bool issetbonus
        {
            get
            {
                // A set bonus needs exactly two worn pieces from the same series. For example, a
                // top and bottoms both in series 7 give true; a single set piece gives false.
                if (currentcostumesdata.Count == 2)
                {
                    if (currentcostumesdata[0].seriesid == currentcostumesdata[1].seriesid)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        public MUActorAppearances currentappearances = new MUActorAppearances();
        public List<int> currentcostumesid
        {
            get { return actordata.costumes; }
        }
        /// <summary>
        /// Worn costume data in slot order: one entry for a set, or the top followed by the
        /// bottoms.
        /// </summary>
        public List<MUCostumeData> currentcostumesdata = new List<MUCostumeData>();
        /// <summary>
        /// These slot positions are sent to the server with the costume ids: {3} for a set and {1,
        /// 2} for separates. The list stays null until CostumeChange runs.
        /// </summary>
        public List<int> position;


        /// <summary>
        /// 現在の選択コスチュームid
        /// </summary>
        public List<int> currentselectcostumeid()
        {
            List<int> data = new List<int>();
            foreach (var c in currentcostumesdata) { data.Add(c.id); }
            return data;
        }

        /// <summary>
        /// 選択中コスチュームid
        /// </summary>
        public List<int> GetCostumeidList()
        {
            var data = new List<int>();
            for (var i = 0; i < currentcostumesdata.Count; i++)
            {
                data.Add(currentcostumesdata[i].id);
            }
            return data;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitActor(int actorid_)
        {
            // Everything is reloaded from saved data: the worn list is rebuilt and the series ids
            // are recomputed from the actor's costume ids.
            actordata = MUGameManager.instance.ownUserData.GetActorData(MUChara.Infos[actorid_].value);

            currentcostumesdata.Clear();
            currentappearances = actordata.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);

            // Zero ids are empty slots. Slot 0's series goes to topsseriesid and later slots'
            // series to bottomsseriesid; a one-id outfit or any series of 0 clears both. Example:
            // ids {101, 205}, both of series 4, give tops 4 and bottoms 4.
            for (var i = 0; i < currentcostumesid.Count; i++)
            {
                if (currentcostumesid[i] == 0)
                {
                    continue;
                }
                //選択したIDから衣装データ取得
                var c = costumes.FirstOrDefault(id => id.basedata.id == currentcostumesid[i]).basedata;
                if (c != null)
                {
                    //シリーズ探し
                    if (c.seriesid != 0 && currentcostumesid.Count != 1)
                    {
                        if (i == 0)
                        {
                            topsseriesid = c.seriesid;
                        }
                        else
                        {
                            bottomsseriesid = c.seriesid;
                        }
                    }
                    else
                    {
                        topsseriesid = 0;
                        bottomsseriesid = 0;
                    }

                    currentcostumesdata.Add(c);
                }
            }
        }

        /// <summary>
        /// Resets the worn list and appearances from saved actor data but leaves the series ids and
        /// position as they are. Callers refill currentcostumesdata themselves.
        /// </summary>
        public void InitAppearance()
        {
            currentcostumesdata.Clear();
            currentappearances = actordata.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
        }

        /// <summary>
        /// コスチューム変更処理
        /// </summary>
        public void CostumeChange(MUCostumeWindowInfo.CostumeType selecttype, MUCostumeWindowInfo.CostumeWindowInfo selectdata, List<MUCostumeWindowInfo.CostumeWindowInfo> allcostumes)
        {
            //Apiに渡すのはコレクションid
            var elements = new MUActorAppearance.Elements(selectdata.basedata.appearanceId);
            elements.chara = actorid;

            // Every change starts with no insertion target and no series, and the branches below
            // set whatever applies.
            inserttargetid = 0;

            topsseriesid = 0;
            bottomsseriesid = 0;

            if (selecttype == MUCostumeWindowInfo.CostumeType.Set)
            {
                //セットデータはさくっと入れ替える
                currentcostumesdata.Clear();
                currentappearances[0] = elements;
                currentcostumesdata.Add(selectdata.basedata);
                position = new List<int> { 3 };
            }
            else if (selecttype == MUCostumeWindowInfo.CostumeType.Tops)
            {
                topsseriesid = selectdata.basedata.seriesid; //セットボーナス用

                // When two pieces are worn, only the top in slot 0 is swapped. Coming from a set
                // or from nothing, the list is rebuilt with this top and a bottoms partner is
                // picked for slot 1.
                if (currentcostumesdata.Count == 2)
                {
                    currentappearances[0] = elements;
                    currentcostumesdata[0] = selectdata.basedata;
                }
                else
                {
                    currentcostumesdata.Clear();
                    currentappearances[0] = elements;
                    currentcostumesdata.Add(selectdata.basedata);
                    ChangeCostumeSetToSeparate(1, selectdata.basedata.seriesid); //セパレート→セットにしたなら、もう一方をセパレートで選択したものの種類、同じセットにしていく
                }
                position = new List<int> { 1, 2 };
            }
            else
            {
                bottomsseriesid = selectdata.basedata.seriesid; //セットボーナス用

                if (currentcostumesdata.Count == 2)
                {
                    currentappearances[1] = elements;
                    currentcostumesdata[1] = selectdata.basedata;
                }
                else
                {
                    // Here the partner top is added before the bottoms, so the list keeps the
                    // order top, then bottoms.
                    currentcostumesdata.Clear();
                    ChangeCostumeSetToSeparate(0, selectdata.basedata.seriesid); //セパレート→セットにしたなら、もう一方をセパレートで選択したものの種類、同じセットにしていく
                    currentappearances[1] = elements;
                    currentcostumesdata.Add(selectdata.basedata);
                }
                position = new List<int> { 1, 2 };
            }
        }

        /// <summary>
        /// セパレート→セントに変更したとき用コスチューム変更
        /// </summary>
        private void ChangeCostumeSetToSeparate(int index, int sid_)
        {
            // Picks a partner piece for the given slot from the filtered list of the other
            // category. It takes the first entry with the same series if there is one. Otherwise
            // it takes the actor's default piece, looked up first in the filtered list and then in
            // all costumes. Example: a series-9 top chosen while wearing a set looks for a
            // series-9 bottoms and falls back to the default bottoms.
            MUCostumeData costume;

            //シリーズ違いの同じような種類の服があるかどうか
            if (index == 1)
            {
                var da = _sort.GetSortFilteredCostumesData(costumes, _sortdata, actorid, MUCostumeWindowInfo.CostumeType.Bottoms);
                if (da.Any(sid => sid.basedata.seriesid == sid_))
                {
                    costume = da.FirstOrDefault(id => id.basedata.seriesid == sid_).basedata;
                }
                else
                {
                    costume = (da.FirstOrDefault(id => id.basedata.appearanceId == MUCostumeSettingDefaultCostume.GetBottoms(actorid)) ?? costumes.FirstOrDefault(id => id.basedata.appearanceId == MUCostumeSettingDefaultCostume.GetBottoms(actorid))).basedata;
                }
            }
            else
            {
                var da = _sort.GetSortFilteredCostumesData(costumes, _sortdata, actorid, MUCostumeWindowInfo.CostumeType.Tops);
                if (da.Any(sid => sid.basedata.seriesid == sid_))
                {
                    costume = da.FirstOrDefault(id => id.basedata.seriesid == sid_).basedata;
                }
                else
                {
                    costume = (da.FirstOrDefault(id => id.basedata.appearanceId == MUCostumeSettingDefaultCostume.GetTops(actorid)) ?? costumes.FirstOrDefault(id => id.basedata.appearanceId == MUCostumeSettingDefaultCostume.GetTops(actorid))).basedata;
                }
            }

            var elements = new MUActorAppearance.Elements(costume.appearanceId);
            if (index == 1)
            {
                bottomsseriesid = costume.seriesid; //セットボーナス用
            }
            else
            {
                topsseriesid = costume.seriesid; //セットボーナス用
            }
            //Apiに渡すのはコレクションid
            elements.chara = actorid;
            currentappearances[index] = elements;
            currentcostumesdata.Add(costume);

            // The partner's series becomes the insertion target, so the scene puts the partner
            // back into the list as a set-bonus entry.
            inserttargetid = costume.seriesid;

        }
    }
}
