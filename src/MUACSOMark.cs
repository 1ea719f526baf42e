using System.Collections.Generic;
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// タイミングを合わせて押すマーク. 判定はランナーの判定位置とマークの位置の差で、
/// 判定幅の中心ほど良い判定になる.
/// </summary>
public class MUACSOMark : MUACStageElement
{
	public enum ActionMode
	{
		Tap,
		Hold,
		Release,
	}

	public delegate void OnHit(ElementType type, MUActSlot slot, MUActAttr attr, MUACSOMark mark, MUNotesHitLevel hitLevel);
	public event OnHit onHit;

	/// <summary>
	/// Marks waiting for their judgement, in no particular order.
	/// </summary>
	private static readonly List<MUACSOMark> s_targets = new List<MUACSOMark>();

	[SerializeField]
	protected SpriteRenderer _mark;
	[SerializeField]
	protected SpriteRenderer _timing;

	private ActionMode _actionMode;
	private bool _isValidTarget;
	private MUActSlot _hitSlot;

	public virtual MUActAttr actAttr
	{
		get { return MUActAttr.None; }
		set { }
	}

	public virtual ActionMode actionMode
	{
		get { return _actionMode; }
		set { _actionMode = value; }
	}

	public bool isValidTarget
	{
		get { return _isValidTarget; }
		set { _isValidTarget = value; }
	}

	/// <summary>
	/// Only a release of this slot can hit a release mark.
	/// </summary>
	public MUActSlot hitSlot
	{
		get { return _hitSlot; }
		set { _hitSlot = value; }
	}

	public float position
	{
		get { return transform.position.x; }
	}

	public void Init(MUActAttr attr)
	{
		actAttr = attr;
		actionMode = ActionMode.Tap;
		_isValidTarget = true;
		_hitSlot = MUActSlot.Unknown;
		if (!s_targets.Contains(this))
		{
			s_targets.Add(this);
		}
	}

	public void Init(float x, float y, MUActAttr attr)
	{
		transform.SetLocalPositionXY(x, y);
		Init(attr);
	}

	public void Init(float x, float y)
	{
		Init(x, y, MUActAttr.None);
	}

	/// <summary>
	/// 1 at the mark, 0 at the edge of bounds. For example, with bounds [-2, 2] a tap 0.5 before
	/// the mark gives 0.75, which is Perfect.
	/// </summary>
	public MUNotesHitLevel GetHitLevel(float judgePosition, MUBounds1 bounds)
	{
		var d = position - judgePosition;
		var range = d < 0 ? -bounds.min : bounds.max;
		return new MUNotesHitLevel(1.0f - Mathf.Abs(d) / range);
	}

	/// <summary>
	/// Judges the mark once: later hits are ignored. The mark goes back to its cache after the
	/// handlers have run.
	/// </summary>
	public void Hit(ElementType type, MUActSlot slot, MUActAttr attr, MUNotesHitLevel hitLevel)
	{
		if (!s_targets.Remove(this))
		{
			return;
		}
		if (onHit != null)
		{
			onHit(type, slot, attr, this, hitLevel);
		}
		Deactive();
	}

	public void Miss()
	{
		Hit(elementType, MUActSlot.Unknown, MUActAttr.None, MUNotesHitLevel.Miss);
	}

	protected override void OnRelease()
	{
		s_targets.Remove(this);
		onHit = null;
		base.OnRelease();
	}

	/// <summary>
	/// The nearest-first valid mark of the attribute whose distance from judgePosition is inside
	/// bounds: a release mark of the slot when release is set, any other mark otherwise.
	/// </summary>
	public static MUACSOMark FindTarget(bool release, MUActSlot slot, MUActAttr attr, float judgePosition, MUBounds1 bounds)
	{
		s_targets.RemoveAll(m => m == null);
		MUACSOMark target = null;
		foreach (var mark in s_targets)
		{
			if (!mark._isValidTarget || mark.actAttr != attr || (mark.actionMode == ActionMode.Release) != release)
			{
				continue;
			}
			if (release && mark._hitSlot != slot)
			{
				continue;
			}
			if (bounds.Contains(mark.position - judgePosition) && (target == null || mark.position < target.position))
			{
				target = mark;
			}
		}
		return target;
	}

	/// <summary>
	/// Valid marks that judgePosition has passed by more than the bounds are missed.
	/// </summary>
	public static void MissPassed(float judgePosition, MUBounds1 bounds)
	{
		s_targets.RemoveAll(m => m == null);
		foreach (var mark in s_targets.ToArray())
		{
			if (mark._isValidTarget && mark.position - judgePosition < bounds.min)
			{
				mark.Miss();
			}
		}
	}
}
