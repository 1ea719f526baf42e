/*
 * Heads-up display for the action part: score text, an animated score gauge, magical box counters
 * per rarity, the coin count, the combo and skill sub-views, and a pause event. SetScoreGauge
 * works out a target width from the rank and its progress fraction and applies it after 0.5
 * seconds. FixedUpdate then eases the gauge width toward that target and moves the gauge suction
 * point along with its right edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUUIActionPart : UUUIAlphaAnimationCanvasGroup
{
    const float VoltageMaxWidth = 306.0f;
    const float SkillMaxHeight = 189.0f;

    /// <summary>
    /// Gauge width at the start of each rank. Rank N fills toward entry N+1, so only ranks 0 to 3
    /// are valid.
    /// </summary>
    static readonly float[] ScoreRankWidth = new float[] {
        0.0f,
        438.0f,
        1004.0f,
        1414.0f,
        1476.0f,
    };

    public event System.Action onPause;

    [SerializeField]
    private RectTransform _footer;
    
    [SerializeField]
    private Transform _gaugeSuction;

    [SerializeField]
    private Transform[] _magicalBoxSuction;

    [SerializeField]
    private Text _textScore;

    [SerializeField]
    private RectTransform _scoreGauge;

    [SerializeField]
    private Text[] _textMagicalBoxCount;

    [SerializeField]
    private Text _textCoinCount;

    [SerializeField]
    private MUACUIComboCount _uiComboCount;

    [SerializeField]
    private MUACUISkillInfo _uiSkillInfo;

    float _targetScorePosition;

    //--------------------------------------------------------------

    public RectTransform footer {
        get {
            return _footer; 
        }
    }

    public MUACUIComboCount uiComboCount {
        get {
            return _uiComboCount;
        }
    }

    public MUACUISkillInfo uiSkillInfo {
        get {
            return _uiSkillInfo;
        }
    }

    public Transform gaugeSuction {
        get {
            return _gaugeSuction;
        }
    }

    /// <summary>
    /// The rarity level is cast to an index, so the array must follow the enum's order.
    /// </summary>
    public Transform GetMagicalBoxSuction(Weltavan.ActionPart.Stage.MagicalBoxRareLevel level) {
        return _magicalBoxSuction[(int)level];
    }

    //------------------------------------------------------------------

    public void ResetInfo() {
        _uiComboCount.SetCount(0);
        SetScore(0);
        SetMagicalBoxCount(0);
        SetCoinCount(0);
    }

    /// <summary>
    /// For example, rank 1 with value 0.5 gives 438 + 0.5 × (1004 − 438) = 721.
    /// </summary>
    public void SetScoreGauge(int rank, float value) {
        value = Mathf.Clamp01(value);
        // A value of zero, or a negative value clamped to zero, leaves the current target
        // unchanged.
        if (value == 0.0f) {
            return;
        }
        float cgw = ScoreRankWidth[rank];
        float ngw = ScoreRankWidth[rank + 1];
        float width = value * (ngw - cgw) + cgw; 
        UUExtEventDelegator.DelayActionWithSeconds(this, () => {
            _targetScorePosition = width;    
        }, 0.5f);
    }

    void FixedUpdate() {
        float csw = _scoreGauge.rect.width;
        if (csw != _targetScorePosition) {
            UUExt.SetActive(_scoreGauge, false);
            // Each step covers 5 × deltaTime of the remaining gap; inside FixedUpdate, deltaTime
            // is the fixed step. With 0.02 s steps, 10% of the gap closes per step, and the width
            // snaps once the gap is under 0.5.
            csw += (_targetScorePosition - csw) * Time.deltaTime * 5.0f;
            if (Mathf.Abs(_targetScorePosition - csw) < 0.5f) {
                csw = _targetScorePosition;
            }
            // The gauge is switched off and then back on only when its width is at least 1, so a
            // near-zero gauge stays hidden.
            UUExt.SetActive(_scoreGauge, csw >= 1.0f);
            // The suction point's x follows the gauge width, so it sits at the gauge's moving
            // edge.
            UUExt.SetLocalPositionX(_gaugeSuction, csw);
            UUExt.SetWidth(_scoreGauge, csw);
        }
    }

    /// <summary>
    /// スコアをセットする
    /// </summary>
    public void SetScore(int score) {
        // Pads the score to seven digits. For example, 1234 shows as "0001234".
        _textScore.text = string.Format("{0:D7}", score);
    }

    /// <summary>
    /// 回収した魔法箱の数をセットする
    /// </summary>
    public void SetMagicalBoxCount(Weltavan.ActionPart.Stage.MagicalBoxRareLevel level, int count) {
        _textMagicalBoxCount[(int)level].text = count.ToString();
    }

    /// <summary>
    /// 魔法箱の数を全て同じ値をセットする （リザルト用）
    /// </summary>
    public void SetMagicalBoxCount(int count) {
        string str = count.ToString();
        // Used by ResetInfo to zero every rarity counter at once.
        for (int i = 0; i < _textMagicalBoxCount.Length; ++i) {
            _textMagicalBoxCount[i].text = str;
        }
    }

    /// <summary>
    /// コインの枚数をセットする
    /// </summary>
    public void SetCoinCount(int count) {
        _textCoinCount.text = count.ToString();
    }

    public void OnPause() {
        if (onPause != null) {
            onPause.Invoke();
        }
    }
}
