using System;
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// アクションパートのランナー. 曲の時間に合わせて進み、足もとの地面やロープに乗り、
/// ボタンの入力でマークを判定する.
/// </summary>
public class MUACActorController : MUActorController
{
	private const float CenterHeight = 1.4f;
	private const float JumpTime = 0.6f;
	private const float GroundProbe = 2.0f;

	/// <summary>
	/// Colour buttons act on these slots: None is the centre, Red left, Yellow up, Green right.
	/// </summary>
	private static readonly MUActSlot[] s_slots = { MUActSlot.Center, MUActSlot.Left, MUActSlot.Up, MUActSlot.Right };

	/// <summary>
	/// Half the judging window in seconds.
	/// </summary>
	[SerializeField]
	private float _rhythmTime = 0.2f;

	public event Action<MUACActorController> onUpdated;
	public event Action<MUActSlot, MUActAttr> onMarkActionRelease;
	public event Action<Collider2D> onChangedGround;
	public event Action onJumped;

	private float _speed = 1.0f;
	private float _airTime;
	private Collider2D _ground;
	private MUACSOMarkHold _hold;
	private MUACSORope _rope;

	/// <summary>
	/// Stage length per second of music.
	/// </summary>
	public float speed
	{
		get { return _speed; }
		set { _speed = value; }
	}

	public float rhythmPosition
	{
		get { return transform.position.x; }
	}

	/// <summary>
	/// The rhythm position moved back by the rhythm offset, so a player who taps late by the
	/// offset hits the marks on time.
	/// </summary>
	public float judgePosition
	{
		get { return rhythmPosition - MUACConfig.RhythmOffset.value * _speed; }
	}

	public Vector3 centerWorldPosition
	{
		get { return transform.position + Vector3.up * CenterHeight; }
	}

	public static MUActSlot GetSlot(MUActAttr attr)
	{
		return s_slots[(int)attr];
	}

	/// <summary>
	/// The judging window around the judge position, in stage length.
	/// </summary>
	public MUBounds1 GetRhythmBounds()
	{
		var w = _rhythmTime * _speed;
		return new MUBounds1(-w, w);
	}

	/// <summary>
	/// Moves to x and onto the ground or rope under it, misses the marks left behind, then
	/// reports the update.
	/// </summary>
	public void Run(float x, float deltaTime)
	{
		var position = transform.position;
		position.x = x;
		if (_rope != null)
		{
			_rope.deflectionX = x;
			position.y = _rope.deflectionY;
		}
		else if (_airTime > 0)
		{
			_airTime -= deltaTime;
		}
		else
		{
			position.y = GetGroundY(position);
		}
		transform.position = position;

		MUACSOMark.MissPassed(judgePosition, GetRhythmBounds());

		if (onUpdated != null)
		{
			onUpdated(this);
		}
	}

	float GetGroundY(Vector3 position)
	{
		var hit = Physics2D.Raycast(new Vector2(position.x, position.y + GroundProbe), Vector2.down);
		if (hit.collider != _ground)
		{
			_ground = hit.collider;
			if (onChangedGround != null)
			{
				onChangedGround(_ground);
			}
		}
		return hit ? hit.point.y : 0.0f;
	}

	public void Press(MUActAttr attr)
	{
		var slot = GetSlot(attr);
		PlayAct(slot);

		var bounds = GetRhythmBounds();
		var mark = MUACSOMark.FindTarget(false, slot, attr, judgePosition, bounds);
		if (mark == null)
		{
			return;
		}
		var hitLevel = mark.GetHitLevel(judgePosition, bounds);
		if (mark.elementType == ElementType.Jump && hitLevel > MUNotesHitLevel.Miss)
		{
			Jump();
		}
		mark.Hit(mark.elementType, slot, attr, hitLevel);
	}

	/// <summary>
	/// While holding, a release on a release mark hits it; any other release is reported through
	/// onMarkActionRelease.
	/// </summary>
	public void Release(MUActAttr attr)
	{
		if (_hold == null)
		{
			return;
		}
		var slot = GetSlot(attr);
		var bounds = GetRhythmBounds();
		var mark = MUACSOMark.FindTarget(true, slot, attr, judgePosition, bounds);
		if (mark != null)
		{
			mark.Hit(mark.elementType, slot, attr, mark.GetHitLevel(judgePosition, bounds));
		}
		else if (onMarkActionRelease != null)
		{
			onMarkActionRelease(slot, attr);
		}
	}

	public void Jump()
	{
		_airTime = JumpTime;
		_ground = null;
		if (actor != null)
		{
			JumpWithTime(JumpTime);
		}
		if (onJumped != null)
		{
			onJumped();
		}
	}

	public void StartHold(MUACSOMarkHold hold, MUActAttr attr)
	{
		_hold = hold;
	}

	public void EndHold(MUACSOMarkHold hold)
	{
		if (_hold == hold)
		{
			_hold = null;
		}
	}

	public void StartRopeRun(MUACSORope rope)
	{
		_rope = rope;
		_ground = null;
	}

	public void EndRopeRun(MUACSORope rope)
	{
		if (_rope == rope)
		{
			_rope = null;
		}
	}

	void PlayAct(MUActSlot slot)
	{
		var air = _airTime > 0;
		switch (slot)
		{
		case MUActSlot.Left:
			PlayOneShot(air ? MUActor.MotionID.ActLeftAir : MUActor.MotionID.ActLeft);
			break;
		case MUActSlot.Up:
			PlayOneShot(air ? MUActor.MotionID.ActUpAir : MUActor.MotionID.ActUp);
			break;
		case MUActSlot.Right:
			PlayOneShot(air ? MUActor.MotionID.ActRightAir : MUActor.MotionID.ActRight);
			break;
		default:
			PlayOneShot(MUActor.MotionID.RhythmCenter);
			break;
		}
	}
}
