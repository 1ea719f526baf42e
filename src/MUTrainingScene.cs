/*
 * Runs the training screen: setup asks the server for the actor to show, lets a passed-in id
 * override it, then loads the menu, tutorial slide and backgrounds while reporting progress.
 * Choosing a cast reloads that actor's appearance, 2D portrait and training list. A confirmed
 * training is sent to the server and animated, and its results are shown through dialogs and the
 * status window before the list is rebuilt with the new data. actordata, charaid, exedata and
 * selecttraining are shared between these steps, so each step relies on the one before having run.
 */
using Weltavan;

using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Weltavan.ServerApi.SApis;

//! @brief トレーニング画面のシーンを管理するクラス
public class MUTrainingScene : MUScene
{
    [SerializeField]
    MUUILoadBackground[] _backgrounds;

    [SerializeField]
    MUTrainingCharactorStatusWindow _charawindow;


    [SerializeField]
    MUUIMenuRef _uiMenuRef;

    [SerializeField]
    GameObject _dialogRootObj;
    protected override GameObject GetDialogRoot() { return _dialogRootObj; }

    public override string bgmName { get { return "bgm_02"; } }

    MUTrainingJWData.TrainingResponceData currenttrainingdata;
    MUTrainingJWData.TrainingActorGetResponceData actorid;

    MUTrainingJWData.TrainingExeResponceData exedata;

    MUTrainingJWData.TrainingListSendData senddata;

    MUActorData actordata;

    MUTrainingJWData.TrainingDetailData selecttraining;

    [SerializeField]
    MUActorCastSelect _castSelectCanvas;

    [SerializeField]
    MUActorController _actor;
    [SerializeField]
    TrainingAnimator _animation;

    [SerializeField]
    MUTrainingListView _listview;

    /// <summary>
    /// Portraits already loaded, keyed by actor id, so switching back to an actor skips the load.
    /// </summary>
    Dictionary<int, GameObject> chara2ds = new Dictionary<int, GameObject>();

    int charaid;

    /// <summary>
    /// Portrait prefab names for actor ids 1 to 8; ids outside this table have no portrait.
    /// </summary>
    Dictionary<int, string> characterDefaultPrefabID = new Dictionary<int, string>()
    {
        {1, "momo_00200"},
        {2, "ayari_00200"},
        {3, "nanase_00200"},
        {4, "mashiro_00200"},
        {5, "yura_00200"},
        {6, "waon_00200"},
        {7, "hatsuhi_00200"},
        {8, "nao_00200"}
    };

    /// <summary>
    /// Coach of the last training sent, used as the story character when GoStory runs.
    /// </summary>
    int coactid;

    /// <summary>
    /// FirstOrDefault on a missing key yields a default pair, so an unknown id returns null.
    /// </summary>
    string Getcharaidtopath(int charaid)
    {
        return characterDefaultPrefabID.FirstOrDefault(k => k.Key == charaid).Value;
    }

