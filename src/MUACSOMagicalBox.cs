/*
 * A magical box picked up once the runner's position reaches its x. It reports its rare level to
 * the scene, which adds the box to the play data, and then deactivates. Its update handler is
 * removed on release.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// 魔法の箱. ランナーが通り過ぎると拾う.
/// </summary>
public class MUACSOMagicalBox : MUACStageElement
{
	private MagicalBoxRareLevel _rareLevel;

	public override ElementType elementType { get { return ElementType.MagicalBox; } }

	public void Init(MUBounds1 bounds, float y, MagicalBoxRareLevel rareLevel)
	{
		transform.SetLocalPositionXY(bounds.min, y);
		_rareLevel = rareLevel;
		MUACScene.instance.actor.onUpdated += OnUpdated;
	}

	protected override void OnRelease()
	{
		MUACScene.instance.actor.onUpdated -= OnUpdated;
		base.OnRelease();
	}

	void OnUpdated(MUACActorController actor)
	{
		if (actor.rhythmPosition >= transform.position.x)
		{
			MUACScene.instance.CaptureMagicalBox(_rareLevel);
			Deactive();
		}
	}
}
