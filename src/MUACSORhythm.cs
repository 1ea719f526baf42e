/*
 * Mark reporting the Rhythm element type, scaled to 1.2 in x and y after the base Awake.
 */
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSORhythm : MUACSOMark
{
    public override ElementType elementType { get { return ElementType.Rhythm; } }

    protected override void Awake()
    {
        base.Awake();
        transform.SetLocalScaleXY(1.2f);
    }
}
