/*
 * A floor spanning length cells, whose top edge is an edge collider the runner stands on. Each
 * cell gets a block popped from the instance cache, parented to the floor and spaced one cell
 * apart. Release returns every block to that cache.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// 床. 1マスごとにブロックを並べ、上面に乗れる.
/// </summary>
[RequireComponent(typeof(EdgeCollider2D))]
public class MUACSOFloor : MUACStageElement
{
	private ElementManager.InstanceCache _instanceCache;
	private MUCList<MUACStageElement>.Item[] _blockItems = new MUCList<MUACStageElement>.Item[0];
	private float _length;

	public override ElementType elementType { get { return ElementType.Floor; } }

	public override float length { get { return _length; } }

	public void Init(ElementManager.InstanceCache instanceCache, MUBounds1 bounds, float y, int length)
	{
		transform.SetLocalPositionXY(bounds.min, y);
		_instanceCache = instanceCache;
		_length = bounds.size * length;

		// Without a cache no blocks are made and only the collider remains. For example, length 3
		// with cells of size 2 places blocks at x 0, 2 and 4 along a 6-long edge.
		_blockItems = new MUCList<MUACStageElement>.Item[instanceCache != null ? length : 0];
		for (var i = 0; i < _blockItems.Length; i++)
		{
			_blockItems[i] = instanceCache.instances.SafePop();
			var block = _blockItems[i].value;
			block.transform.SetParent(transform, false);
			block.transform.localPosition = new Vector3(i * bounds.size, 0, 0);
		}

		GetComponent<EdgeCollider2D>().points = new[] { Vector2.zero, new Vector2(_length, 0) };
	}

	protected override void OnRelease()
	{
		foreach (var blockItem in _blockItems)
		{
			_instanceCache.instances.Release(blockItem);
		}
		_blockItems = new MUCList<MUACStageElement>.Item[0];
		base.OnRelease();
	}
}
