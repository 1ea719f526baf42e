/*
 * Raises onPopupMenu when the menu button is clicked, through a listener added in Awake; with no
 * subscribers a click does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// メニューフッター. メニューボタンでonPopupMenuを発行.
/// </summary>
public class MUUIMenuFooterMenu : MUUIMenuFooter
{
    [SerializeField]
    MUUIButton _menuButton;

    public event Action onPopupMenu;

    protected override void Awake()
    {
        base.Awake();
        _menuButton.onClick.AddListener(() =>
        {
            if (onPopupMenu != null)
            {
                onPopupMenu();
            }
        });
    }
}
