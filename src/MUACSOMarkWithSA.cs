/*
 * A mark whose sprites follow an action attribute: setting actAttr stores the value and swaps both
 * the mark and timing sprites to the entries at the attribute's integer index.
 */
using UnityEngine;

public class MUACSOMarkWithSA : MUACSOMark
{
    [SerializeField]
    protected Sprite[] _spriteMarkList;
    [SerializeField]
    protected Sprite[] _spriteTimingList;

    protected MUActAttr _actAttr;

    public override MUActAttr actAttr
    {
        get { return _actAttr; }
        set
        {
            _actAttr = value;
            UpdateSkillAttribute();
        }
    }

    private ActionMode _actionMode;
    public override ActionMode actionMode
    {
        get { return _actionMode; }
        set
        {
            _actionMode = value;
        }
    }

    protected virtual void UpdateSkillAttribute()
    {
        // Both sprite arrays need an entry for every attribute index in use.
        var index = (int)_actAttr;
        _mark.sprite = _spriteMarkList[index];
        _timing.sprite = _spriteTimingList[index];
    }
}
