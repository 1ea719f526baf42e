/*
 * Runs a tap-timing calibration. It loads two character actors and the background, shows a standby
 * dialog, then loops a BGM cue and records how far each press of the rhythm button lands from the
 * nearest beat. A beat lasts half the cue length. A per-frame loop first waits for the audio clock
 * to move so it can anchor a start time, then counts taps. After five taps the mean offset is
 * scaled to hundredths of a second, clamped to ±50 and offered for confirmation before it is
 * written to the rhythm offset config. The float received as scene data is handed back when
 * leaving.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using static UUResources;

public class MUConfigRhythmTimingScene : MUScene
{
    [SerializeField]
    private MUUILoadBackground _background;
    [SerializeField]
    private MUActorController _actorL;
    [SerializeField]
    private MUActorController _actorR;
    [SerializeField]
    private Image _rainbow;
    [SerializeField]
    private Image _bottomLight;
    [SerializeField]
    private MUUIButton _rhythmButton;
    [SerializeField]
    private GameObject _uiDialog;
    [SerializeField]
    private TextAsset _acb;
    [SerializeField]
    private MUCRIAudioBGM _audio;

    /// <summary>
    /// Scene data from SetupScene, or 0 when none was given; GoBack passes it to GoBackToPrevScene.
    /// </summary>
    private float _configContentPosition;

    /// <summary>
    /// Motion played on the previous press; OnRhythmDown compares against it to lower the chance of
    /// an immediate repeat.
    /// </summary>
    private MUActor.MotionID _prevMotion;

    /// <summary>
    /// Tint applied to the rainbow and bottom light on release; highlightColor below is applied
    /// while the button is held.
    /// </summary>
    private static readonly Color defaultColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    private static readonly Color highlightColor = new Color(0.6f, 0.6f, 0.6f, 0.6f);

    /// <summary>
    /// Signed offsets in seconds from the nearest beat, one per press; recreated on each
    /// StartSampling so a retry starts empty.
    /// </summary>
    private List<float> _tapList;
    /// <summary>
    /// Time.time value that corresponds to audio position 0, back-dated in UpdateStandby.
    /// </summary>
    private float _startTime;
    /// <summary>
    /// Beat length in seconds, set to half the cue length.
    /// </summary>
    private float _rhythmTime;
    private float _audioTime;
    /// <summary>
    /// Handle of the running loop; reassigned when UpdateStandby hands over to UpdateRhythm.
    /// </summary>
    private UULoopHandle _updateHandle;

    protected override GameObject GetDialogRoot()
    {
        return _uiDialog;
    }

    /// <summary>
    /// Pairs a character id with an appearance set whose slot 0 holds the given appearance.
    /// </summary>
    private class ActorInfo
    {
        public readonly MUChara.ID id;
        public readonly MUActorAppearances appearances;
        public ActorInfo(MUChara.ID id_, MUActorAppearance appearance_)
        {
            id = id_;
            appearances = new MUActorAppearances();
            appearances[0] = appearance_;
        }
    }

    /// <summary>
    /// Removes and returns the first entry, or null when the list is empty, so successive calls
    /// take entries in list order.
    /// </summary>
    private ActorInfo GetLottery(List<ActorInfo> list)
    {
        if (list.Count == 0)
            return null;
        var index = 0;
        var role = list[index];
        list.RemoveAt(index);
        return role;
    }

    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        _audio.SetAcb(_acb);

        // Data must be a boxed float when present; null gives 0.
        _configContentPosition = data != null ? (float)data : 0;

        var charas = new List<ActorInfo>()
        {
            new ActorInfo(MUChara.ID.Momo, 1001001101),
            new ActorInfo(MUChara.ID.Ayari, 2001002101),
            new ActorInfo(MUChara.ID.Nanase, 3001003101),
            new ActorInfo(MUChara.ID.Masiro, 4001004101),
            new ActorInfo(MUChara.ID.Yura, 5001005101),
            new ActorInfo(MUChara.ID.Waon, 6001006101),
            new ActorInfo(MUChara.ID.Hatuhi, 7001007101),
            new ActorInfo(MUChara.ID.Nao, 8001008101),
        };

        // The right actor is drawn first, so it takes the first list entry and the left actor the
        // second.
        var actorR = GetLottery(charas);
        var actorL = GetLottery(charas);

        var requestsList = new List<IRequest>();
        requestsList.Add(MUActor.GetLoadRequests(actorR.appearances, MUActSetData.def,
                (code, assets, motions) => { _actorR.SetAppearance(assets, motions); }));

        requestsList.Add(MUActor.GetLoadRequests(actorL.appearances, MUActSetData.def,
                (code, assets, motions) => { _actorL.SetAppearance(assets, motions); }));

        // The background appends its own requests so actors and background load as one group.
        _background.AddResourcesRequests(requestsList);

        // Progress and completion are forwarded only when non-null; completion fires once the
        // whole group has finished.
        RequestGroup.LoadGroup(requestsList.ToArray(), (result) => { if (completion != null) completion(); }, (pv) => { if (progress != null) progress(pv); });
    }

    public override void StartScene()
    {
        // Fades the game-wide BGM to 0 while the calibration cue plays; GoBack fades it back with
        // Fade(1, 0.5f).
        MUGameManager.instance.audioBGM.Fade(0.0f, 0.5f);

        var contentBase = MUDCConfigRhythmTimingStandby.GetContent();
        var dialog = MUContentDialog.GetContentDialog(false, true);
        // Start waits one second and then begins sampling; quit returns to the previous scene
        // without sampling.
        dialog.ShowWithButton("タイミング調整", contentBase, () =>
        {
            this.DelayActionWithSeconds(StartSampling, 1.0f);
        }, "はじめる", () => { GoBack(); }, "やめる");
    }

    /// <summary>
    /// Also the retry path from FinishSampling: restarts cue 0 from the beginning, resets the tap
    /// list and re-enables the button.
    /// </summary>
    private void StartSampling()
    {
        _audio.Play(0, true);
        // For example, a 2.0 s cue gives a 1.0 s beat, which GetOffset uses as the folding period.
        _rhythmTime = _audio.GetLength(0) * 0.5f;
        _tapList = new List<float>();
        _updateHandle = this.Loop(UpdateStandby, true);
        _rhythmButton.enabled = true;
    }

    /// <summary>
    /// Returns true to keep waiting while the audio clock is still 0. Once it moves, it back-dates
    /// _startTime by the audio time so that Time.time minus _startTime tracks the audio position,
    /// starts UpdateRhythm and returns false.
    /// </summary>
    private bool UpdateStandby()
    {
        if (_audio.time > 0.0f)
        {
            _startTime = Time.time - _audio.time;
            _updateHandle = this.Loop(UpdateRhythm, true);
            return false;
        }
        return true;
    }

    private bool UpdateRhythm()
    {
        // Five taps end the round: FinishSampling runs 0.5 s later. Presses during that delay are
        // still added and counted in the mean.
        if (_tapList.Count >= 5)
        {
            this.DelayActionWithSeconds(FinishSampling, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Folds the elapsed time into one beat, then shifts the second half of the beat down so the
    /// result lies in (-beat/2, beat/2]. With a 1.0 s beat, elapsed 5.7 gives 0.7, which is over
    /// 0.5 and becomes -0.3 (early for the next beat); elapsed 3.2 gives 0.2 (late).
    /// </summary>
    private float GetOffset()
    {
        var elapsedTime = Time.time - _startTime;
        // Elapsed time is non-negative after anchoring, so the int cast acts as floor and the
        // remainder lies in [0, _rhythmTime).
        var offset = elapsedTime - (int)(elapsedTime / _rhythmTime) * _rhythmTime;
        if (offset > _rhythmTime * 0.5f)
        {
            offset -= _rhythmTime;
        }
        return offset;
    }

    private void AddSmpling()
    {
        var offset = GetOffset();
        _tapList.Add(offset);
    }

    private void FinishSampling()
    {
        _rhythmButton.enabled = false;
        _audio.Stop();

        var offsetValue = 0.0f;
        foreach (var value in _tapList)
        {
            offsetValue += value;
        }
        // The list holds at least five entries here, because FinishSampling is scheduled only
        // after UpdateRhythm has seen five.
        offsetValue /= _tapList.Count;

        // The mean in seconds becomes whole hundredths: -0.123 gives -12.3, which rounds to -12.
        // Results beyond ±0.5 s are clamped to -50 or 50.
        var configValue = Mathf.Clamp(Mathf.RoundToInt(offsetValue * 100), -50, 50);

        MUDialogs.Show(
            "タイミング調整",
            String.Format("判定タイミングを調整しました。\nこの設定を反映しますか？\n<size=68><color=#FCAF04>{0}</color></size>", configValue),
            () =>
            {
                // Stored back in seconds, so -12 becomes -0.12.
                MUACConfig.RhythmOffset.value = configValue / 100f;
                GoBack();
            },
            "反映する",
            () => { StartSampling(); },
            "やり直す");
    }

    public void OnRhythmDown()
    {
        var motions = new MUActor.MotionID[]
        {
            MUActor.MotionID.ActLeft,
            MUActor.MotionID.ActUp,
            MUActor.MotionID.ActRight
        };

        // If the draw repeats the previous motion it is drawn once more, so a repeat stays
        // possible but less likely.
        var motion = motions[UnityEngine.Random.Range(0, motions.Length)];
        if (_prevMotion == motion)
        {
            motion = motions[UnityEngine.Random.Range(0, motions.Length)];
        }

        _actorR.PlayOneShot(motion);
        _actorL.PlayOneShot(motion);
        _prevMotion = motion;

        // Both lights stay highlighted until OnRhythmUp restores the default tint.
        _rainbow.material.SetColor("_TintColor", highlightColor);
        _bottomLight.material.SetColor("_TintColor", highlightColor);

        // The sample is taken on press, not release.
        AddSmpling();
    }

    public void OnRhythmUp()
    {
        _rainbow.material.SetColor("_TintColor", defaultColor);
        _bottomLight.material.SetColor("_TintColor", defaultColor);
    }

    public void OnPause()
    {
        // The decline button has no action, so sampling keeps running when the dialog is
        // dismissed.
        MUDialogs.Show("確認",
            "調整中の内容を破棄して\n設定画面へ戻りますか？",
            () => { GoBack(); },
            "はい",
            null,
            "いいえ");
    }

    private void GoBack()
    {
        // Hands back the float received in SetupScene, then fades the game-wide BGM back up.
        MUGameManager.instance.GoBackToPrevScene(_configContentPosition);
        MUGameManager.instance.audioBGM.Fade(1, 0.5f);
    }
}
