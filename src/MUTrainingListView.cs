/*
 * Builds and drives the training list: group header rows, with one selected group expanded into
 * its training rows beneath. Init or UpdateList store the group data and rebuild everything
 * through InitList. InitList queues one background image per header and one per training row, and
 * hands the rows to the list view only after all images have loaded. OnSelectListItem either
 * expands or collapses a group in place, tracking the expanded block with innerindex and
 * innercount. For a training row it instead checks the status cap, favor and money, then opens a
 * confirmation dialog that hands the choice to the scene.
 */
using Weltavan;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Weltavan.ServerApi.SApis;
using UnityEngine.UI;

public class MUTrainingListView : MonoBehaviour
{
    [SerializeField]
    MUTrainingScene _scene;
    [SerializeField]
    MUUIListViewController _listview;

    /// <summary>
    /// True while one group's training rows are inserted in the list; innerindex and innercount are
    /// only meaningful while it is set.
    /// </summary>
    bool _isopeninneritem = false;

    public bool isopeninneritem
    {
        get
        {
            return _isopeninneritem;
        }
    }

    /// <summary>
    /// Number of training rows inserted under the expanded header.
    /// </summary>
    int innercount;
    /// <summary>
    /// List position of the first training row of the expanded group, which is one past its
    /// header's position.
    /// </summary>
    int innerindex;

    List<MUTrainingJWData.TrainingData> currenttrainingdata;
    MUTrainingJWData.TrainingDetailData selecttraining;
    MUActorData actordata;

    private const string listbg_path_rhythm = "ui_traininglist_rhythm_top";
    private const string listbg_path_technique = "ui_traininglist_technique_top";
    private const string listbg_path_charisma = "ui_traininglist_charisma_top";
    private const string listbg_path_physical = "ui_traininglist_physical_top";
    private const string listbg_path_special_hibiki = "ui_traininglist_special_hibiki_top";
    private const string listbg_path_special_mizu = "ui_traininglist_special_mizu_top";
    private const string listbg_path_special_sora = "ui_traininglist_special_sora_top";

    [SerializeField]
    TrainingAnimator _traininganimation;

    string trainingGroupName = string.Empty;
    /// <summary>
    /// Name of the group that InitList expands again when it rebuilds the list; set whenever a
    /// header is expanded.
    /// </summary>
    string selecttrainingtype = string.Empty;

    MUTrainingJWData.TrainingExeResponceData exedata;


    string prefix = "ui/";

    /// <summary>
    /// Builds the row image path from the training's effect type plus one suffix: for "special" the
    /// suffix comes from the coach id, otherwise from effectfintype 1 to 3. For example effecttype
    /// "rhythm" with effectfintype 2 gives "ui/ui_traininglist_rhythm_normal", and "special" with
    /// coach 11 gives "ui/ui_traininglist_special_sora". A value outside the cases adds no suffix.
    /// </summary>
    string getimagename(MUTrainingJWData.TrainingDetailData d)
    {
        string imagename = "ui/ui_traininglist_";
        imagename += d.effecttype;
        if(d.effecttype == "special")
        {
            switch (d.coachid)
            {
                case 15:
                    imagename += "_hibiki";
                    break;
                case 11:
                    imagename += "_sora";
                    break;
                case 14:
                    imagename += "_mizu";
                    break;
            }
        }
        else
        {
            switch (d.effectfintype)
            {
                case 1:
                    imagename += "_easy";
                    break;
                case 2:
                    imagename += "_normal";
                    break;
                case 3:
                    imagename += "_hard";
                    break;
            }
        }
      
        return imagename;
    }

    public void ChangeActor()
    {

    }
    
