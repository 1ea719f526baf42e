/*
 * Base widget for dialog content: it finds its enclosing MUContentDialog and exposes empty
 * lifecycle hooks for subclasses to override.
 */
using UnityEngine;

public class MUDialogContent : MUUIWidget
{
    /// <summary>
    /// Upper size bound for content, 960 by 640.
    /// </summary>
    public static readonly Vector2 contentMaxSize = new Vector2(960.0f, 640.0f);

    public MUContentDialog parentDialog
    {
        get
        {
            // Searched on every access. The result is null when no MUContentDialog is above this
            // widget.
            return GetComponentInParent<MUContentDialog>();
        }
    }

    public virtual void UpdateShowAnimation (float value) { }
    public virtual void UpdateHideAnimation (float value) { }
    public virtual void OnOk () { }
    public virtual void OnCancel () { }
    public virtual void OnWillHide () { }
    public virtual void OnDidShow () { }
}
