/*
 * Loads dialog prefabs from Resources, parents them under a dialog root, and animates them in and
 * out over a dimmed background filter. LoadAndInstantiate can track one normal and one system
 * dialog in static slots, hiding the previous occupant before storing the new one. PlayShow scales
 * and fades the dialog in. PlayHide and PlayOkHide share the _hide guard, call OnWillHide first,
 * and end in OnDidHide, which runs the completion and destroys the object. Buttons wired through
 * SetupButton run the caller's action, then the hide chosen by their ButtonInfo.Type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MUDialog : UUMonoBehaviour
{

    /// <summary>
    /// Slots for the dialog most recently opened with only set, one for normal and one for system
    /// dialogs; isSystemDialog compares against the second.
    /// </summary>
    private static MUDialog s_onlyDialog;
    private static MUDialog s_onlySystemDialog;

    /// <summary>
    /// Cached across every dialog after the first AddBGFilter call, so Resources.Load runs only
    /// until it succeeds.
    /// </summary>
    private static GameObject _backgroundPrefab;
    [SerializeField]
    protected MUUIWidget _dialog;
    protected MUUIWidget _disableFilter;
    protected Action _completion;
    protected bool _hide;
    protected Action _hideAction;

    public static event Action onDidShow;
    public static event Action<MUDialog, bool> onWillHide;

    /// <summary>
    /// Falls back to the first Canvas found when the chosen root is null. If the prefab is missing,
    /// the result is null, but with only set the matching slot is still hidden and then cleared to
    /// null.
    /// </summary>
    public static T LoadAndInstantiate<T>(string dialogName, bool systemDialog = false, bool only = true) where T : MUDialog
    {
        var prefab = Resources.Load<GameObject>("Dialog/" + dialogName);
        T dialog = null;
        if (prefab != null)
        {
            var gameObject = GameObject.Instantiate(prefab);
            dialog = gameObject.GetComponent<T>();
            var dialogRoot = systemDialog ? MUGameManager.instance.systemDialogRoot : MUScene.dialogRoot;
            if (dialogRoot == null)
            {
                var canvas = GameObject.FindObjectOfType<Canvas>();
                if (canvas != default(Canvas))
                {
                    dialogRoot = canvas.gameObject;
                }
            }
            if (dialogRoot != null)
            {
                // Copies the root's layer onto the objects ActionForAll visits, so the dialog
                // renders in the same layer as its parent.
                dialog.ActionForAll(o =>
                {
                    o.layer = dialogRoot.gameObject.layer;
                });
                // Passing false keeps the prefab's local transform instead of preserving its world
                // position.
                gameObject.transform.SetParent(dialogRoot.transform, false);
            }
        }
        if (only)
        {
            if (systemDialog)
            {
                HideOnlySystemDialog();
                s_onlySystemDialog = dialog;
            }
            else
            {
                HideOnlyDialog();
                s_onlyDialog = dialog;
            }
        }
        return dialog;
    }

    public static void HideOnlyDialog()
    {
        if (s_onlyDialog != null)
        {
            s_onlyDialog.Hide();
            s_onlyDialog = null;
        }
    }
    public static void HideOnlySystemDialog()
    {
        if (s_onlySystemDialog != null)
        {
            s_onlySystemDialog.Hide();
            s_onlySystemDialog = null;
        }
    }

    /// <summary>
    /// Index 0 puts the filter first among the siblings, behind the dialog widget.
    /// </summary>
    private void AddBGFilter()
    {
        if (_backgroundPrefab == null)
        {
            _backgroundPrefab = Resources.Load<GameObject>("Dialog/MUDialogBGFilter");
        }
        if (_backgroundPrefab != null)
        {
            _disableFilter = this.AddChild<MUUIWidget>(_backgroundPrefab);
            _disableFilter.transform.SetSiblingIndex(0);
        }
    }

    public bool isSystemDialog
    {
        get
        {
            return this == s_onlySystemDialog;
        }
    }

    protected virtual float dialogAlpha
    {
        get
        {
            return _dialog.alpha;
        }
        set
        {
            _dialog.alpha = value;
        }
    }

    /// <summary>
    /// Reset writes _disableFilter, so AddBGFilter has to run first. Starting from zero scale and
    /// zero alpha is what PlayShow animates away from.
    /// </summary>
    protected virtual void Awake()
    {
        AddBGFilter();
        Reset();
    }

    protected virtual void Reset()
    {
        dialogAlpha = 0;
        _dialog.transform.localScale = Vector3.zero;
		_disableFilter.alpha = 0;
    }

    protected void ButtonAction(MUDialogButton button, ButtonInfo info)
    {
        ButtonAction(button, info.type, info.action);
    }

    protected void ButtonSound(ButtonInfo.Type type)
    {
        switch (type)
        {
            case ButtonInfo.Type.Ok:
                break;
            case ButtonInfo.Type.Cancel:
            case ButtonInfo.Type.Close:
                break;
        }
    }

    /// <summary>
    /// The caller's action runs before the hide starts, so it still sees the dialog fully shown.
    /// </summary>
    protected void ButtonAction(MUIButton button, ButtonInfo.Type type, Action action)
    {
        if (action != null)
        {
            action();
        }
        ButtonAction(type);
    }

    /// <summary>
    /// Ok leads to the reverse-bounce hide and reports ok as true. Cancel and Close both lead to
    /// the plain hide.
    /// </summary>
    protected void ButtonAction(ButtonInfo.Type type)
    {
        ButtonSound(type);
        switch (type)
        {
            case ButtonInfo.Type.Ok:
                PlayOkHide();
                break;
            case ButtonInfo.Type.Cancel:
            case ButtonInfo.Type.Close:
                PlayHide();
                break;
        }
    }


    protected void SetupButton(MUUIButton button, ButtonInfo.Type type, Action action)
    {
        if (button == null)
        {
            return;
        }
        button.SetActive(true);
        button.AddOneTimeClickEvent(() =>
        {
            ButtonAction(button, type, action);
        });
        SetupSound(button, type);
    }

    /// <summary>
    /// Text is replaced only when info supplies one, and the colour only when the button's own is
    /// None, so a colour set on the prefab wins. Assigning buttonActive applies the ButtonInfo's
    /// stored state at once.
    /// </summary>
    protected void SetupButton(MUDialogButton button, ButtonInfo info)
    {
        if (info == null || button == null)
        {
            return;
        }
        button.SetActive(true);
        if (info.text != null)
        {
            button.text = info.text;
        }
        if (button.colorType == MUDialogButton.ColorType.None)
        {
            button.colorType = info.color;
        }
        button.AddOneTimeClickEvent(() =>
        {
            ButtonAction(button, info);
        });
        info.buttonActive = active => { button.buttonInteractable = active; };
        SetupSound(button, info.type);
    }

    private void SetupSound(MUIButton button, ButtonInfo.Type type)
    {
        switch (type)
        {
            case ButtonInfo.Type.Ok:
                button.soundType = MUButtonSoundType.Decision1;
                break;
            case ButtonInfo.Type.Cancel:
                button.soundType = MUButtonSoundType.Cancel;
                break;
            case ButtonInfo.Type.Close:
                button.soundType = MUButtonSoundType.Cancel;
                break;
        }
    }

    /// <summary>
    /// Unlike SetupButton, this dereferences button without a null check, so callers must pass one.
    /// </summary>
    protected void SetupCloseButton(MUUIButton button, Action action = default(Action))
    {
        button.AddOneTimeClickEvent(() =>
        {
            if (action != null)
            {
                action();
            }
            ButtonAction(ButtonInfo.Type.Close);
        });
    }

    public virtual void Hide()
    {
        PlayHide();
    }

    protected virtual void UpdateShowAnimation(float value) { }
    protected virtual void UpdateHideAnimation(float value) { }

    /// <summary>
    /// The completion callback fires OnDidShow and then the caller's completion. Updates are
    /// stepped by Time.deltaTime through Loop.
    /// </summary>
    protected virtual void PlayShow(Action completion = null)
    {
		var dialog = _dialog.gameObject;
        var t = dialog.transform;
        var queues = UUUpdates.New(new List<UUUpdate>()
        {
            UUUpdateQueues.New
            (
                UUStandardAnimation.GetBounce(0.4f, t.localScale, Vector3.one, value => t.localScale = value, 0.05f),
                default(Action<bool>)
            ),
            UUStandardAnimation.GetLinear(0.1f, 0.05f, dialogAlpha, 1, value => dialogAlpha = value, default(Action<bool>)),
            UUStandardAnimation.GetLinear(0.4f, 0.0f, 0, 1, value => {
                // The filter tops out at a quarter of the animated value; at 0.5 it sits at 0.125
                // and fully shown at 0.25.
                _disableFilter.alpha = value * 0.25f;
                UpdateShowAnimation(value);
            }, default(Action<bool>))
        }, finished =>
        {
            OnDidShow();
            if (completion != null)
            {
                completion();
            }
        });
        this.Loop(() =>
        {
            return queues.Update(Time.deltaTime);
        });
    }

    /// <summary>
    /// System dialogs never fire onDidShow. For the rest, the static event fires once and is then
    /// cleared, so each subscriber is notified at most once and must subscribe again.
    /// </summary>
    protected void OnDidShow ()
    {
        if (!isSystemDialog && onDidShow != null)
        {
            onDidShow ();
            onDidShow = null;
        }
    }

    protected virtual void PlayHide()
    {
        // Once hiding has begun, later calls to either hide method return here, so OnWillHide, the
        // animation and OnDidHide happen once per dialog.
        if (_hide)
        {
            return;
        }
        _hide = true;
        OnWillHide(false);
		var dialog = _dialog.gameObject;
        var t = dialog.transform;
        var queues = new UUUpdates();
        queues.Play(new List<UUUpdate>()
        {

            UUStandardAnimation.GetEaseInOut(0.3f, t.localScale, Vector3.zero, value => t.localScale = value, default(Action<bool>)),
            UUStandardAnimation.GetLinear(0.1f, 0.05f, dialogAlpha, 0, value => {
                dialogAlpha = value;
				// Filter alpha follows the dialog alpha at a quarter, so both reach zero together.
				_disableFilter.alpha = value * 0.25f;
			}, default(Action<bool>)),
			UUStandardAnimation.GetLinear(0.3f, 0, 0, 1, value => {
				UpdateHideAnimation(value);
			}, default(Action<bool>))
        }, finished =>
        {
            OnDidHide();
        });
        this.Loop(() =>
        {
            return queues.Update(Time.deltaTime);
        });
    }

    public virtual void PlayOkHide()
    {
        if (_hide)
        {
            return;
        }
        _hide = true;
        OnWillHide(true);
		var dialog = _dialog.gameObject;
        var t = dialog.transform;
        var queues = new UUUpdates();
        queues.Play(new List<UUUpdate>()
        {
            UUUpdateQueues.New
            (
                UUStandardAnimation.GetReverseBounce(0.3f, t.localScale, Vector3.zero, value => t.localScale = value, 0.05f),
                default(Action<bool>)
            ),
            UUStandardAnimation.GetLinear(0.05f, 0.25f, dialogAlpha, 0, value => {
                dialogAlpha = value;
				_disableFilter.alpha = value * 0.25f;
				UpdateHideAnimation(value);
			}, default(Action<bool>))
        }, finished =>
        {
            OnDidHide();
        });
        this.Loop(() =>
        {
            return queues.Update(Time.deltaTime);
        });
    }

    /// <summary>
    /// The per-instance _hideAction is cleared before the static event, so it runs at most once.
    /// The static subscribers stay attached and receive ok as true only from PlayOkHide.
    /// </summary>
    protected virtual void OnWillHide(bool ok)
    {
        if (_hideAction != null)
        {
            _hideAction();
            _hideAction = null;
        }
        if (onWillHide != null)
        {
            onWillHide (this, ok);
        }
    }

    protected void OnDidHide()
    {
        if (_completion != null)
        {
            // _completion is cleared before it is invoked, so a nested call into OnDidHide cannot
            // run it a second time. The GameObject is destroyed afterwards in every case.
            var completion = _completion;
            _completion = null;
            completion();
        }
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Describes one button for SetupButton. The two-argument constructor leaves text null and
    /// colour at its default.
    /// </summary>
    public class ButtonInfo
    {
        public enum Type
        {
            Ok,
            Cancel,
            Close,
        }
        public readonly Type type;
        public readonly Action action;
        public readonly string text;
        public readonly MUDialogButton.ColorType color;
        Action<bool> _buttonActive;
        bool _isActive = true;

        public ButtonInfo(Type type_, string text_, MUDialogButton.ColorType color_, Action action_)
        {
            type = type_;
            text = text_;
            color = color_;
            action = action_;
        }

        public ButtonInfo(Type type_, Action action_)
        {
            type = type_;
            action = action_;
        }

        /// <summary>
        /// Setting the callback immediately pushes the stored _isActive, so a SetActive(false) made
        /// before the button was bound still disables it.
        /// </summary>
        public Action<bool> buttonActive
        {
            get
            {
                return _buttonActive;
            }
            set
            {
                _buttonActive = value;
                SetActive(_isActive);
            }
        }

        /// <summary>
        /// The state is remembered even when no callback is bound yet.
        /// </summary>
        public void SetActive(bool active)
        {
            if (buttonActive != null)
            {
                buttonActive(active);
            }
            _isActive = active;
        }
    }
}
