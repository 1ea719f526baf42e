/*
 * Action-type mark with attribute-driven sprites, scaled to 1.5 in x and y after the base Awake.
 * Its attribute update only calls the base version, and four arrow particle systems are exposed to
 * subclasses.
 */
using UnityEngine;

public class MUACSOStar : MUACSOMarkWithSA
{
    [SerializeField]
    protected ParticleSystem _arrowCenter;
    [SerializeField]
    protected ParticleSystem _arrowUp;
    [SerializeField]
    protected ParticleSystem _arrowLeft;
    [SerializeField]
    protected ParticleSystem _arrowRight;

    public override Weltavan.ActionPart.Stage.ElementType elementType { get { return Weltavan.ActionPart.Stage.ElementType.Action; } }

    protected override void Awake()
    {
        base.Awake();
        transform.SetLocalScaleXY(1.5f);
    }

    protected override void UpdateSkillAttribute()
    {
        base.UpdateSkillAttribute();
    }
}
