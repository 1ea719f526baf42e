/*
 * Wraps an MUActor, either assigned or created as a child, and keeps the desired state in
 * serialized fields: motion, face, appearances, colour, speed and effect flags. Awake may create
 * the actor. Start sets up the actor's layer, ground height and collider, then calls Load when
 * autoLoading is on. Load applies appearances and motions, then starts a fixed loop that calls
 * UpdatePosition, which copies the fields onto the actor every tick. While that loop runs, the
 * property setters only store values and the loop applies them. Jumps and rotations run their own
 * fixed-loop animations on the actor's root transform.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MUActorController : MUMonoBehaviourWithTimeObject {
	/// <summary>
	/// Holds loaded appearance resources and motion overrides that arrive before an actor exists;
	/// CreateActor applies them once the actor has been made.
	/// </summary>
	private class ResourceSet {
		public readonly MUActor.ResourceSet           ars;
		public readonly MUActor.OverrideMotionDictionary     motions;
		public ResourceSet(MUActor.ResourceSet ars_, MUActor.OverrideMotionDictionary motions_) {
			ars     = ars_;
			motions = motions_;
		}
	}
	/// <summary>
	/// Resource path given to AddChild when the actor is created automatically.
	/// </summary>
	private const string ActorPath = "Actor/MUActor";

	[SerializeField]
	protected MUActor _actor;

	[SerializeField]
	protected bool  _autoCreateActor;

	[SerializeField]
	protected bool  _autoLoading = true;

	[SerializeField]
	private MUActSetData  _actSetData;

	[SerializeField]
	private MUActorAppearances _appearances = new MUActorAppearances();

	[SerializeField]
	private Color _additiveColor;
	
	[SerializeField]
	private float _moveSpeed;

	[SerializeField]
	private float _gravity = 9.8f;

	[SerializeField]
	private bool  _moveEffect;

	[SerializeField]
	private float _moveEffectRotationSpeed = 360;

	[SerializeField]
	private bool  _footDust;

	/// <summary>
	/// Motion and face values are stored as integer bit fields and cast to and from the MUActor
	/// enums.
	/// </summary>
	[SerializeField]
	private PRITALIX.IntBits7 _motion;

	[SerializeField]
	private PRITALIX.IntBits4 _eye, _mouth;

	[SerializeField]
	private PRITALIX.IntBits4 _emotion;

	[SerializeField]
	private bool _hasCollider;

	/// <summary>
	/// Root local Y recorded in Start; a jump clamps to it on landing, and it stays 0 if Start has
	/// not run.
	/// </summary>
	private float _groundY;

	/// <summary>
	/// Kept so that a new jump or rotation can stop the one still running.
	/// </summary>
	private UUUpdate _jumpAnim;

	private UUUpdate _rotateAnim;

	/// <summary>
	/// Non-null while the fixed loop runs; setters check it to decide whether to write to the actor
	/// directly.
	/// </summary>
	private UULoopHandle _animatorUpdate;

	private ResourceSet _resourceSet;

	public MUActor actor {
		get {
			return _actor;
		}
		set {
			SetActor(value);
		}
	}

	public MUActSetData actSet {
		get {
			return _actSetData;
		}
	}

	public bool hasAnimatorUpdate {
		get {
			return _animatorUpdate != null;
		}
		set {
			SetAnimatorUpdate(value);
		}
	}

	/// <summary>
	/// Without an actor, the getter reports Idle. The setter always stores the value, so the loop
	/// applies it once it is running.
	/// </summary>
	public MUActor.MotionID motion {
		get {
			if (_actor != null) {
				return _actor.motion;
			} else {
				return MUActor.MotionID.Idle;
			}
		}
		set {
			_motion.value = (int)value;

			if (_animatorUpdate == null && _actor != null) {
				_actor.motion = value;
			}
		}
	}

	public MUActor.EmotionID emotion {
		get {
			if (_actor != null) {
				return _actor.emotion;
			} else {
				return MUActor.EmotionID.None;
			}
		}
		set {
			_emotion.value = (int)value;
			if (_animatorUpdate == null && _actor != null) {
				_actor.emotion = value;
			}
		}
	}

	public MUActor.EyeType eye {
		get {
			if (_actor != null) {
				return _actor.eye;
			} else {
				return MUActor.EyeType.Normal;
			}
		}
		set {
			_eye.value = (int)value;
			if (_animatorUpdate == null && _actor != null) {
				_actor.eye = value;
			}
		}
	}

	public MUActor.MouthType mouth {
		get {
			if (_actor != null) {
				return _actor.mouth;
			} else {
				return MUActor.MouthType.Normal;
			}
		}
		set {
			_mouth.value = (int)value;
			if (_animatorUpdate == null && _actor != null) {
				_actor.mouth = value;
			}
		}
	}

	protected virtual bool autoCreateActor {
		get {
			return _autoCreateActor;
		}
	}

	protected virtual bool autoLoading {
		get {
			return _autoLoading;
		}
	}

	public MUActorAppearances appearances {
		get {
			return _appearances;
		}
		set {
			SetAppearance(value);
		}
	}

	/// <summary>
	/// Single-appearance access goes to slot 0; charaId reads the chara of that slot.
	/// </summary>
	public MUActorAppearance appearance {
		get {
			return _appearances[0];
		}
		set {
			SetAppearance(value);
		}
	}

	public int charaId {
		get {
			return _appearances[0].chara;
		}
	}

	public float moveSpeed {
		get {
			return _moveSpeed;
		}
		set {
			_moveSpeed = value;
			if (_animatorUpdate == null && _actor != null) {
				_actor.moveSpeed = value;
			}
		}
	}

	public bool moveEffect {
		get {
			return _moveEffect;
		}
		set {
			_moveEffect = value;
			if (_animatorUpdate == null && _actor != null && _actor.effect != null) {
				_actor.effect.moveEffect = value;
			}
		}
	}

	public float moveEffectRotationSpeed {
		get {
			return _moveEffectRotationSpeed;
		}
		set {
			_moveEffectRotationSpeed = value;
			if (_animatorUpdate == null && _actor != null && _actor.effect != null) {
				_actor.effect.moveTrailRotationSpeed = value;
			}
		}
	}

	public bool footDust {
		get {
			return _footDust;
		}
		set {
			_footDust = value;
			if (_animatorUpdate == null && _actor != null && _actor.effect != null) {
				_actor.effect.footDust = value;
			}
		}
	}

	protected virtual void Awake() {
		CreateActor();
	}

	/// <summary>
	/// Does nothing when an actor is already set or autoCreateActor is false; otherwise it applies
	/// any resource set parked by SetAppearance.
	/// </summary>
	private void CreateActor() {
		if (_actor == null && autoCreateActor) {
			_actor = transform.AddChild<MUActor>(ActorPath);
			if (_resourceSet != null) {
				SetAppearance(_resourceSet.ars, _resourceSet.motions);
			}
		}
	}

	/// <summary>
	/// Runs setup only when an actor exists. _groundY is read before any jump can move the root.
	/// </summary>
	protected virtual void Start() {
		if (_actor != null) {
			_actor.SetLayerToAll(gameObject.layer);
			_groundY  = _actor.rootTransform.localPosition.y;
			_actor.hasCollider = _hasCollider;

			if (autoLoading) {
				Load();
			}
		}
	}

	/// <summary>
	/// Requires a non-null actor. If the actor's animator is already overridden, the loop starts at
	/// once. Otherwise the loop starts only after InitMotions hands back motions and they are
	/// applied, so UpdatePosition never pushes state before motions are in place.
	/// </summary>
	public void Load() {
		_actor.appearances = _appearances;

		if (_actor.isOverridedAnimator) {
			SetAnimatorUpdate(true);
		} else {
			InitMotions((MUActor.OverrideMotionDictionary motions) => {
				_actor.SetOverrideMotions(motions);
				SetAnimatorUpdate(true);
			});
		}
	}

	private void SetAppearance(MUActorAppearance value) {
		_appearances[0] = value;
		if (_actor != null) {
			_actor.appearances = _appearances;
		}
	}

	/// <summary>
	/// Copies the ids into the existing _appearances object instead of replacing it.
	/// </summary>
	private void SetAppearance(MUActorAppearances value){
		_appearances.ids = value.ids;
		if (_actor != null) {
			_actor.appearances = _appearances;
		}
	}

	/// <summary>
	/// Parses up to two comma-separated entries as ulong into slots 0 and 1 and ignores any further
	/// entries; for example, "12,34" fills both slots. An empty or non-numeric entry makes
	/// ulong.Parse throw.
	/// </summary>
	private void SetAppearanceWithString(string values) {
		string[] ss = values.Split(',');
		if (ss.Length > 0) {
			_appearances[0] = (MUActorAppearance)ulong.Parse(ss[0]);
		}
		if (ss.Length > 1) {
			_appearances[1] = (MUActorAppearance)ulong.Parse(ss[1]);
		}
		if (_actor != null) {
			_actor.appearances = _appearances;
		}
	}

	/// <summary>
	/// A null resource set is ignored. _appearances is replaced by ars.ids. With an actor present,
	/// the resources and motions are applied, the loop is restarted and any parked set is cleared;
	/// without one, the set is parked for CreateActor.
	/// </summary>
	public void SetAppearance(MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions) {
		if (ars == null) {
			return;
		}

		_appearances   = ars.ids;

		if (_actor != null) {
			_actor.SetAppearance(ars);
			_actor.SetOverrideMotions(motions);
			SetAnimatorUpdate(true);
			_resourceSet = null;
		} else {
			_resourceSet = new ResourceSet(ars, motions);
		}
	}

	/// <summary>
	/// Builds requests from the current appearances and act set. The completion receives true only
	/// when both resources and motions arrived; SetAppearance is called in either case.
	/// </summary>
	public UUResources.RequestGroup GetLoadRequests(Action<bool> completion = null) {
		return MUActor.GetLoadRequests(_appearances, _actSetData, (UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions) => {
			SetAppearance(ars, motions);
			if (completion != null) {
				completion(ars != null && motions != null);
			}
		});
	}

	/// <summary>
	/// Assigning the same actor again does nothing, so fields are not re-read.
	/// </summary>
	private void SetActor(MUActor value) {
		if (_actor != value) {
			_actor = value;

			UpdateActor();
		}
	}

	/// <summary>
	/// Pulls the new actor's current state into the fields first, because the loop writes fields
	/// onto the actor and would otherwise overwrite it with stale values. Effect fields keep their
	/// old values when the actor has no effect. The loop then runs only if an actor is set.
	/// </summary>
	protected virtual void UpdateActor() {
		if (_actor != null) {
			_motion.value = (int)_actor.motion;
			_emotion.value = (int)_actor.emotion;
			_eye.value = (int)_actor.eye;
			_mouth.value = (int)_actor.mouth;
			_additiveColor = _actor.additiveColor;
			_appearances.ids = _actor.appearances.ids;
			_hasCollider = _actor.hasCollider;
			_moveSpeed = _actor.moveSpeed;
			if (_actor.effect != null) {
				_moveEffect = _actor.effect.moveEffect;
				_moveEffectRotationSpeed = _actor.effect.moveTrailRotationSpeed;
				_footDust = _actor.effect.footDust;
			}
		}
		
		SetAnimatorUpdate(_actor != null);
	}

	/// <summary>
	/// While the GameObject is inactive, the call does nothing, so the loop is neither started nor
	/// stopped. Any existing loop is removed first, so at most one is ever registered. The lambda
	/// always returns true, ignoring what UpdatePosition returns.
	/// </summary>
	private void SetAnimatorUpdate(bool value) {
		if (!gameObject.activeSelf) {
			return;
		}
		
		UULoopHandle.Remove(ref _animatorUpdate);
		if (value) {
			_animatorUpdate = UUExtEventDelegator.FixedLoop(this, () => {UpdatePosition(); return true;}, true);
		}
	}

	/// <summary>
	/// Fetches the standard motions for the slot 0 chara and the act set; subclasses may override
	/// this.
	/// </summary>
	protected virtual void InitMotions(Action<MUActor.OverrideMotionDictionary> completion) {
		MUActor.GetStandardMotions(_appearances[0].chara, _actSetData, completion);
	}

	protected virtual void SetMotionsForChara(int chara) {
		MUActor.GetMotions(chara, (MUActor.OverrideMotionDictionary result) => {
			_actor.SetOverrideMotions(result);
		});
	}

	public void SetMotionsForActSet(MUActSetData actSet) {
		MUActor.GetMotions(actSet, (MUActor.OverrideMotionDictionary result) => {
			_actor.SetOverrideMotions(result);
		});
	}

	/// <summary>
	/// Does nothing without an actor. _motion is set to the one-shot motion so the loop does not
	/// override it during playback; on completion it is re-read from the actor, so later ticks keep
	/// the motion the actor returned to.
	/// </summary>
	public void PlayOneShot(MUActor.MotionID playMotion, float count = 1.0f, float delay = 0.0f, float endOffset = -0.1f, float forcedTime = 0.0f, Action<bool> completion = null) {
		if (_actor != null) {
			_motion.value = (int)playMotion;
			_actor.PlayOneShot(playMotion, count, delay, endOffset, forcedTime, (bool finished) => {
				_motion.value = (int)_actor.motion;
				if (completion != null) {
					completion(finished);
				}
			});
		}
	}

	/// <summary>
	/// Skips every tick until the actor's animator is initialized. When the appearances differ and
	/// the chara has changed (for example, the actor shows chara 3 while slot 0 holds 5), new
	/// motions are requested and the tick returns early without pushing state. The next tick finds
	/// the appearances equal and resumes. This reads the _autoLoading field, not the virtual
	/// property.
	/// </summary>
	protected virtual bool UpdatePosition() {
		if (_actor != null && _actor.isInitializedAnimator) {

			if (_autoLoading) {
				int preChara = _actor.appearance.chara;
				if (_appearances != _actor.appearances) {
					_actor.appearances = _appearances;
					int currentChara = _appearances[0].chara;
					if (preChara != currentChara) {
						SetMotionsForChara(currentChara);
						return false;
					}
				}
			}
		
			_actor.moveSpeed         = _moveSpeed;
			_actor.motion            = (MUActor.MotionID)_motion.value;
			_actor.additiveColor     = _additiveColor;
			_actor.emotion           = (MUActor.EmotionID)_emotion.value;
			_actor.eye               = (MUActor.EyeType)_eye.value;
			_actor.mouth             = (MUActor.MouthType)_mouth.value;
			if (_actor.effect != null) {
				_actor.effect.moveEffect            = _moveEffect;
				_actor.effect.moveTrailRotationSpeed = _moveEffectRotationSpeed;
				_actor.effect.footDust               = _footDust;
			}
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Stops any earlier jump and raises airState. Each step lowers the velocity by gravity, then
	/// moves the root by the new velocity. With velocity 4.9, gravity 9.8 and dt 0.02, velocity
	/// becomes 4.704 and Y rises by about 0.094. Dropping below ground clamps Y, zeroes velocity
	/// and airState, and returns false, which ends the loop.
	/// </summary>
	public void JumpWithVelocity(float velocity) {
		UUUpdate.Stop(_jumpAnim);

		_actor.airState++;
		UUUpdateAction anim = UUUpdateAction.New((float dt) => {
			float ty = _actor.rootTransform.localPosition.y;
			velocity -= _gravity * dt;
			ty += velocity * dt;
			if (ty < _groundY) {
				ty = _groundY;
				velocity = 0;

				_actor.airState = 0;
				_jumpAnim = null; // 呼ぶタイミングが違うので、Update()のreturnで切れない。
			}
			_actor.jumpSpeed = velocity;
			_actor.rootTransform.SetLocalPositionY(ty);

			return _actor.airState != 0;
		});
		_jumpAnim = anim;
		
		UUExtEventDelegator.FixedLoop(this, () => {return anim.Update(deltaTime);}, true);
	}

	/// <summary>
	/// Launch speed gravity*time/2 gives a flight time of 2v/g = time; for time 1 with gravity 9.8,
	/// v is 4.9 and the peak comes at 0.5 s.
	/// </summary>
	public void JumpWithTime(float time) {
		JumpWithVelocity(0.5f * _gravity * time);
	}

	/// <summary>
	/// Flattens the direction to the horizontal plane, then eases the root's local rotation from
	/// its current value to facing that direction over duration. Completion clears the handle.
	/// </summary>
	public void RotateLocal(Vector3 direction, float duration) {
		UUUpdate.Stop(_rotateAnim);

		direction.y = 0;
		direction.Normalize();

		Quaternion st = _actor.rootTransform.localRotation;
		Quaternion ed = Quaternion.LookRotation(direction, Vector3.up);

		UUAnimation anim = UUAnimation.NewEaseInOut(duration, (float d) => {
			_actor.rootTransform.localRotation = Quaternion.LerpUnclamped(st, ed, d);
		}, (bool finished) => {
			_rotateAnim = null;
		});
		UUExtEventDelegator.FixedLoop(this, () => {return anim.Update(deltaTime);}, true);

		_rotateAnim = anim;
	}

	/// <summary>
	/// Same as RotateLocal, but it reads and writes the world rotation of the root.
	/// </summary>
	public void Rotate(Vector3 direction, float duration) {
		UUUpdate.Stop(_rotateAnim);
		
		direction.y = 0;
		direction.Normalize();

		Quaternion st = _actor.rootTransform.rotation;
		Quaternion ed = Quaternion.LookRotation(direction, Vector3.up);

		UUAnimation anim = UUAnimation.NewEaseInOut(duration, (float d) => {
			_actor.rootTransform.rotation = Quaternion.LerpUnclamped(st, ed, d);
		}, (bool finished) => {
			_rotateAnim = null;
		});
		UUExtEventDelegator.FixedLoop(this, () => {return anim.Update(deltaTime);}, true);

		_rotateAnim = anim;
	}
}
