/*
 * Base footer component, which has a tab button that reports clicks through onClickTab. It also
 * has a tab art pair and per-type tab images, which the owning menu sets through isTabEnabled and
 * tabType. A group of buttons is switched on and off through isActiveButtons. Fading goes through
 * an optional UUUIAlphaAnimationCanvasGroup that Awake looks up on the same object. Button click
 * events are left to subclasses, which override onClickButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// フッターの共通
/// </summary>
public class MUUIMenuFooter : MonoBehaviour
{
    /// <summary>
    /// フッター左端のタブ表示種別です
    /// </summary>
    public enum TabType
    {
        /// <summary>
        /// Each member's numeric value selects the image at the same position in _tabButtonImages,
        /// so the order here must match that array.
        /// </summary>
        Open,
        Close,
        Select
    }

    // フッター系のボタンの有効／無効．
    [SerializeField]
    GameObject _buttons;

    [SerializeField]
    GameObject _tabOn;
    [SerializeField]
    GameObject _tabOff;

    /// <summary>
    /// タブクリックでonClickTabを発行
    /// </summary>
    [SerializeField]
    MUUIButton _tabButton;

    /// <summary>
    /// タブボタンに表示する画像
    /// </summary>
    [SerializeField]
    Image[] _tabButtonImages;

    // フェード用のやつ
    UUUIAlphaAnimationCanvasGroup _alphaAnimation;

    /// <summary>
    /// タブインデックスの設定
    /// </summary>
    int _tabIndex;
    /// <summary>
    /// タブ種別
    /// </summary>
    TabType _tabType;

    /// <summary>
    /// ボタンクリックメッセージです．仮想関数にするか迷ったけど違うだろと．
    /// 定義がない場合はサブクラスに任せる．
    /// </summary>
    public virtual event MUButtonAction onClickButton
    {
        // Subscriptions are discarded here; only a subclass that overrides this event keeps
        // handlers.
        add { }
        remove { }
    }


    /// <summary>
    /// タブクリックでonClickTabを発行
    /// </summary>
    public event Action<MUUIMenuFooter> onClickTab;

    /// <summary>
    /// footer系のボタンの有効フラグ
    /// </summary>
    public bool isActiveButtons
    {
        // Reads activeSelf, so it reports the object's own flag even when a parent is inactive.
        get { return _buttons.gameObject.activeSelf; }
        set { _buttons.gameObject.SetActive(value); }
    }

    /// <summary>
    /// タブの構成を設定
    /// </summary>
    public bool isTabEnabled
    {
        get { return _tabOn.activeSelf; }
        set {
            // Exactly one of the on and off tab objects is active at a time.
            _tabOn.SetActive(value);
            _tabOff.SetActive(!value);
        }
    }

    /// <summary>
    /// タブインデックスの設定
    /// </summary>
    public int tabIndex
    {
        get { return _tabIndex; }
        set { _tabIndex = value; }
    }

    /// <summary>
    /// タブ種別
    /// </summary>
    public TabType tabType
    {

        get { return _tabType; }
        set {
            // The images change only when the type changes; _tabType starts as Open, so a first
            // assignment of Open leaves the images as they were set in the scene.
            if (_tabType != value)
            {
                _tabType = value;
                int i = 0;
                foreach (Image image in _tabButtonImages)
                {
                    // For example, Select (2) activates image 2 and deactivates the others.
                    image.gameObject.SetActive(i == (int)_tabType);
                    i++;
                }
            }
        }
    }

    protected virtual void Awake()
    {
        // Tab clicks go through OnClickTab, which passes this footer as the sender.
        _tabButton.onClick.AddListener(OnClickTab);

        // The result may be null; alpha and Fade both handle that case.
        _alphaAnimation = GetComponent<UUUIAlphaAnimationCanvasGroup>();
    }

    void OnClickTab()
    {
        if (onClickTab != null)
        {
            onClickTab(this);
        }
    }

    /// <summary>
    ///  アニメーションコンポーネント経由での透過度取得＆設定．
    ///  アニメーションコンポーネントがついてない場合は1固定．
    /// </summary>
    public float alpha
    {
        get
        {
            // Without the component the value stays at 1 and writes are dropped.
            return (_alphaAnimation != null) ? _alphaAnimation.alpha : 1;
        }
        set
        {
            if (_alphaAnimation != null)
            {
                _alphaAnimation.alpha = value;
            }
        }
    }

    /// <summary>
    /// アニメーションコンポーネント経由のフェードアウト
    /// </summary>
    /// <param name="value">値</param>
    /// <param name="duration">時間</param>
    public void Fade(float value,float duration, Action<bool> completion = null)
    {
        // With no alpha animation component the completion callback runs at once.
        if (_alphaAnimation != null)
        {
            _alphaAnimation.Fade(value, duration, completion);
        }
        else if (completion != null)
        {
            completion(true);
        }
    }
}