    /// <summary>
    /// セットアップ処理
    /// </summary>
    public override void SetupScene(object data_, Action<float> progress, Action completion)
    {
        // The response callback only parses the data; everything else waits for onCompletion, so
        // actorid is set before it is read.
        MUServerApi.instance.InvokeWWW(new MUServerApisTraining.TrainingActorGet(onResponse: (api, responce) =>
        {
            this.actorid = PRITALIX.JWData.Create<MUTrainingJWData.TrainingActorGetResponceData>(responce.data);

        }), onCompletion: () =>
        {
            progress(0.1f);
            this.charaid = this.actorid.actorid;

            // A passed-in scene argument, which must be an int, replaces the server's choice of
            // actor.
            if (data_ != null)
            {
                this.charaid = (int)data_;
            }

            // The cast change starts through the coroutine and runs alongside the resource loading
            // below.
            StartCoroutine(coCastChange());


            List<UUResources.IRequest> req = new List<UUResources.IRequest>();
            _uiMenuRef.AddResourcesRequests(req);
            var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Training, req);

            foreach (var background in _backgrounds)
            {
                background.AddResourcesRequests(req);
            }

            // Progress maps the load into the remaining 90 percent: pv 0.5 reports 0.55, and pv 1
            // reports 1.
            UUResources.RequestGroup.LoadGroup(req.ToArray(), r =>
            {
                MUTutorialSlide.Show(tutorialSlide);

                completion();
                
            }, pv => progress(0.1f + pv * 0.9f));


           
        });

    }

	/// <summary>
	/// Shows the cast dialog; the cast canvas draws the current actor while the dialog is up and is
	/// switched off whether a new cast is chosen or the dialog is closed.
	/// </summary>
	public void OnPressCastSelectButton()
	{
		MUCastSelectDialog.GetContentDialog(false).ShowWithButton("キャスト選択",
			finishPlayShowAction :() => { this._castSelectCanvas.SetDrawMode(true, null, this.charaid); },
			changeAction :() =>
			{
                this.charaid = this._castSelectCanvas.GetAppearance().chara;
                CastChange();

                this._castSelectCanvas.SetDrawMode(false, null, 0);

            },
			closeAction :() => { this._castSelectCanvas.SetDrawMode(false, null, 0); },
			completion :null);
	}


    /// <summary>
    /// Loads the student actor resources queued by the animator; both callbacks are optional and
    /// skipped when null.
    /// </summary>
    public void ActorSetUp(Action<float> progress = null, Action completion = null)
    {

        List<UUResources.IRequest> req = new List<UUResources.IRequest>();
        _animation.AddStudenetActorResourcesRequests(req);

        UUResources.RequestGroup.LoadGroup(req.ToArray(), f =>
        {
            if(completion != null)
            {
                completion();
            }
            
        }, pv=>
        {
            if(progress != null)
            {
                progress(pv);
            }
            
        }, null, 5);
    }

    /// <summary>
    /// Switches everything to charaid: actor data and appearance, animator resources, the portrait
    /// and the training list. The list comes from the server and reaches the list view only on
    /// completion.
    /// </summary>
    void CastChange()
    {
        this.actordata = MUGameManager.instance.ownUserData.GetActorData(this.charaid);
        var app = actordata.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
        _animation.SetStudentAppearances(app);
        ActorSetUp();
        this.senddata = new MUTrainingJWData.TrainingListSendData();
        this.senddata.actorid = this.charaid;

        if (chara2ds.Any(k => k.Key == charaid))
        {
            _charawindow.SetInfo(actordata, chara2ds[charaid]);
        }
        else
        {
            // Copy of the requested id kept for the callback, since charaid can change again
            // before the load ends.
            int loadingid = charaid;
            UUResources.RequestGroup.LoadGroup(new UUResources.IRequest[] {
            new UUResources.Request<UnityEngine.GameObject>(Getcharaidtopath(charaid), r=> {
                if (r.code == UUResources.ResultCode.Success)
                {
                    // Only successful loads are cached, under the id they were asked for, and
                    // shown only while that actor is still the cast; after a failure the next
                    // switch tries again.
                    chara2ds[loadingid] = r.asset;
                    if (loadingid == charaid)
                    {
                        _charawindow.SetInfo(actordata, r.asset);
                    }
                }
            }) },
            basePath_: "actor2d");
        }

        // The list is fetched per actor through senddata, so it must be requested after charaid is
        // final.
        MUServerApi.instance.InvokeWWW(new MUServerApisTraining.TrainingActorList(data: senddata, onResponse: (api, responce) =>
        {
            this.currenttrainingdata = PRITALIX.JWData.Create<MUTrainingJWData.TrainingResponceData>(responce.data);


        }), onCompletion: () =>
        {
            _listview.Init(currenttrainingdata, actordata);
        });


    }

    /// <summary>
    /// Waits one frame before and one after the cast change.
    /// </summary>
    IEnumerator coCastChange()
    {
        yield return null;

        CastChange();

        yield return null;
        

    }

    /// <summary>
    /// Asks the server to run the training; the animation plays on completion unless the
    /// response code is 8001 and the limit dialog was shown.
    /// </summary>
    public void OnSelectTrainingListItem(MUTrainingJWData.MUTrainingTrainingListItemViewInfo item)
    {
        this.selecttraining = item.detaildata;
        MUTrainingJWData.TrainingExeSendData t = new MUTrainingJWData.TrainingExeSendData();
        t.actorid = this.charaid;
        t.trainingid = item.detaildata.trainingId;
        // Kept for GoStory, just as selecttraining is kept for the result dialog; both are read
        // after the animation.
        coactid = item.detaildata.coachid;
        // Set in the response callback and read in the completion callback, so the animation is
        // skipped only for that response.
        bool countover = false;
        MUServerApi.instance.InvokeWWW(new MUServerApisTraining.TrainingActorExe(t, onResponse: (api, responce) =>
        {
            this.exedata = PRITALIX.JWData.Create<MUTrainingJWData.TrainingExeResponceData>(responce.data);

            if (responce.code == 8001)
            {
                countover = true;
                MUDialogs.Show("トレーニング実行不可", "実行可能回数を超えています", null, "閉じる",
                    null);
            }

        }), onCompletion: () => {


            if (!countover)
            {
                _animation.PlayTrainingAnimation(item);
            }

        });
    }

  

    /// <summary>
    /// Shows the result of the last run from exedata and selecttraining; closing it runs
    /// UpdateStatusUI.
    /// </summary>
    public void OnFinishDialog()
    {
        MUTrainingDialog.ShowTrainingFinishDialog(exedata, selecttraining, actordata, "トレーニング結果", "閉じる", null, () => { UpdateStatusUI(); }, null, null);
    }
    
    void GoStory()
    {
        MUCharacterStoryManager.SetupData storyData = new MUCharacterStoryManager.SetupData();
        storyData.characterID = coactid;
        MUGame.ChangeScene(MUSceneID.CharacterStory, storyData, MUSceneTransitionType.QuickStar);
    }

    /// <summary>
    /// Picks one of four paths. With a status rise the window animates several rises or one
    /// according to upstatuscount, then shows the rise dialog, chained to the story unlock dialog
    /// when stories were unlocked. Without a rise only the bars animate, followed by the unlock
    /// dialog if any. Only the first unlocked story is named, and its button leads to the coach's
    /// story.
    /// </summary>
    public void UpdateStatusUI()
    {
        if (exedata.allstatus.isStatusUp)
        {


            if (exedata.allstatus.unlockstorys.Count > 0)
            {
                if (exedata.allstatus.upstatuscount > 1)
                {
                    _charawindow.UpdateInfoStatusUpMultiple(exedata.allstatus, exedata.allstatus.upstatuscount, () =>
                    {
                        MUTrainingDialog.ShowTrainingStatusUpDialog(exedata, "ステータス上昇", MUChara.Infos.GetName(charaid), "閉じる", null, () => {
                            MUTrainingDialog.ShowUnlockStoryDialog(
                                "新規ストーリー解放", exedata.allstatus.unlockstorys[0].storyname, "ストーリーへ", "閉じる"
                                , () => { this.GoStory(); }
                                , () => { }
                                , null
                                );
                        }, null, null);
                    }, null);
                }
                else
                {
                    _charawindow.UpdateInfoStatusUpSingle(exedata.allstatus, () =>
                    {
                        MUTrainingDialog.ShowTrainingStatusUpDialog(exedata, "ステータス上昇", MUChara.Infos.GetName(charaid), "閉じる", null, () => {
                            MUTrainingDialog.ShowUnlockStoryDialog(
                                "新規ストーリー解放", exedata.allstatus.unlockstorys[0].storyname, "ストーリーへ", "閉じる"
                                , () => { this.GoStory(); }
                                , () => { }
                                , null
                                );
                        }, null, null);
                    }, null);
                }



            }
            else
            {

                if (exedata.allstatus.upstatuscount > 1)
                {
                    _charawindow.UpdateInfoStatusUpMultiple(exedata.allstatus, exedata.allstatus.upstatuscount, () =>
                    {
                        MUTrainingDialog.ShowTrainingStatusUpDialog(exedata, "ステータス上昇", MUChara.Infos.GetName(charaid), "閉じる", null, null, null, null);
                    }, null);
                }
                else
                {
                    _charawindow.UpdateInfoStatusUpSingle(exedata.allstatus, () =>
                    {
                        MUTrainingDialog.ShowTrainingStatusUpDialog(exedata, "ステータス上昇", MUChara.Infos.GetName(charaid), "閉じる", null, null, null, null);
                    }, null);
                }

            }
        }
        else
        {
            if (exedata.allstatus.unlockstorys.Count > 0)
            {
                _charawindow.UpdateInfoBaranimationOnly(exedata.allstatus, () =>
                {
                    MUTrainingDialog.ShowUnlockStoryDialog(
                          "新規ストーリー解放", exedata.allstatus.unlockstorys[0].storyname, "ストーリーへ", "閉じる"
                          , () => { this.GoStory(); }
                          , () => { }
                          , null
                          );
                });
            }

            else
            {
                _charawindow.UpdateInfoBaranimationOnly(exedata.allstatus, null);
            }
        }
        // These two lines run straight away, not after the animations and dialogs above finish.
        MUGameManager.instance.ownUserData.enne = exedata.allstatus.money;
        _listview.UpdateList(exedata.groupTrainingList);

    }

    public void OnPressBackButton()
    {
        MUGameManager.instance.GoBackToPrevScene();
    }



   

}
