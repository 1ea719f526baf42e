/*
 * A trampoline with a jump mark above it, popped from the given cache and placed at mark height
 * under the same parent. A hit on the mark captures the trampoline with that level, and a success
 * can enable successLayer.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// トランポリン. 上のジャンプマークを押すと跳ぶ.
/// </summary>
public class MUACSOTrampoline : MUACStageElement
{
	private const float MarkHeight = 1.4f;

	private MUACSOMark _mark;
	private int _successLayer;

	public override ElementType elementType { get { return ElementType.Trampoline; } }

	public void Init(ElementManager.InstanceCache jumpInstanceCache, MUBounds1 bounds, float y, int successLayer)
	{
		transform.SetLocalPositionXY(bounds.min, y);
		_successLayer = successLayer;
		_mark = (MUACSOMark)jumpInstanceCache.instances.SafePop().value;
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
		// The mark deactivates itself after this handler, so it is forgotten here to keep
		// OnRelease from deactivating it a second time.
		_mark = null;
		MUACScene.instance.CaptureObject(ElementType.Trampoline, hitLevel, _successLayer);
	}
}
