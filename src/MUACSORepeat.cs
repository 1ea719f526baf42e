/*
 * Stage object exposing a repeat width set in the inspector.
 */
using UnityEngine;

public class MUACSORepeat : MUACStageObject
{
    [SerializeField]
    private float _repeatWidth;

    public float repeatWidth
    {
        get { return _repeatWidth; }
    }
}
