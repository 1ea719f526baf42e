/*
 * Builds a hold note: a line mesh running from a hold mark to a release mark, both taken from
 * object caches and placed under this element's parent. Init sets the position, picks the texture
 * by attribute and sets the line's segments; the first and last segment points, offset by x and y,
 * place the two marks. A Good-or-better hit on the hold mark arms the release mark and starts the
 * actor's hold. It also subscribes per-frame handlers that redraw the line and check the actor
 * stays in range. A release-mark hit removes those handlers, fades the line and ends the hold, and
 * _releaseMethods holds the cleanup that OnRelease runs once.
 */
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSOMarkHold : MUACStageElement
{
    /// <summary>
    /// Returns line points, local to this element, for a hold progress in 0..1 and the full length
    /// and height. Init calls it with progress 0 for the first line, and OnUpdatedForHold calls it
    /// every frame during a hold.
    /// </summary>
    public delegate Vector3[] MakeSegments(float progress, float length, float height);
    public event MUACSOMark.OnHit onHoldMark;
    public event MUACSOMark.OnHit onReleaseMark;

    /// <summary>
    /// Base alpha of the line mesh; FadeoutLine scales it down to zero.
    /// </summary>
    private const float LineAlpha = 0.75f;
    [SerializeField]
    private MUACSOLineMesh _lineMesh;
    [SerializeField]
    private MeshRenderer _meshRenderer;
    [SerializeField]
    private Texture2D[] _textures;
    [SerializeField]
    private GameObject _spark;
    [SerializeField]
    private ParticleSystem[] _particles;

    /// <summary>
    /// Both marks are set to null once their hit is handled, so the cleanup in _releaseMethods
    /// skips them after that.
    /// </summary>
    private MUACSOStar _markHold;
    private MUACSOActionRelease _markRelease;
    private float _length;
    private float _height;
    /// <summary>
    /// Set only by the Init overloads that take or default a generator, and cleared in OnRelease;
    /// while it is null the line is not redrawn during a hold.
    /// </summary>
    private MakeSegments _makeSegmants;
    /// <summary>
    /// Segment ends plus the Init x and y, used to place the marks and as the points passed to the
    /// range check in OnUpdatedScope.
    /// </summary>
    private Vector2 _startPosition;
    private Vector2 _endPosition;
    /// <summary>
    /// Cleanup that OnRelease runs once and then clears. Init sets it to detach and deactivate any
    /// marks still held, and FadeoutLine appends the removal of its animation loop.
    /// </summary>
    private System.Action _releaseMethods;

    /// <summary>
    /// Every Init resets this to true; it is read only when the hold mark is hit, so changing it
    /// afterwards has no effect on the current hold.
    /// </summary>
    private bool _checkReleaseMarkRange;

    public override ElementType elementType
    {
        get { return ElementType.Hold; }
    }

    public Vector3[] segments
    {
        get { return _lineMesh.segments; }
        set
        {
            _lineMesh.segments = value;
            if (value.Length > 0)
            {
                // The spark sits on the first point, which OnUpdatedForHold moves forward as the
                // hold progresses.
                _spark.transform.localPosition = value[0];
            }
        }
    }

    public override float length
    {
        get { return _length; }
    }

    public bool checkReleaseMarkRange
    {
        get { return _checkReleaseMarkRange; }
        set { _checkReleaseMarkRange = value; }
    }

    private static Vector3[] DefaultMakeSegments(float progress, float length, float height)
    {
        // Straight line from the progress point to the end. For example, progress 0.25, length 8
        // and height 2 give (2, 0.5, 0) to (8, 2, 0), so the line shortens from its start as the
        // hold advances.
        return new[] { new Vector3(length * progress, height * progress, 0), new Vector3(length, height, 0) };
    }

    public void Init(MUBounds1 bounds, float y, float h, RTHoldData data)
    {
        // The width is bounds.size times the note length; for example, size 2 and length 3 give 6.
        Init(bounds.min, y, bounds.size * data.length, h, data.markSA, data.actionInstanceCache.instances, data.actionReleaseInstanceCache.instances);
    }

    public void Init(float x, float y, float w, float h, MUActAttr sa, MUACStageObjectCache<MUACStageElement> actionIC, MUACStageObjectCache<MUACStageElement> releaseIC)
    {
        Init(x, y, w, h, DefaultMakeSegments, sa, actionIC, releaseIC);
    }

    public void Init(float x, float y, float w, float h, MakeSegments makeSegments, MUActAttr sa, MUACStageObjectCache<MUACStageElement> actionIC, MUACStageObjectCache<MUACStageElement> releaseIC)
    {
        _makeSegmants = makeSegments;
        // Progress 0 gives the full initial line; the hold mark uses Hold mode and the release
        // mark uses Release mode.
        Init(x, y, w, h, _makeSegmants(0, w, h), sa, MUACSOMark.ActionMode.Hold, MUACSOMark.ActionMode.Release, actionIC, releaseIC);
    }

    public void Init(float x, float y, float w, float h, Vector3[] segments, MUActAttr sa, MUACSOMark.ActionMode modeHold, MUACSOMark.ActionMode modeRelease, MUACStageObjectCache<MUACStageElement> actionIC, MUACStageObjectCache<MUACStageElement> releaseIC)
    {

        transform.SetPositionXY(x, y);

        _length = w;
        _height = h;

        _meshRenderer.material.SetAlpha(LineAlpha);

        // The texture index is the attribute's integer value, so _textures needs an entry for
        // every attribute passed in.
        var tx = _textures[(int)sa];
        _meshRenderer.material.mainTexture = tx;

        var markHold = actionIC.SafePop();
        _markHold = markHold.value as MUACSOStar;
        _markHold.transform.SetParent(transform.parent, false);
        _markHold.transform.localPosition = Vector3.zero;
        _markHold.Init(sa);
        _markHold.actionMode = modeHold;
        _markHold.onHit += OnHitHoldMark;

        var markRelease = releaseIC.SafePop();
        _markRelease = markRelease.value.GetComponent<MUACSOActionRelease>();
        _markRelease.transform.SetParent(transform.parent, false);
        _markRelease.transform.localPosition = Vector3.zero;
        _markRelease.Init(sa);
        _markRelease.actionMode = modeRelease;
        // The release mark is not a valid target until a Good-or-better hit on the hold mark
        // enables it.
        _markRelease.isValidTarget = false;
        _markRelease.onHit += OnHitReleaseMark;

        _checkReleaseMarkRange = true;

        _releaseMethods = () =>
        {
            if (_markHold != null)
            {
                _markHold.onHit -= OnHitHoldMark;
                _markHold.Deactive();
                _markHold = null;
            }
            if (_markRelease != null)
            {
                _markRelease.onHit -= OnHitReleaseMark;
                _markRelease.Deactive();
                _markRelease = null;
            }
        };

        // With null segments the line mesh keeps its earlier points; with null or empty segments
        // both marks stay at the parent's origin.
        if (segments != null)
        {
            _lineMesh.segments = segments;
            if (segments.Length > 0)
            {
                _startPosition = segments[0] + new Vector3(x, y, 0);
                _endPosition = segments[segments.Length - 1] + new Vector3(x, y, 0);

                _markHold.transform.localPosition = _startPosition;
                _markRelease.transform.localPosition = _endPosition;
            }
        }

        _spark.SetActive(false);

        // All particle systems are tinted with the attribute's colour.
        var aColor = MUActAttrColor.Get(sa);
        foreach (var ps in _particles)
        {
            ps.startColor = aColor;
        }
    }

    protected override void OnRelease()
    {
        var scene = MUACScene.instance;
        var actor = scene.actor;
        // Cleared after running so that a second release does not repeat the mark cleanup.
        if (_releaseMethods != null)
        {
            _releaseMethods();
            _releaseMethods = null;
        }
        actor.onUpdated -= OnUpdatedForHold;
        actor.onUpdated -= OnUpdatedScope;
        actor.onMarkActionRelease -= OnMarkActionRelease;
        _makeSegmants = null;
        base.OnRelease();
    }

    void FadeoutLine()
    {
        // Fades the line alpha from LineAlpha to 0 over 0.3 of scene time.
        var anim = UUAnimation.NewLinear(
            0.3f,
            0,
            (d) =>
            {
                _meshRenderer.material.SetAlpha((1.0f - d) * LineAlpha);
            },
            null);
        var animLoop = this.FixedLoop(() => anim.Update(MUACScene.deltaTime));
        // The fade loop handle is removed only when _releaseMethods runs in OnRelease.
        _releaseMethods += () => { UULoopHandle.Remove(ref animLoop); };
    }

    void OnHitHoldMark(ElementType type, MUActSlot sas, MUActAttr aa, MUACSOMark mark, MUNotesHitLevel hitLevel)
    {
        var scene = MUACScene.instance;
        var actor = scene.actor;
        // Unsubscribed first so that a repeated hit on the same mark is ignored.
        _markHold.onHit -= OnHitHoldMark;
        // A hit below Good counts as a miss, so the release mark is missed right away and no hold
        // starts.
        if (hitLevel < MUNotesHitLevel.Good)
        {
            _markRelease.Miss();
        }
        else
        {
            if (_makeSegmants != null)
            {
                actor.onUpdated += OnUpdatedForHold;
            }
            _markRelease.isValidTarget = true;
            // Records the slot that started the hold so that OnMarkActionRelease reacts only to
            // that slot being let go.
            _markRelease.hitSlot = sas;
            if (_checkReleaseMarkRange)
            {
                actor.onUpdated += OnUpdatedScope;
            }
            _spark.SetActive(true);
            scene.PlaySEHolding((int)hitLevel);
            actor.onMarkActionRelease += OnMarkActionRelease;
            actor.StartHold(this, aa);
        }
        // Cleared here so the cleanup in _releaseMethods no longer deactivates the hold mark.
        _markHold = null;
        if (onHoldMark != null)
        {
            onHoldMark(type, sas, aa, mark, hitLevel);
        }
    }

    /// <summary>
    /// Each frame during a hold, passes the actor's centre and the start and end points to
    /// PRITALIX.Math.Distance. When the actor's rhythm bounds do not contain the result (with 1.0
    /// as the second argument), it calls Hit on the release mark with hit level 0.
    /// </summary>
    void OnUpdatedScope(MUACActorController actor)
    {
        var bounds = actor.GetRhythmBounds();
        var pos = actor.centerWorldPosition;
        var length = PRITALIX.Math.Distance(pos, _startPosition, _endPosition);
        if (!(bounds.Contains(length, 1.0f)))
        {
            _markRelease.Hit(ElementType.None, MUActSlot.Unknown, MUActAttr.None, new MUNotesHitLevel(0));
        }
    }

    void OnMarkActionRelease(MUActSlot sas, MUActAttr sa)
    {
        // Releases from any other slot are ignored.
        if (_markRelease.hitSlot != sas)
        {
            return;
        }
        var actor = MUACScene.instance.actor;
        actor.onMarkActionRelease -= OnMarkActionRelease;
        if (_markRelease != null)
        {
            _markRelease.Miss();
        }
    }

    void OnHitReleaseMark(ElementType type, MUActSlot sas, MUActAttr sa, MUACSOMark mark, MUNotesHitLevel hitLevel)
    {
        FadeoutLine();
        _markRelease.onHit -= OnHitReleaseMark;
        // Cleared so the cleanup in _releaseMethods will not deactivate the release mark again.
        _markRelease = null;
        _spark.SetActive(false);
        var scene = MUACScene.instance;
        var actor = scene.actor;
        actor.onUpdated -= OnUpdatedScope;
        actor.onUpdated -= OnUpdatedForHold;
        actor.onMarkActionRelease -= OnMarkActionRelease;
        if (onReleaseMark != null)
        {
            onReleaseMark(type, sas, sa, mark, hitLevel);
        }
        // Listeners are notified before the holding sound stops and the actor's hold ends.
        scene.StopSEHolding();
        actor.EndHold(this);
    }

    void OnUpdatedForHold(MUACActorController actor)
    {
        var pos = actor.rhythmPosition;
        var p = transform.position;
        // Progress is how far the actor's rhythm position is past this element's x, as a fraction
        // of the length and clamped to 0..1. For example, x 10, length 8 and position 14 give 0.5.
        var progress = Mathf.Clamp01((pos - p.x) / _length);
        segments = _makeSegmants(progress, _length, _height);
    }
}
