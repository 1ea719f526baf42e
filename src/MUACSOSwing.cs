/*
 * A swing spanning data.length cells that owns a hold mark. The hold mark is popped from the
 * data's cache and placed at mark height under the same parent, and it is given the swing's length
 * and the action and release caches. When the hold's release mark is judged, the swing is captured
 * with that level and may enable the success layer. Release unhooks and deactivates the hold.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// ブランコ. ホールドでつかまり、離すマークで離すと成功.
/// </summary>
public class MUACSOSwing : MUACStageElement
{
	private const float MarkHeight = 1.4f;

	private MUCList<MUACStageElement>.Item _holdItem;
	private RTSwingData _data;
	private float _length;

	public override ElementType elementType { get { return ElementType.Swing; } }

	public override float length { get { return _length; } }

	public void Init(MUBounds1 bounds, float y, RTSwingData data)
	{
		transform.SetLocalPositionXY(bounds.min, y);
		_data = data;
		_length = bounds.size * data.length;

		_holdItem = data.holdInstanceCache.instances.SafePop();
		var hold = (MUACSOMarkHold)_holdItem.value;
		hold.transform.SetParent(transform.parent, false);
		hold.Init(bounds.min, y + MarkHeight, _length, 0, data.holdSA, data.actionInstanceCache.instances, data.actionReleaseInstanceCache.instances);
		hold.onReleaseMark += OnReleaseMark;
	}

	protected override void OnRelease()
	{
		if (_holdItem != null)
		{
			var hold = (MUACSOMarkHold)_holdItem.value;
			hold.onReleaseMark -= OnReleaseMark;
			hold.Deactive();
			_holdItem = null;
		}
		base.OnRelease();
	}

	void OnReleaseMark(ElementType type, MUActSlot slot, MUActAttr attr, MUACSOMark mark, MUNotesHitLevel hitLevel)
	{
		MUACScene.instance.CaptureObject(ElementType.Swing, hitLevel, _data.successLayer);
	}
}