    /// <summary>
    /// Stores the actor whose favor is copied into training rows; must run before OnSelectListItem,
    /// which reads actordata.
    /// </summary>
    public void Init(MUTrainingJWData.TrainingResponceData basedata, MUActorData actor)
    {
        actordata = actor;
        currenttrainingdata = basedata.groupTrainingList;
        _isopeninneritem = false;
        InitList();
    }
    /// <summary>
    /// Rebuilds the list from new group data, for example after a training run, keeping the actor
    /// set by Init.
    /// </summary>
    public void UpdateList(List<MUTrainingJWData.TrainingData> infos)
    {
        currenttrainingdata = infos;
        InitList();
    }
    /// <summary>
    /// Clears the list view at once, then rebuilds the row infos; the new rows appear only when the
    /// image load group completes, so the list stays empty while images load.
    /// </summary>
    void InitList()
    {
        List<UUResources.IRequest> reqs = new List<UUResources.IRequest>();
        _listview.SetItemInfos(null);
        _isopeninneritem = false;
        List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
        for (int i = 0; i < currenttrainingdata.Count; i++)
        {
            
            // Declared inside the loop so each image callback below writes to its own row info
            // rather than to the last one.
            MUTrainingJWData.MUTrainingTrainingListItemViewInfo info = new MUTrainingJWData.MUTrainingTrainingListItemViewInfo();


            string bgname = string.Empty;
            switch (currenttrainingdata[i].trainingGroupName)
            {
                case "リズム" :
                    bgname = listbg_path_rhythm;
                    break;
                case "テクニック":
                    bgname = listbg_path_technique;
                    break;
                case "カリスマ":
                    bgname = listbg_path_charisma;
                    break;
                case "フィジカル":
                    bgname = listbg_path_physical;
                    break;
                // Special groups pick their background from the coach of their first training, so
                // such a group needs at least one training.
                case "スペシャル" :
                    switch (currenttrainingdata[i].trainingList[0].coachid)
                    {
                        case 15:
                            bgname = listbg_path_special_hibiki;
                            break;
                        case 11:
                            bgname = listbg_path_special_sora;
                            break;
                        case 14:
                            bgname = listbg_path_special_mizu;
                            break;
                    }
                    break;
            }
            reqs.Add(new UUResources.Request<UnityEngine.Texture2D>(prefix + bgname, r => info.image = r.asset.ToSprite()));
            info.data = currenttrainingdata[i];
            info.detaildata = null;
            // The group remembered from the last expansion is expanded again on rebuild. Its
            // header is followed by its training rows, and innerindex records the position right
            // after the header; a header at 2 gives innerindex 3.
            if(selecttrainingtype == currenttrainingdata[i].trainingGroupName)
            {
                info.isactive = true;
                var inneritems = GetInnerItem(info, reqs);

                infos.Add(info);
                innerindex = infos.Count;
                innercount = inneritems.Count;

                infos.AddRange(inneritems);
                _isopeninneritem = true;
            }
            else
            {
                infos.Add(info);

            }
            
        }

        // The callback runs once every queued image request has finished, so each row has its
        // sprite before the list view sees it.
        UUResources.RequestGroup.LoadGroup(reqs.ToArray(), r=>
        {
            _listview.SetItemInfos(infos);
        });

    }

    /// <summary>
    /// Creates one row info per training of the group whose name matches selectinfo. Each carries
    /// the group, the training, current money and the actor's favor for the affordability display,
    /// and queues its image into req. The returned rows get their sprites only once the caller
    /// loads req.
    /// </summary>
    List<MUUIListItemView.Info> GetInnerItem(MUTrainingJWData.MUTrainingTrainingListItemViewInfo selectinfo, List<UUResources.IRequest> req)
    {
        var inneritem = currenttrainingdata.FirstOrDefault(id => id.trainingGroupName == selectinfo.data.trainingGroupName);

        List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();

        foreach(var sp in inneritem.trainingList)
        {
            MUTrainingJWData.MUTrainingTrainingListItemViewInfo info = new MUTrainingJWData.MUTrainingTrainingListItemViewInfo();

            info.enne = MUGameManager.instance.ownUserData.enne;
            info.fav = actordata.favor;

            info.data = inneritem;
            info.detaildata = sp;

            req.Add(new UUResources.Request<UnityEngine.Texture2D>(getimagename(sp), r => info.image = r.asset.ToSprite()));
            infos.Add(info);

        }

        return infos;
    }


