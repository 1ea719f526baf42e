using System;
using UnityEngine;

/// <summary>
/// The loading scenes' root: the cover fades in, then reports onStart; FadeOut starts the new
/// scene's fade-in, fades the cover out and then calls the completion.
/// </summary>
public class MUFadeLoadingScene : MULoadingScene {

    [SerializeField]
    private CanvasGroup _cover;

    [SerializeField]
    private float _fadeTime = 0.5f;

    private float _progress;

    public override float progress {
        get {
            return _progress;
        }
        set {
            _progress = Mathf.Clamp01(value);
        }
    }

    public override void FadeIn() {
        _cover.alpha = 0f;
        this.Loop(UUAnimation.NewLinear(_fadeTime, d => {
            _cover.alpha = d;
        }, finished => {
            OnStart();
        }));
    }

    public override void FadeOut(Action start, Action completion) {
        start?.Invoke();
        this.Loop(UUAnimation.NewLinear(_fadeTime, d => {
            _cover.alpha = 1f - d;
        }, finished => {
            completion?.Invoke();
        }));
    }

    public override void CancelTransition() {
        _progress = 0f;
    }
}
