/*
 * Drives an animated character in Unity: it feeds movement, jump, air and motion parameters to an
 * Animator, blends the animator's playback speed when motions change, and tilts or rolls a body
 * transform in run states. Static builders turn packed appearance ids into resource requests for
 * body models, textures, accessories, hand meshes and face textures, gather the results in a
 * ResourceSet, and SetAppearance(ResourceSet) builds the model from it. Motion clips load the same
 * way into an OverrideMotionDictionary and reach an AnimatorOverrideController through the
 * override names in the MotionInfo table. Hand syncing, blinking, one-shot timing and speed blends
 * run as loops registered with FixedLoop.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using PRITALIX;

public class MUActor : MUMonoBehaviourWithTimeObject
{
    #region Parameters

    /// <summary>
    /// Folder prefix for character texture resources, joined with "/" or Path.Combine to build the
    /// body, accessory, eye and mouth texture paths below.
    /// </summary>
    const string pfCharaTex = "cht";
    /// <summary>
    /// Folder prefix for character model resources, used for the body, accessory and hand prefab
    /// paths.
    /// </summary>
    const string pfCharaMdl = "chm";

    const string MotionDirectory = "mot";

    /// <summary>
    /// Animator parameter ids are hashed once when the class loads, so each SetInteger, SetTrigger
    /// or SetFloat call skips hashing the name. HASH_Air holds the integer air state, and
    /// HASH_AirTrigger fires when that state rises.
    /// </summary>
    public static readonly int HASH_Air = Animator.StringToHash("Air");
    public static readonly int HASH_AirTrigger = Animator.StringToHash("AirTrigger");

    public static readonly int HASH_Speed = Animator.StringToHash("Speed");
    public static readonly int HASH_JumpSpeed = Animator.StringToHash("JumpSpeed");

    /// <summary>
    /// HASH_Motion carries the MotionID as an integer. UpdateAnimatorMotion fires
    /// HASH_MotionTrigger together with it.
    /// </summary>
    public static readonly int HASH_Motion = Animator.StringToHash("Motion");
    public static readonly int HASH_MotionTrigger = Animator.StringToHash("MotionTrigger");

    #endregion

    #region Fields

    [SerializeField]
    protected Bounds _bounds; // local bounds

    [SerializeField]
    private GameObject _root; // for rotation
    [SerializeField]
    private GameObject _body; // for transform animation
    [SerializeField]
    private GameObject _base; // for (normalize) scaling
    [SerializeField]
    private GameObject _center; // for footprint center

    [SerializeField]
    private Transform _outerPhysics; // for outer bone's physics transform
    [SerializeField]
    private Transform _innerPhysics; // for inner bone's physics transform

    [SerializeField]
    private Transform _groundCheck; // for jump-ground check transform

    /// <summary>
    /// If this is left unassigned, Awake looks it up among the children. It is paused whenever the
    /// time object is disabled.
    /// </summary>
    [SerializeField]
    private MUPuppetEffect _effect;

    /// <summary>
    /// These objects get the same uniform scale as the model through bodyScale.
    /// </summary>
    [SerializeField]
    private GameObject[] _physicsGroup;

    [SerializeField]
    private MUActorModel _model;
    [SerializeField]
    private Animator _animator;
    /// <summary>
    /// Target playback speed. The animator's actual speed is Mathf.Lerp(_prevAnimatorSpeed,
    /// _animatorSpeed, _motionSpeedTransition), so a change to any of the three only reaches the
    /// animator when UpdateAnimatorSpeed runs.
    /// </summary>
    private float _animatorSpeed = 1.0f;
    private float _prevAnimatorSpeed = 1.0f;
    /// <summary>
    /// Clamped run input in [-1, 1]. Negative values mean backward movement in GetRunAnimatorSpeed
    /// and UpdateMoveSpeed.
    /// </summary>
    private float _moveSpeed = 0f;

    /// <summary>
    /// Non-null only while a PlayOneShot sequence runs. SetMotion refuses to change motion while it
    /// is set, and the sequence's completion handler resets it to null.
    /// </summary>
    private UUUpdate _motionLoop;

    /// <summary>
    /// Blend factor from _prevAnimatorSpeed (0) to _animatorSpeed (1). The linear animation started
    /// in ForcedSetMotion drives it.
    /// </summary>
    private float _motionSpeedTransition;

    private Color _additiveColor;

    private Collider _collider;

    /// <summary>
    /// Handles of the attached accessories. The list is null, not empty, before the first
    /// AddAccessory and after ClearAccessory.
    /// </summary>
    private List<AccessoryHandle> _accessories;

    /// <summary>
    /// Last air state sent to the animator. It is kept as an int so values above AirJump can be
    /// passed in and folded by the airState setter.
    /// </summary>
    private int _airState;

    /// <summary>
    /// Resource set now in use. While a load started by SetAppearance(MUActorAppearances) is
    /// pending, this is a set that holds only the new ids.
    /// </summary>
    ResourceSet _appearance;

    /// <summary>
    /// Hand types last applied to the hand mesh renderers. The standard loop compares them with the
    /// model's current hands.
    /// </summary>
    HandType _rightHand;
    HandType _leftHand;

    #endregion

    #region Delegate

    /// <summary>
    /// Raised at the end of SetAppearance(ResourceSet), both when a set is applied and when the
    /// appearance is cleared with null.
    /// </summary>
    public event Action onChangedAppearance;

    #endregion

    #region MonoBehaviourWithTimeObject

    /// <summary>
    /// Mirrors the time object's enabled flag: disabling it stops the animator and pauses the
    /// effect, and enabling it resumes both.
    /// </summary>
    protected override void OnChangedEnableOfTimeObject(UUTime obj)
    {
        _animator.enabled = obj.enabled;
        _effect.isPause = !obj.enabled;
    }

    #endregion

    #region Properties

    /// <summary>
    /// World-space facing of the root object, taken as its rotated forward axis. localDirection
    /// gives the same relative to the root's parent.
    /// </summary>
    public Vector3 direction
    {
        get { return _root.transform.rotation * Vector3.forward; }
    }

    public Vector3 localDirection
    {
        get { return _root.transform.localRotation * Vector3.forward; }
    }

    public float moveSpeed
    {
        // Reads back the animator parameter that UpdateMoveSpeed writes, not _moveSpeed itself.
        get
        {
            return _animator.GetFloat(HASH_Speed);
        }

        set
        {
            // range { -1 <-> 0 <-> +1 }
            _moveSpeed = Mathf.Clamp(value, -1f, +1f);
            // Writes the clamped value to the animator and updates the forward or backward body
            // tilt at once.
            UpdateMoveSpeed();
        }
    }

    public float jumpSpeed
    {
        get
        {
            return _animator.GetFloat(HASH_JumpSpeed);
        }

        set
        {
            // Passed straight to the animator, with no clamping or stored copy.
            _animator.SetFloat(HASH_JumpSpeed, value);
        }
    }

    public float motionSpeed
    {
        get
        {
            return _animatorSpeed;
        }

        set
        {
            // This is only the target end of the speed blend. The animator reaches it fully once
            // _motionSpeedTransition is 1.
            _animatorSpeed = value;
            UpdateAnimatorSpeed();
        }
    }

    public enum AirState
    {
        Grounded,
        Jump,
        AirJump,
    };

    /// <summary>
    /// Integer view of AirState. A value greater than AirJump counts as another air jump: the
    /// stored state is first lowered to Jump so the trigger fires again. For example, at AirJump
    /// (2), setting 3 stores Jump, sends 2, finds 1 &lt; 2, fires AirTrigger and ends at 2.
    /// </summary>
    public int airState
    {
        get { return _airState; }
        set
        {
            if (_airState != value)
            {
                if (AirState.AirJump < (AirState)value)
                {
                    _airState = (int)AirState.Jump;
                    value = (int)AirState.AirJump;
                }

                _animator.SetInteger(HASH_Air, value);

                // The trigger fires only when the state rises from a non-negative value, as from
                // Grounded to Jump. Landing (Jump to Grounded) only updates the integer.
                if (_airState >= 0 && _airState < value)
                {
                    _animator.SetTrigger(HASH_AirTrigger);
                }

                _airState = value;
            }
        }
    }

    /// <summary>
    /// Uniform scale, read from the model's x axis. The setter applies it to the model and to each
    /// physics group object, and it accepts a null group.
    /// </summary>
    public float bodyScale
    {
        get { return _model.transform.localScale.x; }
        set
        {
            _model.transform.SetLocalScaleXYZ(value);
            if (_physicsGroup != null)
            {
                foreach (var obj in _physicsGroup)
                {
                    obj.SetLocalScaleXYZ(value);
                }
            }
        }
    }

    /// <summary>
    /// Accessors for the rig parts. The eye and hand transforms come from the model component.
    /// </summary>
    public MUPuppetEffect effect {  get { return _effect; } }

    public Transform rootTransform { get { return _root.transform; } }
    private Transform transform { get { return base.transform; } }
    public Transform eyeTransform { get { return _model.eye; } }
    public Transform centerTransform { get { return _base.transform; } }
    public Transform handRTransform { get { return _model.handR; } }
    public Transform modelTransform { get { return _model.transform; } }

    public Bounds bounds { get { return _bounds; } }
    public Quaternion bodyRotation { get { return _body.transform.localRotation; } }

    /// <summary>
    /// Reports false while no collider exists. The first enable adds a CapsuleCollider to the model
    /// object, sized from _bounds: the radius is the smaller of the x and z extents and the height
    /// is the y extent. For example, extents (0.3, 0.8, 0.2) give radius 0.2 and height 0.8. Later
    /// changes only flip enabled.
    /// </summary>
    public bool hasCollider
    {
        get
        {
            return (_collider != null) ? _collider.enabled : false;
        }
        set
        {
            if (hasCollider != value)
            {
                if (value)
                {
                    if (_collider == null)
                    {
                        var collider = _model.gameObject.AddComponent<CapsuleCollider>();
                        collider.center = _bounds.center;
                        collider.radius = _bounds.extents.z < _bounds.extents.x ? _bounds.extents.z : _bounds.extents.x;
                        collider.height = _bounds.extents.y;

                        _collider = collider;
                    }

                    _collider.enabled = true;
                }
                else if (_collider != null)
                {
                    _collider.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Reparents the actor's own transform. This overload keeps Unity's default of preserving the
    /// world position.
    /// </summary>
    public void SetParent(Transform parent)
    {
        transform.SetParent(parent);
    }

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        transform.SetParent(parent, worldPositionStays);
    }

    /// <summary>
    /// Applies the color to the model and to the accessories already in the list. The inequality
    /// check skips repeated pushes of the same color.
    /// </summary>
    public Color additiveColor
    {
        get { return _additiveColor; }
        set
        {
            if (_additiveColor != value)
            {
                _additiveColor = value;

                _model.additiveColor = value;

                if (_accessories != null)
                {
                    foreach (var handle in _accessories)
                    {
                        handle.accessory.additiveColor = value;
                    }
                }
            }
        }
    }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Sets up in order: fills a missing effect reference, subscribes the run-state callbacks on
    /// the current controller, starts the per-step hand sync, then starts eye blinking.
    /// </summary>
    void Awake()
    {
        if (_effect == null)
        {
            _effect = GetComponentInChildren<MUPuppetEffect>();
        }

        UpdateSMBEvents();
        SetStandardLoop();

        isBlinkingEye = true;
    }

    /// <summary>
    /// Each step copies the model's left and right hand types into the hand properties when they
    /// differ, which swaps the hand mesh renderers. The body returns true on every step, unlike the
    /// loop in SetOverrideMotions, which returns false once its work is done.
    /// </summary>
    void SetStandardLoop()
    {
        this.FixedLoop(() =>
        {
            if (_model.leftHand != _leftHand)
                { leftHand = _model.leftHand; }
            if (_model.rightHand != _rightHand)
                { rightHand = _model.rightHand; }

            return true;
        });
    }

    void UpdateSMBEvents()
    {
        // Each handler is removed before it is added, so repeated calls leave one subscription per
        // behaviour. Repeats happen after SetOverrideMotions replaces the controller. Removing a
        // handler that was never added does nothing.
        var events = _animator.GetBehaviours<MUSMBEvent>();
        foreach (var e in events)
        {
            switch (e.eventName)
            {
            case "Run":     // Idle/Run/WalkBackward/RunBackward/WalkForward/Brake
            case "BehindRun":   // BehindIdle/BehindRun
                e.onStateEnter  -= Run_onStateEnter;
                e.onStateUpdate -= Run_onStateUpdate;
                e.onStateExit   -= Run_onStateExit;
                e.onStateEnter  += Run_onStateEnter;
                e.onStateUpdate += Run_onStateUpdate;
                e.onStateExit   += Run_onStateExit;
                break;
            }
        }
    }

    public bool isInitializedAnimator
    {
        get { return _animator.isInitialized; }
    }

    /// <summary>
    /// Scales the speed of the current motion so its clip would last forcedTime seconds: a 2 s clip
    /// with forcedTime 0.5 gives 4.0. Only _prevAnimatorSpeed is set, so the value acts through the
    /// speed blend. Returns false when GetMotionClip finds no clip.
    /// </summary>
    public bool SetMotionSpeedForForcedTime(float forcedTime)
    {
        var clip = GetMotionClip(_motion);
        if (clip != null)
        {
            _prevAnimatorSpeed = clip.length / forcedTime;
            return true;
        }
        else
            { return false; }
    }

    /// <summary>
    /// Length in seconds of the clip bound to the motion's first override name, or 0 when none is
    /// found.
    /// </summary>
    public float GetMotionLength(MotionID motion_)
    {
        var clip = GetMotionClip(motion_);
        return (clip != null) ? clip.length : 0f;
    }

    /// <summary>
    /// Clips can only be found through an AnimatorOverrideController, indexed by the motion's first
    /// override name. A plain controller gives null.
    /// </summary>
    public AnimationClip GetMotionClip(MotionID motion)
    {
        var oc = _animator.runtimeAnimatorController as AnimatorOverrideController;
        if (oc != null)
        {
            var info = motionInfos.Get(motion);
            var clip = oc[info.overrideName];

            return clip;
        }

        return null;
    }

    /// <summary>
    /// Plays a motion once after delay seconds and holds it for the clip length times count, plus
    /// endOffset, before returning to Idle. Any running sequence is stopped first. While this one
    /// runs, SetMotion is blocked. completion receives the queue's finished flag, and Idle is
    /// forced only when that flag is true. Nothing happens without an override controller and a
    /// clip.
    /// </summary>
    public void PlayOneShot(MotionID playMotion, float count = 1.0f, float delay = 0.0f, float endOffset = -0.1f, float forcedTime = 0.0f, Action<bool> completion = null)
    {
        var oc = _animator.runtimeAnimatorController as AnimatorOverrideController;
        if (oc != null)
        {
            var info = motionInfos.Get(playMotion);
            var clip = oc[info.overrideName];

            if (clip != null)
            {
                UUUpdate.Stop(ref _motionLoop);

                // WaitAction(delay)
                // WaitAction(length * count + endOffset)

                var length = clip.length * count;
                // With forcedTime the playback speed is scaled so count repeats fill forcedTime:
                // 1.5s clip, count 2, forcedTime 1.5 gives a playback speed of 2.0.
                var speed = 1.0f;
                // Without forcedTime the wait is length + endOffset. For example, a 1.2 s clip
                // with count 2 and the default endOffset of -0.1 waits 2.3 s after the delay.
                if (0f < forcedTime)
                {
                    _prevAnimatorSpeed = length / forcedTime;
                    speed = _prevAnimatorSpeed;
                    length = forcedTime;
                }
                else
                    { _prevAnimatorSpeed = 1.0f; }

                // The queue first waits delay and then starts the motion at speed, then waits out
                // its duration. The completion handler resets state and returns to Idle only when
                // finished is true.
                _motionLoop = UUUpdateQueues.New(
                    new List<UUUpdate>()
                    {
                        UUUpdateWaitAction.New(delay, () =>
                        {
                            ForcedSetMotion(playMotion, speed);
                        }),
                        UUUpdateWait.New(length + endOffset)
                    },
                    (bool finished) =>
                    {
                        // Resets the one-shot state: the previous speed goes back to 1.0, and
                        // clearing _motionLoop lets SetMotion change motions again.
                        _prevAnimatorSpeed = 1.0f;
                        _motionLoop = null;

                        if (true == finished)
                        {
                            ForcedSetMotion(MotionID.Idle, 1.0f);
                        }

                        if (null != completion)
                        {
                            completion(finished);
                        }
                    }
                );

                this.FixedLoop(_motionLoop, timeObject);
            }
        }
    }

    #endregion

    #region RunStateControl

    /// <summary>
    /// Entering a run-family state recomputes the speed from _moveSpeed and pushes both the
    /// animator speed and the Speed parameter with its tilt.
    /// </summary>
    private void Run_onStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _animatorSpeed = GetRunAnimatorSpeed();
        UpdateAnimatorSpeed();
        UpdateMoveSpeed();
    }

    /// <summary>
    /// Recomputed on every state update, so a change to moveSpeed alters playback speed during a
    /// run.
    /// </summary>
    private void Run_onStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _animatorSpeed = GetRunAnimatorSpeed();
        UpdateAnimatorSpeed();
    }

    /// <summary>
    /// Leaving the run state starts a 0.2 s ease-in-out. The body's z angle moves from ori to dst,
    /// and the target speed moves from the run speed to 1.0. Each step pushes the blended speed to
    /// the animator.
    /// </summary>
    private void Run_onStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var ori = _body.transform.localEulerAngles.z;
        var dst = 0f;

        dst = MathExt.ShortestAngleDeg(ori, dst);

        var easing = UUAnimation.NewEaseInOut(0.2f,
            (float d) =>
            {
                this._animatorSpeed = MathExt.Lerp(GetRunAnimatorSpeed(), 1.0f, d);
                this._body.SetLocalEulerAngleZ(MathExt.Lerp(ori, dst, d));
                UpdateAnimatorSpeed();
            }
        );

        this.FixedLoop(() =>
        {
            return easing.Update(deltaTime);
        });
    }

    /// <summary>
    /// Speed grows with the size of the input: 0.5 at rest, otherwise 0.5 + 0.7 × |s|. So ±1 gives
    /// 1.2 and ±0.5 gives 0.85, backward and forward alike.
    /// </summary>
    private float GetRunAnimatorSpeed()
    {
        return
            (_moveSpeed < 0)
                ? (0.5f - _moveSpeed * 0.7f)
                : (0.5f + _moveSpeed * 0.7f);
    }

    /// <summary>
    /// Blends the previous and target speeds. With the transition at 0.5, a previous speed of 1.0
    /// and a target of 2.0, the result is 1.5.
    /// </summary>
    private void UpdateAnimatorSpeed()
    {
        _animator.speed = Mathf.Lerp(_prevAnimatorSpeed, _animatorSpeed, _motionSpeedTransition);
    }

    /// <summary>
    /// Sets the Speed parameter and tilts the body around x only beyond ±0.6, rising linearly to
    /// ±10 degrees at ±1. For 0.8, t = (0.8 − 0.6) / 0.4 = 0.5, giving a tilt of 5; −0.8 gives −5.
    /// Inside the band the tilt resets to 0.
    /// </summary>
    private void UpdateMoveSpeed()
    {
        _animator.SetFloat(HASH_Speed, _moveSpeed);

        if (0.6f < _moveSpeed)
        {
            var t = (_moveSpeed - 0.6f) / (1f - 0.6f);
            _body.SetLocalEulerAngleX(10.0f * t);
        }
        else if (-0.6f > _moveSpeed)
        {
            var t = -(_moveSpeed + 0.6f) / (1f - 0.6f);
            _body.SetLocalEulerAngleX(-10.0f * t);
        }
        else
        {
            _body.SetLocalEulerAngleX(0f);
        }
    }

    #endregion

    #region FallingStateControl

    /// <summary>
    /// Ground test using a 2D linecast from the actor's position to the ground-check point. It only
    /// hits colliders on the layer named "Stage".
    /// </summary>
    public bool IsCollideOnGround()
    {
        return Physics2D.Linecast(transform.position, _groundCheck.position, 1 << LayerMask.NameToLayer("Stage"));
    }

    #endregion

    #region MUActor

    /// <summary>
    /// Reads the first id of the current set. The setter ignores its value, so appearances is the
    /// way to change it.
    /// </summary>
    public MUActorAppearance appearance {
        get { return (_appearance != null) ? _appearance.ids[0] : new MUActorAppearance(0UL); }
        set { }
    }

    /// <summary>
    /// Second id, which GetLoadRequests uses for the second body part when costumeSeparate is 2.
    /// </summary>
    public MUActorAppearance secondaryAppearance {
        get { return (_appearance != null) ? _appearance.ids[1] : new MUActorAppearance(0UL); }
    }

    /// <summary>
    /// Setting this starts an asynchronous load through SetAppearance(MUActorAppearances). The
    /// getter reports the new ids at once, before the load finishes.
    /// </summary>
    public MUActorAppearances appearances
    {
        get { return (_appearance != null) ? _appearance.ids : new MUActorAppearances(); }
        set { SetAppearance(value); }
    }

    public enum HandType
    {
        Paper,
        Rock,
        Scissors,
    }

    public HandType rightHand {
        get { return _rightHand; }
        set {
            if (_rightHand != value){
                _rightHand = value;
                UpdateRightHand();
            }
        }
    }

    public HandType leftHand {
        get { return _leftHand; }
        set {
            if (_leftHand != value){
                _leftHand = value;
                UpdateLeftHand();
            }
        }
    }

    /// <summary>
    /// Swaps the model's right-hand renderer for the loaded mesh of the current hand type, or null
    /// when that mesh is missing. Nothing happens until a resource set exists.
    /// </summary>
    void UpdateRightHand()
    {
        if (_appearance != null){
            var handMesh = _appearance.handMeshs.SafeGet(_rightHand);
            _model.rightHandMeshRenderer = (handMesh.right != null) ? handMesh.right.skinnedMeshRenderer : null;
        }
    }

    void UpdateLeftHand()
    {
        if (_appearance != null) {
            var handMesh = _appearance.handMeshs.SafeGet(_leftHand);
            _model.leftHandMeshRenderer = (handMesh.left != null) ? handMesh.left.skinnedMeshRenderer : null;
        }
    }

    /// <summary>
    /// Acts only when nothing is loaded yet or one of the first two ids changed. The ids are copied
    /// into _appearance before loading. The completion then swaps in the loaded set through
    /// SetAppearance(ResourceSet), which gets null if the load failed and clears the model. If
    /// GetLoadRequests returns null, no load starts, but the ids are already stored.
    /// </summary>
    void SetAppearance(MUActorAppearances ids)
    {
        if (_appearance == null || (_appearance != null &&
            (_appearance.ids[0] != ids[0] || _appearance.ids[1] != ids[1])))
        {
            if (_appearance == null)
            {
                _appearance = new ResourceSet();
            }
            _appearance.ids = ids;

            var requests = GetLoadRequests(ids, (resSet) =>
            {
                SetAppearance(resSet);
            });

            if (requests != null)
            {
                requests.Load(UUResources.LoadMode.Both);
            }
        }
    }

    /// <summary>
    /// Results of one appearance load, filled in by the request callbacks. meshTex[0] and [1] hold
    /// the one or two body parts and accessories collect in completion order. Hand meshes are
    /// indexed by HandType, and eye and mouth textures by their enums.
    /// </summary>
    public class ResourceSet
    {
        MUActorAppearances _appearances = new MUActorAppearances();
        /// <summary>
        /// The setter copies the inner ids into the existing object instead of replacing it, so the
        /// same MUActorAppearances instance is kept.
        /// </summary>
        public MUActorAppearances ids {
            get { return this._appearances; }
            set {
                this._appearances.ids = value.ids;
            }
        }
        public MeshTex[] meshTex = new MeshTex[2];
        public List<MeshTex> accessories = new List<MeshTex>();
        public struct HandMesh {
            public MUPuppetHand right;
            public MUPuppetHand left;
        };
        public HandMesh[] handMeshs;
        public Texture[] eyeTextures;
        public Texture[] mouthTextures;

    }

    public struct MeshTex
    {
        public GameObject mesh;
        public Texture tex;
    }

    /// <summary>
    /// Queues one accessory as a group. The model request maps its progress onto the first half and
    /// hands the loaded model to OnLoadAccessoryModel, which can queue nested accessories before it
    /// completes. The texture loads alongside, and once both finish the pair is appended to
    /// resourceSet.accessories. For groupId 3, id 12 and color 5 the paths are "chm/cam03012" and
    /// "cht/cam0301205".
    /// </summary>
    static void AddAccessoryRequest(MUActorAppearance.Elements eles, ResourceSet resourceSet, List<UUResources.IRequest> requests,
                                    int groupId, int id, int color)
    {
        GameObject mesh = null;
        Texture tex = null;
        requests.Add(new UUResources.RequestGroup(
            new UUResources.IRequest[]
            {
                new UUResources.RequestCompletionControl<GameObject>(
                    pfCharaMdl + "/" + string.Format("cam{0:D2}{1:D3}",groupId,id),
                    (meshResult,progressAction,completionAction) =>
                    {
                        mesh = meshResult.asset;
                        OnLoadAccessoryModel(eles, resourceSet, meshResult,progressAction,completionAction);
                    },
                    (pv) => {return pv * 0.5f;}
                ),
                new UUResources.Request<Texture>(
                    pfCharaTex + "/" + string.Format("cam{0:D2}{1:D3}{2:D2}",groupId,id,color),
                    (texResult) =>
                    {
                        tex = texResult.asset;
                    }
                )
            },
            (accResult) =>
            {
                // mdl&tex
                var meshTex = new MeshTex();
                meshTex.mesh = mesh;
                meshTex.tex = tex;
                resourceSet.accessories.Add(meshTex);
            }
        ));
    }

    /// <summary>
    /// An accessory with requirements is kept only if at least one of its required accessories is
    /// in the same input list, compared as Info. Accessories without requirements are always kept.
    /// </summary>
    static void AddAccessoryRequests(List<UUResources.IRequest> requests, MUActorAppearance.Elements eles, ResourceSet resourceSet, List<MUPuppetAccessory.InfoWithRequired> baseAccessories)
    {
        // drop invalid accesories(!) for proper partsIds
        var accessories = new List<MUPuppetAccessory.InfoWithRequired>();
        foreach (var acc in baseAccessories)
        {
            if (acc.requiredAccessories != null && 0 < acc.requiredAccessories.Count)
            {
                foreach (var rAcc in acc.requiredAccessories)
                {
                    if (0 <= baseAccessories.FindIndex((a) => { return (MUPuppetAccessory.Info)a == rAcc; }))
                    {
                        accessories.Add(acc);
                        break;
                    }
                }
            }
            else
                { accessories.Add(acc); }
        }

        // requests
        foreach (var acc in accessories)
        {
            // Color 0 is requested as color 1, so the texture path ends in "01" instead.
            AddAccessoryRequest(eles, resourceSet, requests, acc.groupId, acc.id, acc.color == 0 ? 1 : acc.color);
        }
    }

    /// <summary>
    /// Runs once the body prefab has loaded. It builds the accessory list from the prefab's
    /// MUPuppetBody defaults, adds hand mesh requests when costumeSeparate is 1 or 2, and loads
    /// them all as a nested group. completion is called on every path, including a missing asset or
    /// component, so the outer request can finish.
    /// </summary>
    static void OnLoadBaseModel(MUActorAppearance.Elements eles, ResourceSet resourceSet, UUResources.Result<GameObject> result,
                                Action<float> progress, Action completion)
    {
        if (result.asset != null)
        {
            var body = result.asset.GetComponent<MUPuppetBody>();
            if (body != null)
            {
                var requests = new List<UUResources.IRequest>();
                var accessories = new List<MUPuppetAccessory.InfoWithRequired>();

                // add chara-for-accesories
                if (0 < eles.chara)
                {
                    // With a positive chara, the body (group 1) and face (group 2) accessories are
                    // picked for it. A value above 10 sets neko to 1 and subtracts 10: chara 13
                    // gives b = 3 and a default id of 103 for both.
                    int b = eles.chara;
                    int neko = 0;
                    if (10 < b)
                    {
                        neko = 1;
                        b -= 10;
                    }

                    // make new
                    var bodyAccessory = new MUPuppetAccessory.InfoWithRequired(1, b + neko * 100, 1);
                    var faceAccessory = new MUPuppetAccessory.InfoWithRequired(2, b + neko * 100, 1);

                    // get default
                    if (body.accessories != null)
                    {
                        foreach (var acc in body.accessories)
                        {
                            switch (acc.groupId)
                            {
                            case 1: // group 1-? (body)

                                bodyAccessory = acc;

                                // check neko
                                int target = ((bodyAccessory.id / 10) * 10);
                                // The prefab's body id is split into its tens part and remainder.
                                // Unless remainder + neko × 100 equals chara, the remainder is
                                // replaced with b. For chara 13 and prefab id 21: target 20, ori
                                // 101, which is not 13, so the id becomes 23. For chara 3 and id
                                // 23, ori is 3 and the id is kept.
                                int ori = bodyAccessory.id - target + neko * 100;

                                if (eles.chara != ori)
                                {
                                    // overwrite
                                    bodyAccessory.id = target + b;
                                }
                                break;

                            case 2: // group 2-? (face)

                                faceAccessory = acc;
                                break;

                            default:

                                // Other groups take the costume color when their own color is 0.
                                if(acc.color == 0){
                                    accessories.Add(new MUPuppetAccessory.InfoWithRequired(acc, eles.costumeColor));
                                }else{
                                    accessories.Add(acc);
                                }
                                
                                break;
                            }
                        }
                    }

                    // Body and face are appended after the other default accessories, whether they
                    // came from the prefab or were built above.
                    accessories.Add(bodyAccessory);
                    accessories.Add(faceAccessory);
                }
                else
                {
                    // Without a positive chara, the prefab's body and face accessories are
                    // dropped. The continue inside the switch moves on to the next loop item.
                    if (body.accessories != null)
                    {
                        // get default
                        foreach (var acc in body.accessories)
                        {
                            switch (acc.groupId)
                            {
                            case 1: // group 1-? (body)
                            case 2: // group 2-? (face)

                                continue;
                            }

                            accessories.Add(acc);
                        }
                    }
                }

                // add more accessories
                AddAccessoryRequests(requests, eles, resourceSet, accessories);

                switch (eles.costumeSeparate)
                {
                case 1:
                case 2:
                    // add hands
                    resourceSet.handMeshs = new ResourceSet.HandMesh[UUExt.GetEnumLength(typeof(HandType))];
                    foreach (HandType hand in Enum.GetValues(typeof(HandType)))
                    {
                        int h = (int)hand;
                        requests.Add(new UUResources.Request<GameObject>(
                                pfCharaMdl + "/" + string.Format("cdm{0:D2}{1:D1}1",body.hands.right.id,h+1),
                                (handResult) =>
                                {
                                    if(handResult.asset != null){
                                        resourceSet.handMeshs[h].right = handResult.asset.GetComponent<MUPuppetHand>();
                                    }else{
                                        resourceSet.handMeshs[h].right = null;
                                    }
                            }
                        ));
                        requests.Add(new UUResources.Request<GameObject>(
                                pfCharaMdl + "/" + string.Format("cdm{0:D2}{1:D1}2",body.hands.left.id,h+1),
                                 (handResult) =>
                                 {
                                    if(handResult.asset != null){
                                        resourceSet.handMeshs[h].left = handResult.asset.GetComponent<MUPuppetHand>();
                                    }else{
                                        resourceSet.handMeshs[h].left = null;
                                    }
                             }
                         ));
                    }
                    break;
                }

                // request exe
                if (requests.Count > 0)
                {
                    // The nested group's progress is mapped onto 0.5–1.0, following the pv × 0.5
                    // mapping given with the model request. Its result code is not checked.
                    UUResources.RequestGroup.LoadGroup(requests.ToArray(),
                        (groupResult) =>
                        {
                            completion();
                        },
                        (pv) =>
                        {
                            progress(0.5f + pv * 0.5f);
                        }
                    );
                }
                else
                    { completion(); }
            }
            else
                { completion(); }
        }
        else
            { completion(); }
    }

    /// <summary>
    /// Chains like OnLoadBaseModel, but for an accessory prefab. The accessories it lists are
    /// filtered and queued as a nested group, and completion is called on every path.
    /// </summary>
    static void OnLoadAccessoryModel(MUActorAppearance.Elements eles, ResourceSet resourceSet, UUResources.Result<GameObject> result,
                                Action<float> progress, Action completion)
    {
        if (result.asset != null)
        {
            var accessory = result.asset.GetComponent<MUPuppetAccessory>();
            if (accessory != null)
            {
                var requests = new List<UUResources.IRequest>();

                // add more accessories
                AddAccessoryRequests(requests, eles, resourceSet, accessory.accessories);

                // request exe
                if (requests.Count > 0)
                {
                    UUResources.RequestGroup.LoadGroup(requests.ToArray(),
                        (groupResult) =>
                        {
                            completion();
                        },
                        (pv) =>
                        {
                            progress(0.5f + pv * 0.5f);
                        }
                    );
                }
                else
                    { completion(); }
            }
            else
                { completion(); }
        }
        else
            { completion(); }
    }

    /// <summary>
    /// Queues the model and texture of one body part into meshTex[no]. The id is decoded again
    /// here, so the chara fallback in GetLoadRequests does not reach it. For costumeGroup 2,
    /// costume 15 and costumeSeparate 1 the name is "chm0020151"; with costumeColor 3 the texture
    /// name is "chm002015103".
    /// </summary>
    static void AddBodyRequests(ResourceSet resourceSet, int no, List<UUResources.IRequest> requests, ulong id)
    {
        var eles = (MUActorAppearance.Elements)id;
        string path = string.Format("chm{0:D3}{1:D3}{2:D1}", eles.costumeGroup, eles.costume, eles.costumeSeparate);

        // load body model
        requests.Add(new UUResources.RequestCompletionControl<GameObject>(
            Path.Combine(pfCharaMdl, path),
            (result,progressAction,completionAction) =>
            {
                resourceSet.meshTex[no].mesh = result.asset;
                OnLoadBaseModel(eles, resourceSet, result, progressAction, completionAction);
            },
            (pv) => { return pv * 0.5f; }
        ));

        requests.Add(new UUResources.Request<Texture>(
            Path.Combine(pfCharaTex, path + string.Format("{0:D2}", eles.costumeColor)),
            (result) =>
            {
                resourceSet.meshTex[no].tex = result.asset;
            }
        ));
    }

    // load
    public static UUResources.RequestGroup GetLoadRequests(MUActorAppearances ids, Action<ResourceSet> completion = null)
    {
        // Builds a request group that is not started; the caller starts it with Load.
        // costumeSeparate 1 loads one body from ids[0]. A value of 2 loads ids[0] and ids[1] into
        // slots 0 and 1, but only when a second id with costumeSeparate 3 exists. Any other value
        // logs an error and returns null. Eye and mouth textures are queued only if a body was
        // queued.
        var requests = new List<UUResources.IRequest>();
        var resourceSet = new ResourceSet();

        resourceSet.ids = ids;

        var eles = (MUActorAppearance.Elements)ids[0];
        // A chara of 0 falls back to costumeGroup. This affects only the eye and mouth paths built
        // below.
        if (eles.chara == 0)
        {
            eles.chara = eles.costumeGroup;
        }

        switch (eles.costumeSeparate)
        {
        case 1:
            AddBodyRequests(resourceSet, 0, requests, (ulong)ids[0]);
            break;
        case 2:
            if (1 < ids.Length)
            {
                var eles2 = ids[1];
                if (eles2.costumeSeparate == 0x3)
                {
                    AddBodyRequests(resourceSet, 0, requests, (ulong)ids[0]);
                    AddBodyRequests(resourceSet, 1, requests, (ulong)ids[1]);
                }
            }
            break;

        default:
            UUDebug.LogErrorFormat(UUDebug.ToLog("Invalid SeparateType... {0}"), eles.costumeSeparate);
            return null;
        }

        // load eye/mouth
        if (requests.Count > 0)
        {
            // One texture per EyeType, with a path built from chara and the enum value plus one:
            // chara 5 and Smile (2) give "cht/cet05003". Mouths follow the same scheme with "cmt".
            resourceSet.eyeTextures = new Texture[UUExt.GetEnumLength(typeof(EyeType))];
            foreach (EyeType eye in Enum.GetValues(typeof(EyeType)))
            {
                int e = (int)eye;
                requests.Add(new UUResources.Request<Texture>(
                        pfCharaTex + "/" + string.Format("cet{0:D2}{1:D3}",eles.chara,e+1),
                        (result) =>
                        {
                            resourceSet.eyeTextures[e] = result.asset;
                        }
                 ));
            }

            resourceSet.mouthTextures = new Texture[UUExt.GetEnumLength(typeof(MouthType))];
            foreach (MouthType mouth in Enum.GetValues(typeof(MouthType)))
            {
                int m = (int)mouth;
                requests.Add(new UUResources.Request<Texture>(
                        pfCharaTex + "/" + string.Format("cmt{0:D2}{1:D3}",eles.chara,m+1),
                        (result) =>
                        {
                            resourceSet.mouthTextures[m] = result.asset;
                        }
                 ));
            }
        }

        // request group
        return new UUResources.RequestGroup(requests.ToArray(), (res) =>
        {
            // Any result other than Success discards the whole set and passes null to completion.
            if (res.code != UUResources.ResultCode.Success)
            {
                // failed
                resourceSet = null;
            }
            if (null != completion)
            {
                completion(resourceSet);
            }
        });
    }

    /// <summary>
    /// Loads the appearance and the standard motions in one group. Each inner completion stores its
    /// result in a captured local, and the outer callback passes the outer result code along with
    /// both. ars is null when the appearance load did not succeed.
    /// </summary>
    public static UUResources.RequestGroup GetLoadRequests(MUActorAppearances appearances, MUActSetData actSetData, Action<UUResources.ResultCode, ResourceSet, OverrideMotionDictionary> completion = null)
    {
        ResourceSet ars = null;
        OverrideMotionDictionary motions = null;

        var requests = new List<UUResources.IRequest>();
        var rGroup = GetLoadRequests(appearances,
            (resultArs) =>
            {
                ars = resultArs;
            });

        // Motions use appearances[0].chara as decoded, without the costumeGroup fallback.
        var rMotions = GetLoadRequestsForStandardMotions(appearances[0].chara, actSetData,
            (resultMotions) =>
            {
                motions = resultMotions;
            });

        requests.Add(rGroup);
        requests.Add(rMotions);
        return new UUResources.RequestGroup(
            requests.ToArray(),
            (result) =>
            {
                if (null != completion)
                {
                    completion(result.code, ars, motions);
                }
            }
        );
    }

    /// <summary>
    /// Builds the model from a loaded set. Comparing references through object casts makes
    /// reapplying the same set a no-op, with no event raised. Accessories are cleared before
    /// anything is applied. Passing null clears the body meshes, textures and face textures.
    /// </summary>
    public void SetAppearance(ResourceSet ars)
    {
        if ((object)_appearance == (object)ars)
            { return; }

        _appearance = ars;
        ClearAccessory();

        if (ars != null)
        {
            // model & tex
            int meshIndex = 0;
            // Each body prefab is instantiated only to take its skinned mesh renderer for the
            // model's slot, and the instance is then destroyed. An empty entry sets a null mesh.
            // Slot indexes follow meshTex order, so a single-part costume leaves slot 1 with a
            // null mesh and texture.
            foreach (var meshTex in ars.meshTex)
            {
                if(meshTex.mesh != null){
                    // weight bone
                    var puppet = UUExt.InstantiateAndGetComponent<MUPuppetBody>(meshTex.mesh);
                    _model.SetBodyMesh(meshIndex, puppet.skinnedMeshRenderer);
                    Destroy(puppet.gameObject);
                }
                else{
                    _model.SetBodyMesh(meshIndex, null);
                }

                _model.SetBodyTexture(meshIndex, meshTex.tex);

                ++meshIndex;
            }

            // accesory
            foreach (var meshTex in ars.accessories)
            {
                // The accessory instance gets its texture and a joint node component. AddAccessory
                // then moves its pieces under the model, so destroying the instance afterwards
                // removes only what is still beneath it.
                if (meshTex.mesh != null)
                {
                    var puppet = UUExt.InstantiateAndGetComponent<MUPuppetAccessory>(meshTex.mesh);
                    puppet.texture = meshTex.tex;
                    puppet.jointNode.AddComponent<MUActorAccessoryJointNode>();

                    AddAccessory(puppet);
                    Destroy(puppet.gameObject);
                }
            }

            // hand
            UpdateEye();
            UpdateMouth();
            UpdateRightHand();
            UpdateLeftHand();

        }
        else
        {
            _model.ClearBodyMesh();
            _model.ClearBodyTexture();
            _model.eyeTexture = null;
            _model.mouthTexture = null;
        }

        if (onChangedAppearance != null)
            { onChangedAppearance(); }
    }

    #endregion

    #region AccessoryHandle

    /// <summary>
    /// Holds the four pieces an accessory is split into once attached, and Remove destroys them. A
    /// null accessory leaves every field null.
    /// </summary>
    public class AccessoryHandle
    {
        public readonly MUPuppetAccessory accessory;
        public readonly GameObject meshRoot;
        public readonly GameObject jointNode;
        public readonly GameObject outerPhysics;
        public readonly GameObject innerPhysics;

        public AccessoryHandle(MUPuppetAccessory accessory_)
        {
            if (accessory_ != null)
            {
                accessory = accessory_;
                meshRoot = accessory_.meshRoot;
                jointNode = accessory_.jointNode;
                outerPhysics = accessory_.outerPhysics;
                innerPhysics = accessory_.innerPhysics;
            }
        }

        public void Remove()
        {
            Destroy(meshRoot);
            Destroy(jointNode);
            Destroy(outerPhysics);
            Destroy(innerPhysics);
        }
    }

    static class AccessoryJointPosition
    {
        public const int Hair = 1;
        public const int Tail = 2;
        public const int Head = 3;
    }

    #endregion

    #region Accessory

    /// <summary>
    /// The accessory is deactivated while its pieces are reparented and reactivated at the end. The
    /// mesh root goes under the model on the actor's layer. The joint node goes under the model
    /// bone with the same name, at zero local offset; if no bone matches, nothing is attached to a
    /// bone.
    /// </summary>
    public AccessoryHandle AddAccessory(MUPuppetAccessory accessory)
    {
        accessory.gameObject.SetActive(false);

        var handle = new AccessoryHandle(accessory);

        // accessory mesh
        if(handle.meshRoot != null){
            handle.meshRoot.transform.SetParent(_model.transform, false);
            handle.meshRoot.SetLayerToAll(gameObject.layer);
        }

        // accessory position
        if (handle.jointNode != null)
        {
            var bone = _model.transform.FindChildren(handle.jointNode.name);
            if (bone != null)
            {
                handle.jointNode.transform.SetParent(bone, false);
                if (handle.outerPhysics != null)
                {
                    // Parenting to the bone with worldPositionStays false places the physics piece
                    // at its local offset from the bone. The second SetParent moves it under the
                    // shared physics root while keeping that world pose.
                    handle.outerPhysics.transform.SetParent(bone.transform, false);
                    handle.outerPhysics.transform.SetParent(_outerPhysics);
                }
                if (handle.innerPhysics != null)
                {
                    handle.innerPhysics.transform.SetParent(bone.transform, false);
                    handle.innerPhysics.transform.SetParent(_innerPhysics);
                }
            }
        }

        if (_accessories == null)
            { _accessories = new List<AccessoryHandle>(); }

        accessory.gameObject.SetActive(true);
        _accessories.Add(handle);

        return handle;
    }

    /// <summary>
    /// Destroys the pieces of every attached accessory and sets the list back to null.
    /// </summary>
    public void ClearAccessory()
    {
        if (_accessories != null)
        {
            foreach (var handle in _accessories)
            {
                handle.Remove();
            }

            _accessories = null;
        }
    }

    /// <summary>
    /// Returns false when the handle is not in the list, and destroys nothing in that case.
    /// </summary>
    public bool RemoveAccessory(AccessoryHandle handle)
    {
        if (_accessories != null)
        {
            int index = _accessories.IndexOf(handle);
            if (index >= 0)
            {
                handle.Remove();
                _accessories.RemoveAt(index);
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Emotion

    /// <summary>
    /// Integer parameter of the emotion animator that carries the EmotionID value.
    /// </summary>
    public static readonly int HASH_Emotion_type = Animator.StringToHash("type");
    [SerializeField]
    Animator _emotionAnimator;
    EmotionID _emotion;

    public enum EmotionID
    {
        None = 0,
        Enjoy = 1, // Music
        Happy = 2,
        Love = 3,
        Down = 4,
        Exclamation = 5,
        Question = 6,
        Flash = 7,
        Hurry = 8,
        Angry = 9,
        Silent = 10,
        Sleep = 11
    }

    public EmotionID emotion {
        get { return _emotion; }
        // Any value other than None activates the emotion object and selects the type. None still
        // writes its value to the animator, then deactivates every child and finally the object
        // itself.
        set {
            if (_emotion!=value){
                _emotion = value;

                if(_emotion != EmotionID.None) {
                    _emotionAnimator.gameObject.SetActive(true);
                    _emotionAnimator.SetInteger(HASH_Emotion_type, (int)value);
                }else{

                    // disable all children
                    _emotionAnimator.SetInteger(HASH_Emotion_type, (int)value);
                    _emotionAnimator.gameObject.ActionForAllChildren(g => g.SetActive(false));
                    _emotionAnimator.gameObject.SetActive(false);
                }
            }
        }
    }

    #endregion

    #region Eye

    EyeType _eye;
    bool _blinkingCloseEye;

    public enum EyeType
    {
        Normal,
        Close,
        Smile,
        Surprise,
        Sorrow,
        Angry,
        Seriously,
    }
    
    public EyeType eye {
        get { return _eye; }
        set { if (_eye != value) { _eye = value; UpdateEye(); } }
    }

    public bool isBlinkingEye
    {
        get { return (_blinkingEye != null); }
        // Turning this on starts a per-step loop that alternates closed and open: closed for
        // 0.05–0.1 s, open for 2–6 s, with each switch updating the eye texture. The countdown
        // starts at 0, so the first step flips the blink state at once. Turning it off stops the
        // loop.
        set {
            if (isBlinkingEye != value)
            {
                UUUpdate.Stop(ref _blinkingEye);

                if (value == true)
                {
                    float blinkingTime = 0f;
                    _blinkingEye = UUUpdateAction.New((float dt) =>
                    {
                        blinkingTime -= dt;
                        if (blinkingTime <= 0f) {
                            _blinkingCloseEye = !_blinkingCloseEye;
                            blinkingTime = _blinkingCloseEye ? UnityEngine.Random.Range(0.05f, 0.1f) : UnityEngine.Random.Range(2f, 6f);
                            UpdateEye();
                        }
                        return true;
                    });

                    this.FixedLoop(_blinkingEye, timeObject);
                }
            }
        }
    }

    UUUpdate _blinkingEye;

    /// <summary>
    /// Shows the Close texture during a blink's closed phase and the chosen eye type otherwise. It
    /// needs a resource set.
    /// </summary>
    void UpdateEye()
    {
        if (_appearance != null){
            _model.eyeTexture = _appearance.eyeTextures.SafeGet(_blinkingCloseEye ? EyeType.Close : _eye);
        }
    }
    #endregion

    #region Mouth

    MouthType _mouth;

    public enum MouthType
    {
        Normal,
        Close,
        Smile,
        Surprise,
        Sorrow,
        Angry,
    }

    public MouthType mouth { get { return _mouth; } set { if (_mouth != value) { _mouth = value; UpdateMouth(); } } }

    /// <summary>
    /// The mouth texture follows the mouth type and is skipped while no resource set exists.
    /// </summary>
    void UpdateMouth()
    {
        if (_appearance != null)
        {
            _model.mouthTexture = _appearance.mouthTextures.SafeGet(_mouth);
        }
    }

    #endregion

    #region Motion

    /// <summary>
    /// Describes one MotionID: its display name, its type and the comma-separated clip names it
    /// overrides in the controller. Congratulation, for example, maps to two names. A missing name
    /// becomes a single empty string, so overrideName is always valid and overrideCount is at least
    /// 1.
    /// </summary>
    public class MotionInfo
    {
        public readonly MotionID id;
        public readonly MotionType type;
        public readonly string displayName;

        public readonly string[] overrideNames;
        public string overrideName {get{ return overrideNames[0]; } }
        public int overrideCount {get{ return overrideNames.Length;}}

        public MotionInfo(MotionID id_, string displayName_, string overrideName_ = null, MotionType type_ = MotionType.Normal)
        {
            id = id_;
            displayName = displayName_;
            type = type_;

            if (string.IsNullOrEmpty(overrideName_))
            {
                overrideNames = new string[] { string.Empty };
            }
            else
            {
                overrideNames = overrideName_.Split(',');
            }
        }
    }

    public enum MotionType
    {
        Normal,
        Upper
    }

    /// <summary>
    /// s_displayMotionInfos is in display order, and s_motionInfos holds the same entries indexed
    /// by MotionID. Both are built on first access to either property.
    /// </summary>
    static MotionInfo[] s_displayMotionInfos;
    static MotionInfo[] s_motionInfos;

    public static MotionInfo[] displayMotionInfos { get { InitMotionInfos(); return s_displayMotionInfos; } }
    public static MotionInfo[] motionInfos { get { InitMotionInfos(); return s_motionInfos; } }

    public enum MotionID
    {
        Idle,

        Congratulation, // bust up,
        Laugh,
        Skip,
        Groundwood,
        WaveHands,
        ThrowingKiss,
        Bow,
        Stumble,
        SwingLoop,
        Swing,

        RhythmCenter, // upper

        ActLeft,
        ActLeftAir,
        ActUp,
        ActUpAir,
        ActRight,
        ActRightAir,

        Sit,
    }

    MotionID _motion;
    UUUpdate _motionSpeedRateUpdate;

    static void InitMotionInfos()
    {
        if (s_motionInfos != null)
            { return; }

        // The list holds one entry for each of the 19 MotionIDs. SwingLoop and Swing have no
        // override name.
        s_displayMotionInfos = (new List<MotionInfo>(){
            new MotionInfo( MotionID.Idle, "アイドリング", "dmot_usu_idle"),
            new MotionInfo( MotionID.Congratulation, "やったね！", "dmot_usu_congratulation,dmot_usu_congratulation_idle"),
            new MotionInfo( MotionID.Laugh, "笑う", "dmot_usu_laugh"),
            new MotionInfo( MotionID.Skip, "スキップ", "dmot_usu_skip"),
            new MotionInfo( MotionID.Groundwood, "地団駄", "dmot_usu_groundwood"),
            new MotionInfo( MotionID.WaveHands, "手を振る", "dmot_usu_wavehands"),
            new MotionInfo( MotionID.ThrowingKiss, "投げキッス", "dmot_usu_throwingkiss"),
            new MotionInfo( MotionID.Bow, "お辞儀", "dmot_usu_bow"),
            new MotionInfo( MotionID.Stumble, "躓く", "dmot_usu_stumble"),
            new MotionInfo( MotionID.Sit, "座る", "dmot_usu_sit"),
            new MotionInfo( MotionID.RhythmCenter, "リズム", "dmot_rhythm_center", MotionType.Upper),
            new MotionInfo( MotionID.ActLeft, "アクト［左］", "dmot_act_left"),
            new MotionInfo( MotionID.ActLeftAir, "アクト［左］空中", "dmot_act_left_air"),
            new MotionInfo( MotionID.ActUp, "アクト［上］", "dmot_act_up"),
            new MotionInfo( MotionID.ActUpAir, "アクト［上］空中", "dmot_act_up_air"),
            new MotionInfo( MotionID.ActRight, "アクト［右］", "dmot_act_right"),
            new MotionInfo( MotionID.ActRightAir, "アクト［右］空中", "dmot_act_right_air"),

            // internal motion
            new MotionInfo( MotionID.SwingLoop, "ブランコ溜め"),
            new MotionInfo( MotionID.Swing, "ブランコ"),
        }).ToArray();

        // set motion id (forsee max)
        int maxid = 0;
        // The index array is sized by the highest id. Sit is 18, so there are 19 slots, and each
        // is filled because every id appears once.
        foreach (var info in s_displayMotionInfos)
        {
            if (maxid < (int)info.id)
                maxid = (int)info.id;
        }

        s_motionInfos = new MotionInfo[maxid + 1];

        foreach (var info in s_displayMotionInfos)
        {
            s_motionInfos.Set(info.id, info);
        }
    }

    public MotionID motion
    {
        get { return _motion; }
        set
        {
            // Goes through SetMotion, so the assignment is ignored when unchanged or while a
            // one-shot motion plays.
            SetMotion(value, 1f);
        }
    }

    public bool isOverridedAnimator
    {
        get
        {
            return (null != _animator.runtimeAnimatorController as AnimatorOverrideController);
        }
    }

    public void SetMotion(MotionID value, float speed = 1.0f)
    {
        // overrideMotion(under play) is completable
        if (_motion != value && null == _motionLoop)
        {
            ForcedSetMotion(value, speed);
        }
    }

    /// <summary>
    /// Switches motion regardless of state, then blends playback speed over 0.2 s. The old target
    /// becomes the previous speed and the transition restarts at 0. The earlier blend animation is
    /// stopped first so only one drives the transition.
    /// </summary>
    void ForcedSetMotion(MotionID value, float speed = 1.0f)
    {
        _motion = value;
        UpdateAnimatorMotion();

        _motionSpeedTransition = 0f;
        _prevAnimatorSpeed = _animatorSpeed;
        _animatorSpeed = speed;

        UUUpdate.Stop(_motionSpeedRateUpdate);
        _motionSpeedRateUpdate = UUAnimation.NewLinear(0.2f,
            (float d) =>
            {
                _motionSpeedTransition = d;
                UpdateAnimatorSpeed();
            }
        );

        this.FixedLoop(_motionSpeedRateUpdate, timeObject);
    }

    /// <summary>
    /// Sends the current motion as an integer and fires the motion trigger. SetOverrideMotions also
    /// uses it to resend the motion after the controller is replaced.
    /// </summary>
    void UpdateAnimatorMotion()
    {
        _animator.SetInteger(HASH_Motion, (int)_motion);
        _animator.SetTrigger(HASH_MotionTrigger);
    }

    public void SetOverrideMotions(OverrideMotions motions)
    {
        SetOverrideMotions(motions.GetOverrideDictionary());
    }

    /// <summary>
    /// Returns the animator's override controller, or a new one wrapping the current controller. A
    /// new one is not assigned to the animator here.
    /// </summary>
    AnimatorOverrideController GetAnimatorOverrideController()
    {
        var aoc = _animator.runtimeAnimatorController as AnimatorOverrideController;
        if (aoc == null)
        {
            aoc = new AnimatorOverrideController();
            aoc.runtimeAnimatorController = _animator.runtimeAnimatorController;
        }

        return aoc;
    }

    /// <summary>
    /// Each entry's clips are written in order to that motion's override names; unknown ids are
    /// skipped. The controller is then assigned, and a per-step loop waits for the animator to
    /// initialize. It then re-subscribes the run-state handlers, resends the current motion unless
    /// it is Idle, and returns false.
    /// </summary>
    public void SetOverrideMotions(OverrideMotionDictionary newClips)
    {
        var aoc = GetAnimatorOverrideController();

        var es = motionInfos;
        foreach (var kv in newClips)
        {
            var info = es.Get(kv.Key);

            if (info != null && 0 < info.overrideCount)
            {
                OverrideMotionProc(info, kv.Value.clips, (name, clip) =>
                {
                    aoc[name] = clip;
                });
            }
        }

        _animator.runtimeAnimatorController = aoc;

        this.FixedLoop(() =>
        {
            if(_animator.isInitialized){
                UpdateSMBEvents();
                if (MotionID.Idle != _motion)
                    { UpdateAnimatorMotion(); }
                return false;
            }
            else
                { return true; }
        });
    }

    /// <summary>
    /// Pairs override names with clips by position: names beyond the clip count get null, and extra
    /// clips are ignored. For Congratulation with one clip, the second name receives null.
    /// </summary>
    void OverrideMotionProc(MotionInfo info, List<AnimationClip> clips, Action<string, AnimationClip> proc)
    {
        int i = 0;
        foreach (var name in info.overrideNames)
        {
            proc(name, (i < clips.Count) ? clips[i] : null);
            ++i;
        }
    }

    /// <summary>
    /// Reads back the current clips for the 17 motions OverrideMotions covers. It starts from a
    /// default dictionary and replaces each entry with the clips found under that motion's override
    /// names.
    /// </summary>
    public OverrideMotionDictionary GetOverrideMotionDictionary()
    {
        var aoc = GetAnimatorOverrideController();

        var o = new OverrideMotions();
        var dict = o.GetOverrideDictionary();

        var es = motionInfos;
        // The loop runs over a copy of the keys so that entries can be replaced inside it.
        foreach (var key in new List<MotionID>(dict.Keys))
        {
            var clips = new List<AnimationClip>();

            OverrideMotionProc(es.Get(key), dict[key].clips, (name, clip) =>
            {
                clips.Add(aoc[name]);
            });

            dict[key] = new MotionClips(clips);
        }
        return dict;
    }

    public OverrideMotions GetOverrideMotions()
    {
        var o = new OverrideMotions();
        o.SetOverrideDictionary(GetOverrideMotionDictionary());
        return o;
    }

    /// <summary>
    /// Serializable grouping of override clips by category. Convert maps each field to its
    /// MotionID, so reading and writing a dictionary share one table. Only Congratulation holds
    /// several clips.
    /// </summary>
    [Serializable]
    public class OverrideMotions
    {
        public OverrideMotions() { }
        public OverrideMotions(OverrideMotionDictionary dict) { SetOverrideDictionary(dict); }

        [Serializable]
        public struct Usual
        {
            public AnimationClip idle;
            public MotionClips congratulation;
            public AnimationClip laugh;
            public AnimationClip skip;
            public AnimationClip groundwood;
            public AnimationClip waveHands;
            public AnimationClip throwingKiss;
            public AnimationClip bow;
            public AnimationClip stumble;
            public AnimationClip sit;
        };

        [Serializable]
        public struct Rhythm
        {
            public AnimationClip center;
        };

        [Serializable]
        public struct Act
        {
            public AnimationClip left;
            public AnimationClip leftAir;
            public AnimationClip up;
            public AnimationClip upAir;
            public AnimationClip right;
            public AnimationClip rightAir;
        };

        public Usual usual;
        public Rhythm rhythm;
        public Act act;

        delegate void ConvertFunc(OverrideMotionDictionary dict, MotionID id, ref AnimationClip clip);
        delegate void ConvertMultiFunc(OverrideMotionDictionary dict, MotionID id, ref MotionClips clips);

        /// <summary>
        /// Shared mapping for GetOverrideDictionary and SetOverrideDictionary. An id added here
        /// also needs a MotionInfo entry, because SetOverrideMotions skips ids without one.
        /// </summary>
        void Convert(OverrideMotionDictionary dict, ConvertFunc funcS, ConvertMultiFunc funcM)
        {
            funcS(dict, MotionID.Idle, ref this.usual.idle);
            funcM(dict, MotionID.Congratulation, ref this.usual.congratulation);
            funcS(dict, MotionID.Laugh, ref this.usual.laugh);
            funcS(dict, MotionID.Skip, ref this.usual.skip);
            funcS(dict, MotionID.Groundwood, ref this.usual.groundwood);
            funcS(dict, MotionID.WaveHands, ref this.usual.waveHands);
            funcS(dict, MotionID.ThrowingKiss, ref this.usual.throwingKiss);
            funcS(dict, MotionID.Bow, ref this.usual.bow);
            funcS(dict, MotionID.Stumble, ref this.usual.stumble);
            funcS(dict, MotionID.Sit, ref this.usual.sit);

            funcS(dict, MotionID.RhythmCenter, ref this.rhythm.center);

            funcS(dict, MotionID.ActLeft, ref this.act.left);
            funcS(dict, MotionID.ActLeftAir, ref this.act.leftAir);
            funcS(dict, MotionID.ActUp, ref this.act.up);
            funcS(dict, MotionID.ActUpAir, ref this.act.upAir);
            funcS(dict, MotionID.ActRight, ref this.act.right);
            funcS(dict, MotionID.ActRightAir, ref this.act.rightAir);
        }

        /// <summary>
        /// Stores a single clip as a one-element list, including a null clip.
        /// </summary>
        void WriteSingle(OverrideMotionDictionary dict, MotionID id, ref AnimationClip clip)
        {
            dict.SafeSet(id, new MotionClips(clip), true);
        }

        /// <summary>
        /// Keeps only the first clip, or null when the motion has no entry.
        /// </summary>
        void ReadSingle(OverrideMotionDictionary dict, MotionID id, ref AnimationClip clip)
        {
            var clips = dict.SafeGet(id);
            clip = (clips != null) ? clips.clip : null;
        }

        /// <summary>
        /// A null multi-clip field is written as an empty list.
        /// </summary>
        void WriteMulti(OverrideMotionDictionary dict, MotionID id, ref MotionClips clips)
        {
            dict.SafeSet(id, clips ?? new MotionClips(), true);
        }

        void ReadMulti(OverrideMotionDictionary dict, MotionID id, ref MotionClips clips)
        {
            clips = dict.SafeGet(id);
        }

        public OverrideMotionDictionary GetOverrideDictionary()
        {
            var dict = new OverrideMotionDictionary();
            Convert(dict, WriteSingle, WriteMulti);
            return dict;
        }

        public void SetOverrideDictionary(OverrideMotionDictionary dict)
        {
            Convert(dict, ReadSingle, ReadMulti);
        }
    }

    public class OverrideMotionDictionary : Dictionary<MotionID, MotionClips>
    {
        public OverrideMotionDictionary() { }

        /// <summary>
        /// Appends to the motion's clip list, creating the entry on first use. Several loads for
        /// one id collect in the order their callbacks run.
        /// </summary>
        public void SafeAdd(MotionID key, AnimationClip value)
        {
            MotionClips list;
            if (TryGetValue(key, out list) == false)
            {
                list = new MotionClips();
                Add(key, list);
            }
            list.clips.Add(value);
        }
    }

    [Serializable]
    public class MotionClips
    {
        public List<AnimationClip> clips = new List<AnimationClip>();

        public MotionClips() { }
        public MotionClips(AnimationClip clip_) { clips = new List<AnimationClip>(){ clip_ }; }
        public MotionClips(List<AnimationClip> clips_){ clips = clips_; }
        public MotionClips(AnimationClip[] clips_){ clips = new List<AnimationClip>(clips_); }
        /// <summary>
        /// The first clip, or null when the list is null or empty.
        /// </summary>
        public AnimationClip clip
        {
            get { return clips != null && 0 < clips.Count ? clips[0] : null; }
        }
    }

    #endregion

    #region StandardMotions

    /// <summary>
    /// Queues the character-specific Idle clip and the two Congratulation clips. A charaId of 0
    /// falls back to 6, which gives the Idle path "mot/mot_06001000". The Congratulation pair is
    /// stored once both requests finish, in slots 0 and 1 whichever finishes first.
    /// </summary>
    public static void AddMotionsForAppearance(OverrideMotionDictionary motions, List<UUResources.IRequest> requests, int charaId)
    {
        if (charaId == 0)
        {
            charaId = 6;
        }

        requests.Add(new UUResources.Request<AnimationClip>(
            string.Format("mot/mot_{0:D2}001000", charaId),
            (result) =>
            {
                motions.SafeAdd(MotionID.Idle, result.asset);
            }
        ));

        // congratulation
        AnimationClip[] congratulationList = new AnimationClip[2];
        requests.Add(new UUResources.RequestGroup(
            new UUResources.IRequest[]
            {
                new UUResources.Request<AnimationClip>(
                    string.Format("mot/mot_{0:D2}006000", charaId),
                    (result) =>
                    {
                        congratulationList[0] = result.asset;
                    }
                ),
                new UUResources.Request<AnimationClip>(
                    string.Format("mot/mot_{0:D2}006001", charaId),
                    (result) =>
                    {
                        congratulationList[1] = result.asset;
                    }
                )
            },
            result =>
            {
                UUExt.SafeAdd<MotionID, MotionClips>(motions, MotionID.Congratulation, new MotionClips(congratulationList));
            }
        ));
    }

    /// <summary>
    /// Queues the shared RhythmCenter clip and the six act clips named by the act set.
    /// MUActSetData.def is used when no act set is given.
    /// </summary>
    public static void AddMotionsForActSet(OverrideMotionDictionary motions, List<UUResources.IRequest> requests, MUActSetData actSet)
    {
        if (actSet == null)
        {
            actSet = MUActSetData.def;
        }

        #region add common

        AddActSetMotions(motions, requests, MotionID.RhythmCenter, "act_00000010");

        #endregion

        #region add actset motions

        AddActSetMotions(motions, requests, MotionID.ActLeft, actSet.left.motionGround);
        AddActSetMotions(motions, requests, MotionID.ActLeftAir, actSet.left.motionAir);

        AddActSetMotions(motions, requests, MotionID.ActUp, actSet.up.motionGround);
        AddActSetMotions(motions, requests, MotionID.ActUpAir, actSet.up.motionAir);

        AddActSetMotions(motions, requests, MotionID.ActRight, actSet.right.motionGround);
        AddActSetMotions(motions, requests, MotionID.ActRightAir, actSet.right.motionAir);

        #endregion
    }

    /// <summary>
    /// An empty or null name queues nothing, so that motion gets no entry in the dictionary.
    /// </summary>
    static void AddActSetMotions(OverrideMotionDictionary motions, List<UUResources.IRequest> requests, MotionID id, string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            requests.Add(new UUResources.Request<AnimationClip>(
                "act/" + name,
                (result) =>
                {
                    motions.SafeAdd(id, result.asset);
                }
            ));
        }
    }

    /// <summary>
    /// Returns a group that is not started: eight fixed clips plus the appearance and act-set
    /// clips. completion receives the shared dictionary whatever the result code, and it is called
    /// without a null check.
    /// </summary>
    public static UUResources.RequestGroup GetLoadRequestsForStandardMotions(int charaId, MUActSetData actSet, Action<OverrideMotionDictionary> completion)
    {
        var motions = new OverrideMotionDictionary();
        var requests = new List<UUResources.IRequest>()
        {
            new UUResources.Request<AnimationClip>("mot/mot_00007002", (result) => { motions.SafeAdd(MotionID.Laugh, result.asset); }),
            new UUResources.Request<AnimationClip>("mot/mot_00008009", (result) => { motions.SafeAdd(MotionID.Skip, result.asset); }),
            new UUResources.Request<AnimationClip>("mot/mot_00007012", (result) => { motions.SafeAdd(MotionID.Groundwood, result.asset); }),
            new UUResources.Request<AnimationClip>("mot/mot_00008015", (result) => { motions.SafeAdd(MotionID.WaveHands, result.asset); }),
            new UUResources.Request<AnimationClip>("mot/mot_00008016", (result) => { motions.SafeAdd(MotionID.ThrowingKiss, result.asset); }),
            new UUResources.Request<AnimationClip>("mot/mot_00008005", (result) => { motions.SafeAdd(MotionID.Bow, result.asset); }),
            new UUResources.Request<AnimationClip>("mot/mot_00008010", (result) => { motions.SafeAdd(MotionID.Stumble, result.asset); }),
            new UUResources.Request<AnimationClip>("mot/mot_00008003", (result) => { motions.SafeAdd(MotionID.Sit, result.asset); }),
        };
        AddMotionsForAppearance(motions, requests, charaId);
        AddMotionsForActSet(motions, requests, actSet);

        return new UUResources.RequestGroup(
            requests.ToArray(),
            result => { completion(motions); }
        );
    }

    /// <summary>
    /// Loads with charaId 0 and no act set, so both fallbacks apply.
    /// </summary>
    public static void GetStandardMotions(Action<OverrideMotionDictionary> completion)
    {
        GetLoadRequestsForStandardMotions(0, null, completion).Load(UUResources.LoadMode.Both);
    }

    public static void GetStandardMotions(int charaId, MUActSetData actSet, Action<OverrideMotionDictionary> completion)
    {
        GetLoadRequestsForStandardMotions(charaId, actSet, completion).Load(UUResources.LoadMode.Both);
    }

    /// <summary>
    /// Loads only the appearance clips, Idle and Congratulation, and starts at once.
    /// </summary>
    public static void GetMotions(int charaId, Action<OverrideMotionDictionary> completion)
    {
        var requests = new List<UUResources.IRequest>();
        var motions = new OverrideMotionDictionary();
        AddMotionsForAppearance(motions, requests, charaId);
        var group = new UUResources.RequestGroup(
            requests.ToArray(),
            result => { completion(motions); }
        );
        group.Load(UUResources.LoadMode.Both);
    }

    /// <summary>
    /// Loads only RhythmCenter and the act-set clips, and starts at once.
    /// </summary>
    public static void GetMotions(MUActSetData actSet, Action<OverrideMotionDictionary> completion)
    {
        var requests = new List<UUResources.IRequest>();
        var motions = new OverrideMotionDictionary();
        AddMotionsForActSet(motions, requests, actSet);
        var group = new UUResources.RequestGroup(
            requests.ToArray(),
            result => { completion(motions); }
        );
        group.Load(UUResources.LoadMode.Both);
    }

    #endregion
}
