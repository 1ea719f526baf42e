/*
 * Funnels presses from four inspector-assigned action buttons into a single onPress event, tagging
 * each press with a MUActAttr: None for the main button, and Red, Yellow or Green for the coloured
 * ones. Awake wires the forwarding handlers. InvokeClick lets code act as if a button were
 * pressed: it sends the chosen button a press and then a release 0.2 seconds later.
 */
using System;
using UnityEngine;

public class MUActionButtons : MonoBehaviour
{
    [SerializeField]
    MUActionButton _main;
    [SerializeField]
    MUActionButton _red;
    [SerializeField]
    MUActionButton _yellow;
    [SerializeField]
    MUActionButton _green;

    public event System.Action<MUActAttr> onPress;

    /// <summary>
    /// A handler is added to every button each time Awake runs. Each handler checks for listeners
    /// first, so a press with no onPress subscribers is dropped.
    /// </summary>
    void Awake() {
        _main.onPress += () => {
            if (onPress != null) {
                onPress.Invoke(MUActAttr.None);
            }
        };
        
        _red.onPress += () => {
            if (onPress != null) {
                onPress.Invoke(MUActAttr.Red);
            }
        };

        _yellow.onPress += () => {
            if (onPress != null) {
                onPress.Invoke(MUActAttr.Yellow);
            }
        };

        _green.onPress += () => {
            if (onPress != null) {
                onPress.Invoke(MUActAttr.Green);
            }
        };
    }

    /// <summary>
    /// ボタンを押したことにしてイベントを発生させる。
    /// </summary>
    public void InvokeClick(MUActAttr sa) {
        // Any MUActAttr value other than these four cases does nothing.
        switch (sa) {
            case MUActAttr.None:
                InvokeClickEmulation(_main);
                break;
            case MUActAttr.Red:
                InvokeClickEmulation(_red);
                break;
            case MUActAttr.Yellow:
                InvokeClickEmulation(_yellow);
                break;
            case MUActAttr.Green:
                InvokeClickEmulation(_green);
                break;
        }
    }

    /// <summary>
    /// ユーザーが押していないのに押されたことにしてイベントを起動する
    /// </summary>
    void InvokeClickEmulation(MUActionButton button) {
        button.InvokePress();
        // The release is scheduled on this component 0.2 seconds after the press, so the button
        // sees a full press-then-up pair rather than an instant tap.
        UUExtEventDelegator.DelayActionWithSeconds(this, () => {
            button.InvokeUp();
        }, 0.2f);
    }
}
