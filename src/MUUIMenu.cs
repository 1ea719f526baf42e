/*
 * Builds the shared menu frame on top of MUUIUserStatus: a go-back button, three fading info
 * panels, and a footer strip that slides between two heights and holds tabbed footers. Footers are
 * children of _footer and are kept in _footers in tab order; the menu footer takes slot 0 in Awake
 * and an optional cast footer takes slot 1. Tab clicks from footers come back through OnClickTab,
 * which either opens or closes the strip through UpdateActiveFooter or switches the selected tab
 * through tabIndex and UpdateTabFooters. Button clicks and popup requests from footers are relayed
 * outward through onClickButton and onPopupMenu.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PRITALIX;

/// <summary>
/// メニューの共通部分
/// </summary>
public class MUUIMenu : MUUIUserStatus 
{
	/// <summary>
	/// Raised for a button click from any footer; AddFooter subscribes to each footer it adds and
	/// forwards the click here.
	/// </summary>
	public event MUButtonAction onClickButton;
    /// <summary>
    /// Relays the menu footer's popup request, which is wired up in Awake.
    /// </summary>
    public event Action onPopupMenu;

    /// <summary>
    /// 戻るボタンの有効フラグ
    /// </summary>
    public bool isActiveGoBackButton
    {
        // Reads the cached flag rather than the button itself, so it relies on Start having synced
        // the flag.
        get { return _isActiveGoBackButton; }
        // Assigning the property changes the button at once without animation; call
        // SetActiveGoBackButton to animate or to get a completion.
        set { SetActiveGoBackButton(value, false); }
    }

    /// <summary>
    /// エンヌ情報の有効フラグ
    /// </summary>
    public bool isActiveEnneInfo
    {
        get
        {
            return _enneInfo.isShown;
        }
        set
        {
            // Assigning any of the three info properties skips the fade; the matching SetActive
            // method with animation true fades instead.
            SetActiveEnneInfo(value, false);
        }
    }

    /// <summary>
    /// チケット情報の有効フラグ
    /// </summary>
    public bool isActiveTicketInfo
    {
        get
        {
            return _ticketInfo.isShown;
        }
        set
        {
            SetActiveTicketInfo(value, false);
        }
    }

    /// <summary>
    /// 宝箱情報の有効フラグ
    /// </summary>
    public bool isActiveTacaratInfo
    {
        get
        {
            return _tacaratInfo.isShown;
        }
        set
        {
            SetActiveTacaratInfo(value, false);
        }
    }

    /// <summary>
    /// 戻るボタンのクリック
    /// </summary>
    public UnityEvent onGoBack
    {
        // Exposes the go-back button's own click event, so listeners added here are attached
        // directly to the button.
        get { return _goBackButton.onClick; }
    }

    /// <summary>
    /// フッター表示の有効
    /// </summary>
    public bool isActiveFooter
    {
        get { return _activeFooter; }
        // Assigning the property moves the footer straight to its end position, and does nothing
        // when the value is unchanged.
        set { SetActiveFooter(value, false); }
    }

    /// <summary>
    /// フッターのキャストカードはある？
    /// </summary>
    public bool isActiveFooterCast
    {
        // The menu footer always takes index 0 in Awake, so any entry at index 1 is treated as the
        // cast footer.
        get { return null != _footers.SafeGet(1); }
    }

    /// <summary>
    /// Hiding fades the whole footer strip, which is separate from the open or closed slide that
    /// isActiveFooter controls.
    /// </summary>
    public bool isHiddenFooter
	{
		get { return !_footer.isShown; }
		set { SetHiddenFooter(value, false); }
	}

    [SerializeField]
    UUHorizontalLineupGroup _status;
    [SerializeField]
    UUAlphaAnimation _enneInfo;
    [SerializeField]
    UUAlphaAnimation _ticketInfo;
    [SerializeField]
    UUAlphaAnimation _tacaratInfo;
    [SerializeField]
    MUUIHiddenButton _goBackButton;

    [SerializeField]
    MUUIMenuFooterMenu _prefabFooterMenu;
    [SerializeField]
    UUUIAlphaAnimationCanvasGroup _footer;

    // フッターたち
    List<MUUIMenuFooter> _footers = new List<MUUIMenuFooter>();
    /// <summary>
    /// Position in _footers of the selected tab; the tabIndex setter keeps it between 0 and Count -
    /// 1.
    /// </summary>
    int _currentFooterIndex = 0;
    // フッターの有効フラグ
    bool _activeFooter = false;
    // 戻るボタンの有効確認
    bool _isActiveGoBackButton = false;

    // フッター共通のアニメーション
    UUUpdate _footerAnimation;

    /// <summary>
    /// Local Y of the footer strip when open; the hidden Y below is 210 units lower, and the
    /// opening animation clamps into this range so the bounce never goes past either end.
    /// </summary>
    const float FooterShownPositionY = -386f;
    const float FooterHiddenPositionY = -596f;

    /// <summary>
    /// Creates the menu footer first so that it owns tab index 0, then snaps the strip to its
    /// closed state without animation.
    /// </summary>
    protected override void Awake()
	{
        base.Awake();

        // フッター追加
        MUUIMenuFooterMenu menuFooter = AddFooter<MUUIMenuFooterMenu>(_prefabFooterMenu.gameObject);
        // _activeFooter is still false here, so this moves the strip to FooterHiddenPositionY and
        // turns the footer buttons off.
        UpdateActiveFooter(false, null);


        // Forwards to this class's own event, checking for subscribers at the moment of the call.
        menuFooter.onPopupMenu += () => {
            if (onPopupMenu != null)
            {
                onPopupMenu();
            }
        };

    }

    protected override void Start()
    {
        base.Start();

        // Syncs the cached flag with the button's state in the scene; SetActiveGoBackButton
        // returns early when the flag already equals the request, so a stale flag would make it
        // ignore the first change.
        _isActiveGoBackButton = this._goBackButton.isShown;
    }

    #region フッター共通
    /// <summary>
    /// フッターを追加
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="prefabFooter"></param>
    /// <returns></returns>
    T AddFooter<T>(GameObject prefabFooter) where T : MUUIMenuFooter
    {
        // Instantiates the prefab under the footer strip; when this yields no T, nothing is
        // registered and null is returned.
        T footer = _footer.transform.AddChild<T>(prefabFooter);
        if (footer != null)
        {
            // The tab index is the footer's position in the list at the time it is added.
            footer.tabIndex = _footers.Count;
            _footers.Add(footer);

            // Tab clicks from every footer go to OnClickTab, while button clicks are relayed to
            // onClickButton.
            footer.onClickTab += OnClickTab;
            footer.onClickButton += (button) => {
                if (onClickButton != null)
                {
                    onClickButton(button);
                }
            };

            // Refreshes the tab images and the sibling order so that the new footer shows as an
            // unselected tab unless it holds the current index.
            UpdateTabFooters();
        }

        return footer;
    }

    /// <summary>
    /// フッター共通のタブクリック
    /// </summary>
    /// <param name="sender"></param>.
    void OnClickTab(MUUIMenuFooter sender)
    {
        // Open and Close set the flag directly and then animate the strip; Select only changes the
        // current tab.
        switch (sender.tabType)
        {
            case MUUIMenuFooter.TabType.Open:
                _activeFooter = true;
                UpdateActiveFooter(true, null);
                break;

            case MUUIMenuFooter.TabType.Close:
                _activeFooter = false;
                UpdateActiveFooter(true, null);
                break;
            case MUUIMenuFooter.TabType.Select:
                // Goes through the property so the index is clamped and the tabs are redrawn.
                tabIndex = sender.tabIndex;
                break;
        }
    }

    public int tabIndex
    {
        get { return _currentFooterIndex; }
        set
        {
            // Clamps to the footers that exist. For example, with two footers a value of 5 becomes
            // 1 and a value of -1 becomes 0.
            _currentFooterIndex =  Mathf.Clamp(value, 0, _footers.Count - 1);
            UpdateTabFooters();
        }
    }

    public void UpdateLayout()
    {
        _status.UpdateLayout();
    }

    public void SetHiddenFooter(bool value, bool animation = true)
    {
        if (animation)
        {
            // アニメーション中の操作禁止
            _footer.canvasGroup.interactable = false;

            // Fades alpha to 0 when hiding and to 1 when showing; interaction is turned back on in
            // the callback whether or not the fade finished.
            _footer.Fade(this, value ? 0 : 1, 0.3f, (finished) => {
                _footer.canvasGroup.interactable = true;
            });
        }
        else
        {
            // Without animation the shown state is set directly, inverted because the parameter
            // means hidden.
            _footer.isShown = !value;
        }
    }

    /// <summary>
    /// エンヌ情報の有効フラグを設定
    /// </summary>
    /// <param name="value"></param>
    /// <param name="animation"></param>
    public void SetActiveEnneInfo(bool value, bool animation = true)
    {
        if (animation)
        {
            // Targets alpha 1 to show and 0 to hide, with 0.3 as the duration; the ticket and
            // tacarat setters follow the same pattern.
            _enneInfo.Fade(this, value ? 1 : 0, 0.3f);
        }
        else
        {
            _enneInfo.isShown = value;
        }
    }

    /// <summary>
    /// チケット情報の有効フラグを設定
    /// </summary>
    /// <param name="value"></param>
    /// <param name="animation"></param>
    public void SetActiveTicketInfo(bool value, bool animation = true)
    {
        if (animation)
        {
            _ticketInfo.Fade(this, value ? 1 : 0, 0.3f);
        }
        else
        {
            _ticketInfo.isShown = value;
        }
    }

    /// <summary>
    /// 宝箱情報の有効フラグを設定
    /// </summary>
    /// <param name="value"></param>
    /// <param name="animation"></param>
    public void SetActiveTacaratInfo(bool value, bool animation = true)
    {
        if (animation)
        {
            _tacaratInfo.Fade(this, value ? 1 : 0, 0.3f);
        }
        else
        {
            _tacaratInfo.isShown = value;
        }
    }


    /// <summary>
    /// 戻るボタンの有効フラグを設定
    /// </summary>
    /// <param name="value"></param>
    /// <param name="animation"></param>
    public void SetActiveGoBackButton(bool value, bool animation = true, Action<bool> completion = null)
    {
        // When the flag already matches the request, nothing happens and completion is not called.
        if (_isActiveGoBackButton != value)
        {
            _isActiveGoBackButton = value;

            if (animation)
            {
                // The animated path passes completion on to the button's Show call.
                UpdateActiveGoBackButton(completion);
            }
            else
            {
                _goBackButton.isShown = _isActiveGoBackButton;
                if (completion != null)
                {
                    // A change without animation reports completion as finished straight away.
                    completion(true);
                }
            }
        }
    }
    /// <summary>
    /// 戻るボタンの有効フラグを更新
    /// </summary>
    /// <param name="completion"></param>
    void UpdateActiveGoBackButton(Action<bool> completion = null)
    {
        // Shows or hides the button with animation according to the cached flag.
        if (_isActiveGoBackButton)
        {
            _goBackButton.Show(true, true, completion);
        }
        else
        {
            _goBackButton.Show(false, true, completion);
        }
    }

    /// <summary>
    /// フッターの有効フラグを更新
    /// </summary>
    /// <param name="value"></param>
    /// <param name="animation"></param>
    /// <param name="completion"></param>
    public void SetActiveFooter(bool value, bool animation = true, Action<bool> completion = null)
    {
        // An unchanged value returns early and leaves completion uncalled.
        if (_activeFooter != value)
        {
            _activeFooter = value;
            UpdateActiveFooter(animation, completion);
        }
    }

    /// <summary>
    /// フッターボタンを配置アニメーション前後で非表示
    /// </summary>
    /// <param name="value"></param>
    void SetActiveFooters(bool value)
    {
        // Slot 0 stays visible and only changes its tab image: when opening, it becomes Close if
        // it is the selected tab and Select otherwise, and when closing it becomes Open. Every
        // other footer fades to 1 or to 0 over 0.2 instead.
        int index = 0;
        foreach (MUUIMenuFooter footer in _footers)
        {
            footer.isActiveButtons = value;
            if (index == 0)
            {
                footer.tabType = value ? (_currentFooterIndex == index ? MUUIMenuFooter.TabType.Close : MUUIMenuFooter.TabType.Select) : MUUIMenuFooter.TabType.Open;
            }
            else
            {
                footer.Fade(value ? 1 : 0, 0.2f);
            }
            index++;
        }
    }

    /// <summary>
    /// フッター共通のアニメーションを配置に更新
    /// </summary>
    /// <param name="animation"></param>
    void UpdateHiddenFooter(bool animation)
    {
        // Performs the same slide as UpdateActiveFooter but takes no completion, and steps a local
        // animation through Loop.
        UUUpdate.Stop(ref _footerAnimation);

        if (animation)
        {
            UUUpdate footerAnimation;
            if (_activeFooter)
            {
                SetActiveFooters(true);
                float dur = 0.3f;
                footerAnimation =
                    UUUpdateQueues.New(
                        UUStandardAnimation.GetBounce(dur, _footer.transform.localPosition.y, FooterShownPositionY,
                        (float p) =>
                        {
                            _footer.transform.SetLocalPositionY(Mathf.Clamp(p, FooterHiddenPositionY, FooterShownPositionY));
                        }, 0.1f, -0.1f));
            }
            else
            {
                // 下に下げていく
                float fromLocalY = _footer.transform.localPosition.y;
                footerAnimation =
                    UUAnimation.NewEaseIn(0.3f,
                        (float d) =>
                        {
                            _footer.transform.SetLocalPositionY(PRITALIX.MathExt.Lerp(fromLocalY, FooterHiddenPositionY, d));
                        }, finished =>
                        {
                            if (finished)
                            {
                                SetActiveFooters(false);
                            }
                        });
            }

            this.Loop(() => { return footerAnimation.Update(Time.deltaTime); }, true);
            _footerAnimation = footerAnimation;
        }
        else
        {
            if (_activeFooter)
            {
                SetActiveFooters(true);
                _footer.transform.SetLocalPositionY(FooterShownPositionY);
            }
            else
            {
                _footer.transform.SetLocalPositionY(FooterHiddenPositionY);
                SetActiveFooters(false);
            }
        }
    }
    /// <summary>
    /// フッター共通のアニメーションを更新
    /// </summary>
    /// <param name="animation"></param>
    /// <param name="completion"></param>
    void UpdateActiveFooter(bool animation, Action<bool> completion)
    {
        // Stops any running footer animation first, so a new slide starts from wherever the strip
        // sits now.
        UUUpdate.Stop(ref _footerAnimation);

        if (animation)
        {
            if (_activeFooter)
            {
                // The buttons are turned on before the strip slides up, so they are visible during
                // the move.
                SetActiveFooters(true);
                // Bounces from the current Y to the open Y over 0.3; the clamp keeps each frame
                // between the two positions, and completion is handed to the queue.
                _footerAnimation =
                    UUUpdateQueues.New(
                        UUStandardAnimation.GetBounce(0.3f, _footer.transform.localPosition.y, FooterShownPositionY,
                        (float p) =>
                        {
                            _footer.transform.SetLocalPositionY(Mathf.Clamp(p, FooterHiddenPositionY, FooterShownPositionY));
                        }, 0.1f, -0.1f), completion);
            }
            else
            {
                // 下に下げていく
                float fromLocalY = _footer.transform.localPosition.y;
                // Eases from the current Y down to the hidden Y; the buttons are turned off only
                // when the slide finishes, and completion receives the finished flag.
                _footerAnimation =
                    UUAnimation.NewEaseIn(0.3f,
                        (float d) =>
                        {
                            _footer.transform.SetLocalPositionY(PRITALIX.MathExt.Lerp(fromLocalY, FooterHiddenPositionY, d));
                        }, finished => {
                            if (finished)
                            {
                                SetActiveFooters(false);
                            }

                            if (completion != null)
                            {
                                completion(finished);
                            }
                        });


            }

            // Steps the stored animation each frame through Loop.
            this.Loop(_footerAnimation, true);
        }
        else
        {
            // Without animation the end state is applied at once, and completion then receives
            // true.
            if (_activeFooter)
            {
                SetActiveFooters(true);
                _footer.transform.SetLocalPositionY(FooterShownPositionY);
            }
            else
            {
                // When hiding, the strip moves down before its buttons are disabled.
                _footer.transform.SetLocalPositionY(FooterHiddenPositionY);
                SetActiveFooters(false);
            }

            if (completion != null)
            {
                completion(true);
            }
        }
    }

    /// <summary>
    /// フッターのタブ表示を更新
    /// </summary>
    void UpdateTabFooters()
    {
        // タブ
        int index = 0;
        // Only the current index gets the enabled tab art. Its tab image is Close when the strip
        // is open and Open when it is closed, while the other footers show Select. For example,
        // with two footers, index 1 and the strip closed, footer 0 shows Select and footer 1 shows
        // Open.
        foreach (MUUIMenuFooter footer in _footers)
        {
            bool isActiveTab = _currentFooterIndex == index;
            footer.isTabEnabled = isActiveTab;

            if (_activeFooter)
            {
                footer.tabType = isActiveTab ? MUUIMenuFooter.TabType.Close : MUUIMenuFooter.TabType.Select;
            }
            else
            {
                footer.tabType = isActiveTab ? MUUIMenuFooter.TabType.Open : MUUIMenuFooter.TabType.Select;
            }
            index++;
        }

        // The footer is looked up by its position in _footers; in Unity UI a later sibling is
        // drawn over earlier ones, so the selected footer ends up on top.
        MUUIMenuFooter selectedFooter = _footers.SafeGet(_currentFooterIndex);
        if (selectedFooter != null)
        {
            // 選択中のを最後に配置
            selectedFooter.transform.SetSiblingIndex(_footer.transform.childCount);
        }
    }

    #endregion

    #region キャストカード
    /// <summary>
    /// A non-null prefab adds the cast footer at slot 1 unless one already exists, in which case
    /// the prefab is ignored; null removes slot 1.
    /// </summary>
    public void SetActiveFooterCast(GameObject prefab, bool animation = true)
    {
        if (prefab != null)
        {
            if (!isActiveFooterCast)
            {
                var footerCast = AddFooter<MUUIMenuFooterCast>(prefab);

                if (animation)
                {
                    // Starts fully transparent and fades in over 0.2.
                    footerCast.alpha = 0f;
                    footerCast.Fade(1, 0.2f);
                }
            }
        }
        else
        {
            var footerCast = _footers.SafeGet(1);
            if (footerCast != null)
            {
                // Tab 0 is selected before the removal, while slot 1 still exists.
                tabIndex = 0;
                if (animation)
                {
                    // The object is destroyed after its fade, but it leaves _footers right away
                    // below, so it no longer counts as a tab while it fades.
                    footerCast.Fade(0, 0.2f, (finished) => {
                        Destroy(footerCast.gameObject);
                    });
                }
                else
                {
                    Destroy(footerCast.gameObject);
                }
                _footers.RemoveAt(1);
            }
        }
       
    }
    #endregion

}