    /// <summary>
    /// Header rows toggle their group. Training rows run checks in order: status cap, then favor,
    /// then money; each failure shows a dialog and stops.
    /// </summary>
    public void OnSelectListItem()
    {
        var selected = _listview.selectedInfo;
        var index = _listview.selectedIndex;

        List<UUResources.IRequest> req = new List<UUResources.IRequest>();

        MUTrainingJWData.MUTrainingTrainingListItemViewInfo itemInfo = selected as MUTrainingJWData.MUTrainingTrainingListItemViewInfo;
        // A header row: its training rows are built and their images loaded before the list
        // changes, so the row positions are worked out inside the callback.
        if (itemInfo.detaildata == null)
        {
            var inneritems = GetInnerItem(itemInfo, req);
            UUResources.RequestGroup.LoadGroup(req.ToArray(), c => {
                if (_isopeninneritem)
                {
                    // Header above the expanded block: removing the block does not move it, so the
                    // new rows go right below it. With headers at 0, 1 and 2 and header 1 expanded
                    // (innerindex 2), tapping 0 removes the block and inserts at 1.
                    if (index < innerindex - 1)
                    {
                        _listview.RemoveItemInfos(innerindex, innercount);
                        index++;
                    }
                    else if (index == innerindex - 1)
                    {
                        _listview.RemoveItemInfos(innerindex, innercount);
                        _isopeninneritem= false;
                        return;
                    }
                    else
                    {
                        _listview.RemoveItemInfos(innerindex, innercount);
                        index -= (innercount - 1);
                    }
                }
                else
                {
                    // Nothing expanded: insert right below the tapped header.
                    index++;
                }
                selecttrainingtype = itemInfo.data.trainingGroupName;
                _listview.InsertItemInfos(index, inneritems);
                innerindex = index;
                innercount = inneritems.Count;
                _isopeninneritem = true;
                _listview.RefreshItemInfos();
            });
        }
        else
        {
            // A non-empty result names the status that is already at its cap.
            if (isfullstatus(itemInfo.detaildata).Length > 0)
            {
                MUDialogs.Show("トレーニング実行不可", "これ以上<color=red>" + isfullstatus(itemInfo.detaildata) + "</color>のステータスは上がりません。", null, "閉じる", null);
            }
            else
            {
                if (actordata.favor < itemInfo.detaildata.restrictedFavor) { MUDialogs.Show("トレーニング実行不可", "まだこのトレーニングを行うことはできません", null, "閉じる", null); }
                else
                {
                    if (MUGameManager.instance.ownUserData.enne < itemInfo.detaildata.useMoney) { MUDialogs.Show("トレーニング実行不可", "必要な<color=red>エンヌ</color>が不足しています", null, "閉じる", null); }
                    else
                    {
                        // Special trainings load the coach's actor resources first, then show
                        // their own notice dialog.
                        if (itemInfo.detaildata.isspecialtraining)
                        {
                            SpecialTrainingNotice(itemInfo);
                        }
                        else
                        {
                            MUTrainingDialog.ShowTrainingNoticeDialog(itemInfo, "トレーニング実行確認", MUChara.Infos.GetName(actordata.actorId), "実行", "閉じる", () => { _scene.OnSelectTrainingListItem(itemInfo); }, null, null);
                            trainingGroupName = itemInfo.data.trainingGroupName;
                        }
                        
                    }
                    
                }
            }
        }
    }


    /// <summary>
    /// Loads the actor resources for the training's coach, then shows the special notice dialog;
    /// confirming it passes the row to the scene to run the training.
    /// </summary>
    private void SpecialTrainingNotice(MUTrainingJWData.MUTrainingTrainingListItemViewInfo iteminfo)
    {
        List<UUResources.IRequest> req = new List<UUResources.IRequest>();

        _traininganimation.AddCoachActorResourcesRequests(req, iteminfo.detaildata.coachid);
        
        UUResources.RequestGroup.LoadGroup(req.ToArray(), r =>
        {
            MUTrainingDialog.ShowSpecialTrainingNoticeDialog(iteminfo, "トレーニング実行確認", MUChara.Infos.GetName(actordata.actorId), "実行", "閉じる", () => { _scene.OnSelectTrainingListItem(iteminfo); }, null, null);
            trainingGroupName = iteminfo.data.trainingGroupName;
        }, (pv) => { }, null, 5);

    }



    /// <summary>
    /// Returns the label of the training's status when its exp equals its next-level exp, else the
    /// empty string. Effect types other than the four listed, such as "special", get the empty
    /// string and so pass the check.
    /// </summary>
    string isfullstatus(MUTrainingJWData.TrainingDetailData d)
    {
        switch (d.effecttype)
        {
            case "rhythm":
                if (actordata.rhythmexp == actordata.rhythmnextexp)
                {
                    return "リズム";
                }
                break;
            case "technique":
                if (actordata.techniqueexp == actordata.techniquenextexp)
                {
                    return "テクニック";
                }
                break;
            case "physical":
                if (actordata.physicalexp == actordata.physicalnextexp)
                {
                    return "フィジカル";
                }
                break;
            case "charisma":
                if (actordata.charismaexp == actordata.charismanextexp)
                {
                    return "カリスマ";
                }
                break;
        }

        return string.Empty;
    }
}
