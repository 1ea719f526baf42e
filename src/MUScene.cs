/*
 * Base for game scenes; Awake makes the scene the static main instance. Unless a scene transition
 * is in progress, Awake schedules setup, which loads and starts the scene's BGM, then calls
 * SetupScene with progress sent to MUProgressView, and on completion hides progress, fades the
 * scene in and starts it. Subclasses customize the virtual hooks, and actions queued with
 * AddStartSceneEvent run once when StartScene runs.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using PRITALIX;

public class MUScene : UUMonoBehaviour {
    protected static MUScene s_mainInstance;

    public static MUScene main {
        get {
            return s_mainInstance;
        }
    }

    public static GameObject dialogRoot
    {
        get {
            return s_mainInstance == null ? null : s_mainInstance.GetDialogRoot();
        }
    }

    protected virtual GameObject GetDialogRoot()
    {
        return null;
    }

    public bool isStandAloneMode {
        get {
            return false;
        }
    }

    protected virtual object GetStandAloneData() {
        return null;
    }

    public virtual bool needInit {
        get {
            return true;
        }
    }

    public virtual bool pushTransitionHistory {
        get {
            return true;
        }
    }

    public virtual string bgmName {
        get {
            return "bgm_01";
        }
    }

    public virtual string tutorial
    {
        get {
            return null;
        }
    }

    //  シーン開始時のイベント
    private event Action _onStartScene;

    #region messages

    protected virtual void Awake() {
        s_mainInstance = this;

        MUGameManager.instance.UpdateResolution(gameObject, true);
        // During a transition setup is not started here; otherwise StartSetupScene is deferred
        // through DelayActionWithFrameCount.
        if (!MUGameManager.instance.isTransitioningScene) this.DelayActionWithFrameCount(StartSetupScene);
    }

    #endregion messages

    private void LoadBGM(Action completion) {

        // A null or empty bgmName skips loading and completes at once, leaving the current BGM
        // untouched.
        if(string.IsNullOrEmpty(bgmName)) {
            completion();
            return;
        }

        var audioBGM = MUGameManager.instance.audioBGM;

        List<UUResources.IRequest> reqs = new List<UUResources.IRequest>();

        // The clip is assigned per request, and playback starts only once the whole group has
        // finished loading.
        MUAudio<MUAudioBGM>.AddResourceRequests(reqs, bgmName, result => {
            audioBGM.clip = result.asset;
        });

        UUResources.RequestGroup.LoadGroup(reqs.ToArray(), result => {

            audioBGM.PlayLoop();
            completion();
        }, pv => {
        }, null, 5);
    }

    private void StartSetupScene() {

        LoadBGM(() => {

            SetupScene(GetStandAloneData(), value => {

                MUProgressView.progress = value;

            }, () => {

                MUProgressView.Hide();

                FadeInScene();
                StartScene();
            });
        });
    }

    public virtual void SetupScene(object data, Action<float> progress, Action completion) {

        // The default reports full progress and completes immediately.
        progress?.Invoke(1.0f);
        completion?.Invoke();
    }

    public virtual void FadeInScene() {
    }

    /// <summary>
    /// Overrides that skip the base call never fire the queued start events.
    /// </summary>
    public virtual void StartScene()
    {
        //ここのタイミングでやる.
        _onStartScene?.Invoke();
        // Clearing makes each queued action run once; actions added later wait for the next
        // StartScene call.
        _onStartScene = null;
    }

    #region events

    protected void AddStartSceneEvent( Action eve )
    {
        _onStartScene += eve;
    }

    #endregion events
}
