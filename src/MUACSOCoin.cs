/*
 * A coin that is picked up once the runner's position reaches its x. It reports an Ovation
 * capture, which the scene adds as a coin, and then deactivates. Its update handler is removed on
 * release.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// オベーションのコイン. ランナーが通り過ぎると拾う.
/// </summary>
public class MUACSOCoin : MUACStageElement
{
	public override ElementType elementType { get { return ElementType.Ovation; } }

	public void Init(float x, float y)
	{
		transform.SetLocalPositionXY(x, y);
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
			MUACScene.instance.CaptureObject(ElementType.Ovation, MUNotesHitLevel.Perfect);
			Deactive();
		}
	}
}
