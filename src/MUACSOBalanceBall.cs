/*
 * A balance-ball stretch whose edge collider gives the runner a surface one ball height up,
 * spanning the given number of cells. It watches the runner's updates and scores a Perfect once
 * the runner's position reaches its far end. It unsubscribes first so the capture happens once.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// 玉乗り. 玉の上に乗って端まで渡りきると成功.
/// </summary>
[RequireComponent(typeof(EdgeCollider2D))]
public class MUACSOBalanceBall : MUACStageElement
{
	private const float BallHeight = 1.0f;

	private float _length;

	public override ElementType elementType { get { return ElementType.BalanceBall; } }

	public override float length { get { return _length; } }

	public void Init(MUBounds1 bounds, float y, int length)
	{
		transform.SetLocalPositionXY(bounds.min, y);
		_length = bounds.size * length;
		GetComponent<EdgeCollider2D>().points = new[] { new Vector2(0, BallHeight), new Vector2(_length, BallHeight) };
		MUACScene.instance.actor.onUpdated += OnUpdated;
	}

	protected override void OnRelease()
	{
		MUACScene.instance.actor.onUpdated -= OnUpdated;
		base.OnRelease();
	}

	void OnUpdated(MUACActorController actor)
	{
		if (actor.rhythmPosition >= transform.position.x + _length)
		{
			MUACScene.instance.actor.onUpdated -= OnUpdated;
			MUACScene.instance.CaptureObject(ElementType.BalanceBall, MUNotesHitLevel.Perfect, -1);
		}
	}
}
