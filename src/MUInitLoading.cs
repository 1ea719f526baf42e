/*
 * Drives the startup loading view: a text label, a progress bar whose mask height follows the
 * progress value, and a fade-out that destroys the view. Start runs a per-frame loop that appends
 * animated dots to the current text.
 */
using System;
using UnityEngine;
using PRITALIX;
using UnityEngine.UI;

public class MUInitLoading : MonoBehaviour {

    [SerializeField]
    private UUUIAlphaAnimationCanvasGroup _contents;

    [SerializeField]
    private RectTransform _progressMask;

    [SerializeField]
    private Text _progressText;

    private const float ProgressMax = 226f;
    private const float FadeTime = 0.2f;

    public string text {
        get {
            return _text;
        }

        set {
            _text = value;
            _progressText.text = _text;
        }
    }

    public float progress {
        get {
            return _progress;
        }
        set {
            // The raw value is compared with the stored clamped one, so repeatedly setting 1.5
            // still re-runs UpdateProgress each time.
            if (_progress != value) {
                _progress = Mathf.Clamp01(value);
                UpdateProgress();
            }
        }
    }

    private string _text;

    private float _progress;

    private void Start() {

        int count = 0;
        float time = 0.0f;
        string animText = string.Empty;

        this.Loop(() => {

            time += Time.deltaTime;

            // Every 0.5 seconds the suffix grows by one dot and is cleared on every fourth tick,
            // cycling through one, two, three dots and none.
            if(time >= 0.5f) {

                time = 0f;

                animText += ".";

                count = (count + 1) % 4;

                if(count == 0) {

                    animText = string.Empty;
                }

                _progressText.text = _text + animText;
            }

            return true;
        }, true);
    }

    private void UpdateProgress() {

        // The mask is hidden at zero progress; otherwise its height is progress times 226, e.g.
        // 0.5 gives 113.
        _progressMask.SetActive(_progress > 0);
        _progressMask.SetHeight(_progress * ProgressMax);
    }

    public void FadeOut(Action completion) {

        _contents.Fade(0f, FadeTime, finished => { // ローディング画面を消す

            // Completion runs before Destroy, while this object still exists.
            completion?.Invoke();

            Destroy(gameObject);
        });
    }
}
