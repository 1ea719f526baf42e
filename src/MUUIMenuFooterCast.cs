/*
 * Footer variant in which each cast button reports a click through onClickButton; it overrides the
 * base event so that subscriptions are stored instead of dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// キャストフッター
/// </summary>
public class MUUIMenuFooterCast : MUUIMenuFooter
{
    [SerializeField]
    MUUIButton[] _castButtons;

    override public event MUButtonAction onClickButton
    {
        add { _onClickButton += value; }
        remove { _onClickButton -= value; }
    }
    event MUButtonAction _onClickButton;

    protected override void Awake()
    {
        base.Awake();
        foreach (var btn in _castButtons)
        {
            // Copies the loop variable so that each listener passes its own button.
            MUUIButton b = btn;
            btn.onClick.AddListener(() =>
            {
                OnClickButton(b);
            });
        }
    }

    void OnClickButton(MUUIButton sender)
    {
        if (_onClickButton != null)
        {
            _onClickButton(sender);
        }
    }
    
}
