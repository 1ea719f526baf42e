/*
 * A splash scene that completes setup at once and starts nothing. It adds an audio handler on
 * wake, and EndScene fades that handler out over 0.5 s before changing to the title scene with a
 * white fade.
 */
using System;
using UnityEngine;

public class MUSplashMovieSceneWithMovieTexture : MUScene
{
    [SerializeField]
    private UnityEngine.UI.RawImage _rawImage;

    private UUAudioHandler _audio;

    #region MUScene

    protected override void Awake()
    {
        base.Awake();
        this._audio = this.gameObject.AddComponent<UUAudioHandler>();
        this._rawImage.material.mainTexture = null;
        this._rawImage.gameObject.SetActive(false);
    }

    public override void SetupScene(
        object data, Action<float> progress, Action completion)
    {
        completion();
    }

    public override void StartScene()
    {
    }

    #endregion

    public void EndScene()
    {
        this._audio.FadeOutAndStop(0.5f);
        MUGame.ChangeScene(MUSceneID.Title, MUSceneTransitionType.WhiteFade);
    }
}
