/*
 * Runs the mission scene. Setup requests missions with the name all, hands every category's list
 * and badge value to the top menu, then loads background, UI and tutorial resources and builds the
 * list. Choosing a category either reuses the list the top menu already holds or fetches that
 * category; OnPushAction, given to CreateListView, always refetches. The bulk receive button sums
 * the returned rewards by name into one dialog, and once it is closed refreshes every category and
 * then the current one. The top menu's currentToggle decides which category is shown and
 * refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Weltavan.ServerApi.SApis;
using MUMissionJWData;

public class MUMIssionManager : MUScene
{
    // ミッションボード全ての内容を管理するクラス
    [SerializeField]
    private MUMissionUIMenu _uiCanvas;

    [SerializeField]
    private MUMissionBackGround _bgCanvas;

    [SerializeField]
    private MUMissionTop _topMenuCanvas;

    private Sprite _compSprite;

    protected override GameObject GetDialogRoot ()
    {
        return this._uiCanvas.dialogRoot;
    }

    /// <summary>
    /// Initialises the top menu and requests missions with the name all. Only after that response
    /// does it batch the background, UI and tutorial-slide requests. completion is called from the
    /// batch callback, so setup is not reported finished before both the mission data and the
    /// resources are in.
    /// </summary>
    public override void SetupScene(object data,Action<float> progress,Action completion)
    {
        _topMenuCanvas.Init ();
        CallMissionApi (() =>
        {
            var requests = new List<UUResources.IRequest> ();
            this._bgCanvas.AddResourcesRequests (requests);
            this._uiCanvas.AddResourcesRequests (requests);

             // Tutorial-slide resources join the same batch; the returned value is shown once
             // loading ends.
             var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed (MUTutorialSlide.SlideType.Mission,requests);
            UUResources.RequestGroup
                .LoadGroup
                (
                    requests.ToArray (),(result) =>
                    {
                        // Stores tutorial step 2 each time the scene's resources finish loading.
                        MUStorageParam<MUTutorialParam>.Write ("Step",2);
                        // Called without a toggle: if the top menu has no current toggle yet, this
                        // stores null as current and builds the list from the data CallMissionApi
                        // already handed over.
                        this.OnPushChangeMissionType ();

                        completion ();
                        // completion is reported before the tutorial slide is shown.
                        MUTutorialSlide.Show (tutorialSlide);
                    },
                    (pv) =>
                    {
                        // Maps load progress pv from 0–1 onto 0.4–1.0: pv 0 gives 0.4, pv 0.5
                        // gives 0.7, pv 1 gives 1.0.
                        progress (0.4f + pv * 0.6f);
                    }
                );
        },
                    "all");
    }

    /// <summary>
    /// Fetches missions for missionName and, for each category key in the response, passes its list
    /// to the top menu and sets its badge; completion is called inside the response callback after
    /// every category is applied.
    /// </summary>
    private void CallMissionApi (Action completion,string missionName = "all")
    {
        MissionDataManager missionData = new MissionDataManager ();
        List<string> readAssetNameList = new List<string> ();

        MUServerApi.instance.InvokeWWW
        ( 
            new Weltavan.ServerApi.SApis.Mission.MissionList(missionName.ToString(),(api,responce) =>
            {
                missionData = PRITALIX.JWData.Create<MissionDataManager>(responce.data);

                readAssetNameList.Add(missionData.completionImage);

                Debug.Log (missionName);
                Debug.Log (missionData.missionDataList.dic.Count);
                foreach (KeyValuePair<string,List<MissionData>> a in missionData.missionDataList.dic)
                {
                    this._topMenuCanvas.UpdateMission (a.Value,a.Key);

                    if (a.Value.Count != 0)
                    {
                        // The badge is the largest achievedCount in the list, starting from 0:
                        // values 1, 3, 2 give 3, and all-zero or negative values give 0.
                        int mostMissionClear = 0;
                        foreach (var missionSet in a.Value)
                        {
                            if (missionSet.achievedCount > mostMissionClear)
                            {
                                mostMissionClear = missionSet.achievedCount;
                            }
                        }

                        this._topMenuCanvas.UpdateBadge (a.Key,mostMissionClear);
                    } else
                    {
                        // An empty category gets badge 0.
                        this._topMenuCanvas.UpdateBadge (a.Key,0);
                    }
                }
 
                completion ();
            })
        );
    }

    /// <summary>
    /// Passed to CreateListView; refetches the given category.
    /// </summary>
    public void OnPushAction (string type)
    {
        Debug.Log (type);
        this.ForceUpdateMissionData (type);
    }

    /// <summary>
    /// Always sends a new request for type, unlike UpdateMissionData. The response callback only
    /// parses the data; the list and badge are refreshed in the second InvokeWWW action, which
    /// reads the missionData the callback replaced.
    /// </summary>
    public void ForceUpdateMissionData (string type)
    {
        Debug.Log (type);

        MissionDataManager missionData = new MissionDataManager ();
        MUServerApi.instance.InvokeWWW
        ( 
            new Weltavan.ServerApi.SApis.Mission.MissionList(type.ToString(),(api,responce) =>
            {
                missionData = PRITALIX.JWData.Create<MissionDataManager>(responce.data);
            }),
            () =>
            {
                Debug.Log (missionData.missionDataList.dic.Count);
                // Logging only: each category key with its list count or null.
                foreach (KeyValuePair<string,List<MissionData>> a in missionData.missionDataList.dic)
                {
                    Debug.Log (a.Key);
                    if (a.Value == null)
                    {
                        Debug.Log ("null");
                    } else
                    {
                        Debug.Log (a.Value.Count);
                    }
                }

                Debug.Log (type.ToString ());
                Debug.Log (type.ToString ().Length);
                // GetMissionData matches on the text of type before the first space, so type must
                // begin with normal, daily, weekly or limited; any other name yields null.
                List<MissionData> currentMissionDataList = missionData.missionDataList.GetMissionData(type.ToString ());
                Debug.Log (currentMissionDataList.Count);

                // The top menu receives the new list before CreateListView rebuilds the rows from
                // it.
                this._topMenuCanvas.UpdateMission (currentMissionDataList,type.ToString ());
                this._topMenuCanvas.CreateListView (OnPushAction);

                if (currentMissionDataList.Count != 0)
                {
                    // Same badge rule as CallMissionApi, applied only to this category.
                    int mostMissionClear = 0;
                    foreach (var missionSet in currentMissionDataList)
                    {
                        if (missionSet.achievedCount > mostMissionClear)
                        {
                            mostMissionClear = missionSet.achievedCount;
                        }
                    }

                    this._topMenuCanvas.UpdateBadge (type,mostMissionClear);
                } else
                {
                    this._topMenuCanvas.UpdateBadge (type,0);
                }
            }
        );
    }

    /// <summary>
    /// If the top menu already holds missions for type (isExitMission), the list is rebuilt with no
    /// request; otherwise the category is fetched first. Either path shows the empty-state text
    /// exactly when currentSelectMissionData is empty, and neither calls UpdateBadge.
    /// </summary>
    public void UpdateMissionData (string type)
    {
        if (this._topMenuCanvas.isExitMission (type))
        {
            this._topMenuCanvas.CreateListView (OnPushAction);

            if (this._topMenuCanvas.currentSelectMissionData.Count == 0)
            {
                _topMenuCanvas.ShowNoneMissionText (true);
            } else
            {
                _topMenuCanvas.ShowNoneMissionText (false);
            }
            return;
        }

        MissionDataManager missionData = new MissionDataManager ();
        MUServerApi.instance.InvokeWWW
        ( 
            new Weltavan.ServerApi.SApis.Mission.MissionList(type.ToString(),(api,responce) =>
            {
                missionData = PRITALIX.JWData.Create<MissionDataManager>(responce.data);
            }),
            () =>
            {
                Debug.Log (missionData.missionDataList.dic.Count);

                List<MissionData> currentMissionDataList = missionData.missionDataList.GetMissionData(type.ToString ());
                this._topMenuCanvas.UpdateMission (currentMissionDataList,type.ToString ());
                this._topMenuCanvas.CreateListView (OnPushAction);

                if (this._topMenuCanvas.currentSelectMissionData.Count == 0)
                {
                    _topMenuCanvas.ShowNoneMissionText (true);
                } else
                {
                    _topMenuCanvas.ShowNoneMissionText (false);
                }
            }
        );
    }

    public class ShowItem
    {
        public string _name;

        public int _num;

        public ShowItem(string name,int num)
        {
            this._name = name;
            this._num = num;
        }
    }

    /// <summary>
    /// The first call, while the top menu has no current toggle, only records t and builds the list
    /// from data already loaded. Later calls ignore a toggle turning off and a reselect of the
    /// current toggle; otherwise currentToggle becomes t and the category named by the toggle's
    /// GameObject name is shown.
    /// </summary>
    public void OnPushChangeMissionType (Toggle t = null)
    {
        if (_topMenuCanvas.currentToggle == null)
        {
            _topMenuCanvas.currentToggle = t;
            this._topMenuCanvas.CreateListView (OnPushAction);
            return;
        }

        if (t.isOn)
        {
            if (_topMenuCanvas.currentToggle.Equals (t))
            {
                return;
            }
            _topMenuCanvas.currentToggle = t;
            this.UpdateMissionData (t.name);
        }
    }

    public void OnPushAllGetRewardButton ()
    {
        // ミッションの一括受け取り
        MUServerApi.instance.InvokeWWW
            (
                new Weltavan.ServerApi.SApis.Mission.MissionAcceptAll(
                    (api, responce) =>
                    {
                        // Code 3001 shows only the failure dialog; nothing is parsed or refreshed.
                        if (responce.code == 3001)
                        {
                            MUDialogs.Show("受け取り失敗","受け取りに失敗しました", () => { }, "閉じる");
                        }
                        else
                        {
                            AllRewardGet rewardAll = PRITALIX.JWData.Create<AllRewardGet>(responce.data);
                            if (rewardAll.info.Count != 0)
                            {
                                // Rewards are merged by name alone: two entries with the same name
                                // and num 10 and 5 become one line showing 15.
                                Dictionary<string, int> outRewardData = new Dictionary<string, int>();
                                foreach (var rev in rewardAll.info)
                                {
                                    int nowNum = 0;
                                    Debug.Log(rev.reward.name);
                                    Debug.Log(rev.reward.num);
                                    if (!outRewardData.TryGetValue(rev.reward.name, out nowNum))
                                    {
                                        outRewardData.Add(rev.reward.name, rev.reward.num);
                                    }
                                    else
                                    {
                                        outRewardData[rev.reward.name] = nowNum + rev.reward.num;
                                    }
                                }
                                // Each line reads name × count with the count in orange rich text;
                                // a blank line opens the text and the present-box note closes it.
                                string str = "\n";
                                foreach (var a in outRewardData)
                                {
                                    str += a.Key + " × <color=orange>" + a.Value + "</color>\n";
                                }
                                str += "\n報酬はプレゼントボックスに送られます";
                                // Only the close action refreshes: it refetches all categories,
                                // then force-updates the category of the current toggle so that
                                // list and its badge are rebuilt.
                                MUMissionDialogs.ShowMissionAllReward(str, () =>
                                {
                                    this.CallMissionApi(() =>
                                    {
                                        this.ForceUpdateMissionData(_topMenuCanvas.currentToggle.name);
                                    }, "all");
                                }, null, null);
                            }
                            else
                            {
                                // An empty reward list shows the nothing-to-receive dialog
                                // instead.
                                MUDialogs.Show("達成したミッションがありません", "受け取る報酬がありませんでした", () => { }, "閉じる");
                            }
                        }
                    })
            );
    }

    /// <summary>
    /// Returns to the previous scene; when GoBackToPrevScene returns false, changes to Home with
    /// the QuickStar transition.
    /// </summary>
    public void OnPushReturnButton()
    {
        if (!MUGameManager.instance.GoBackToPrevScene())
        {
            MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar, true);
        }
    }
}
