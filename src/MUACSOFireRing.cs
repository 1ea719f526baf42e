/*
 * A fire ring raised above its row by the data's height. It is paired with a jump mark popped from
 * the data's cache and placed at mark height under the same parent. A hit on the mark captures the
 * ring with that level and may enable the success layer.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// 火の輪. 手前のジャンプマークを押してくぐる.
/// </summary>
public class MUACSOFireRing : MUACStageElement
{
	private const float MarkHeight = 1.4f;

	private MUACSOMark _mark;
	private RTFireRingData _data;

	public override ElementType elementType { get { return ElementType.FireRing; } }

	public void Init(MUBounds1 bounds, float y, RTFireRingData data)
	{
		transform.SetLocalPositionXY(bounds.min, y + data.height);
		_data = data;
		_mark = (MUACSOMark)data.jumpInstanceCache.instances.SafePop().value;
		_mark.transform.SetParent(transform.parent, false);
		_mark.Init(bounds.min, y + MarkHeight);
		_mark.onHit += OnHit;
	}

	protected override void OnRelease()
	{
		if (_mark != null)
		{
			_mark.Deactive();
			_mark = null;
		}
		base.OnRelease();
	}

	void OnHit(ElementType type, MUActSlot slot, MUActAttr attr, MUACSOMark mark, MUNotesHitLevel hitLevel)
	{
		// The mark deactivates itself after its handlers run, so forgetting it here keeps
		// OnRelease from deactivating it again.
		_mark = null;
		MUACScene.instance.CaptureObject(ElementType.FireRing, hitLevel, _data.successLayer);
	}
}
