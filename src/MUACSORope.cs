/*
 * Builds a rope the actor can run along: a nine-vertex mesh made of three triangular
 * cross-sections (start, bend, end) and a three-point edge collider whose middle point follows the
 * bend. Init places the rope and waits for the actor to land on its collider, which calls
 * GetOnRope to subscribe jump and mark-result handlers and start the actor's rope run. Setting
 * deflectionX slides the bend along the rope, recomputes the sag and rebuilds the mesh and
 * collider. Passing the far end, jumping or a Miss takes the actor off, and bounce animations move
 * the sag amplitude toward 1 on getting on and toward 0 on getting off.
 */
using Weltavan.ActionPart;
using UnityEngine;

public class MUACSORope : MUACStageElement
{
    const float RopeDiameter = 0.3f;
    const float RopeRadius = RopeDiameter * 0.5f;
    /// <summary>
    /// Each cross-section is a triangle on a circle of RopeRadius: one vertex at -radius below, and
    /// two at radius·sin30 above and ±radius·cos30 in z.
    /// </summary>
    static readonly float RopeTop = RopeRadius * Mathf.Sin(30 * Mathf.Deg2Rad);
    static readonly float RopeSide = RopeRadius * Mathf.Cos(30 * Mathf.Deg2Rad);
    /// <summary>
    /// Vertices 0-2 form the start ring, 3-5 the bend ring and 6-8 the end ring. The triangles
    /// 2,1,0 and 6,7,8 cap the ends, and the other twelve join neighbouring rings into side faces.
    /// </summary>
    static readonly int[] Triangles = new[] {
        2, 1, 0,
        0, 1, 3,
        1, 4, 3,
        1, 2, 5,
        1, 5, 4,
        2, 0, 3,
        2, 3, 5,
        3, 4, 6,
        4, 7, 6,
        4, 5, 8,
        4, 8, 7,
        5, 3, 6,
        5, 6, 8,
        6, 7, 8,
    };
    /// <summary>
    /// Peak sag at full bounce, used in GetDeflection.
    /// </summary>
    const float DeflectionMax = -1.6f;

    [SerializeField]
    private MeshRenderer _meshRenderer;
    [SerializeField]
    private MeshFilter _meshFilter;
    [SerializeField]
    private EdgeCollider2D _edgeCollider;
    /// <summary>
    /// Bend point's distance from the rope start; deflectionX keeps it within 0.._length.
    /// </summary>
    [SerializeField]
    private float _deflectionPoint;
    [SerializeField]
    private float _length;
    [SerializeField]
    private float _height;
    /// <summary>
    /// Bend point's y offset from the rope start, as computed by GetDeflection.
    /// </summary>
    [SerializeField]
    private float _deflection;

    private Vector3[] _vertices;
    private Vector2[] _uv;
    private Vector2[] _colliderEdge;
    private Mesh _mesh;
    /// <summary>
    /// Sag amplitude, animated toward 1 when the actor gets on and toward 0 when they get off.
    /// </summary>
    private float _deflectionBounce;
    /// <summary>
    /// The actor currently on the rope, or null when nobody is.
    /// </summary>
    private MUACActorController _getOnAvatar;
    private int _successLayer;

    private static Vector3[] CreateVertices(float l, float h, float wp = 0, float wpy = 0)
    {
        var rs = RopeRadius;
        var rt = RopeTop;
        var rd = RopeSide;
        // wpn is the height of the straight start-to-end line at wp; for example, l 10, h 2 and wp
        // 5 give 1. wpy is added on top, and InitMesh passes wp 0, so the bend ring starts on the
        // start ring.
        var wpn = h * wp / l;
        return new[]
        {
            new Vector3(0, -rs, 0),
            new Vector3(0, rt, -rd),
            new Vector3(0, rt, rd),
            new Vector3(wp, -rs + wpn + wpy, 0),
            new Vector3(wp, rt + wpn + wpy, -rd),
            new Vector3(wp, rt + wpn + wpy, rd),
            new Vector3(l, -rs + h, 0),
            new Vector3(l, rt + h, -rd),
            new Vector3(l, rt + h, rd),
        };
    }

    private static Vector2[] CreateUV(float l, float s, float wp = 0)
    {
        // V runs from 0 to s along the rope, and the bend ring sits at the same fraction wp/l; U
        // spans 0, 0.5 and 1 across the cross-section.
        var wpn = wp / l;
        return new[]
        {
            new Vector2(0.5f, 0),
            new Vector2(0, 0),
            new Vector2(1, 0),
            new Vector2(0.5f, wpn * s),
            new Vector2(0, wpn * s),
            new Vector2(1, wpn * s),
            new Vector2(0.5f, s),
            new Vector2(0, s),
            new Vector2(1, s),
        };
    }

    private static void SetVertices(Vector3[] vtxs, float wp, float wpy)
    {
        var rs = RopeRadius;
        var rt = RopeTop;
        // Only the bend ring moves. Here wpy is the whole offset, because GetDeflection already
        // includes the straight-line height, whereas CreateVertices adds that height separately.
        vtxs[3].x = vtxs[4].x = vtxs[5].x = wp;
        vtxs[3].y = -rs + wpy;
        vtxs[4].y = rt + wpy;
        vtxs[5].y = rt + wpy;
    }

    private static void SetUV(Vector2[] uv, float s, float wpn)
    {
        uv[3].y = uv[4].y = uv[5].y = wpn * s;
        uv[6].y = uv[7].y = uv[8].y = s;
    }

    public override float length
    {
        get { return _length; }
    }

    public float deflectionX
    {
        get { return transform.localPosition.x + _deflectionPoint; }
        set
        {
            // The value is in the parent's space. It is turned into a distance from the rope start
            // and clamped; for example, with the rope at x 4 and length 10, a value of 16 clamps
            // to 10.
            _deflectionPoint = value - transform.localPosition.x;
            if (_deflectionPoint < 0)
            {
                _deflectionPoint = 0;
            }
            else if (_deflectionPoint > _length)
            {
                _deflectionPoint = _length;
                // Past the end, the actor is taken off and a Perfect capture is reported one frame
                // later.
                this.DelayFixedActionWithFrameCount(() =>
                {
                    GetOffRope();
                    MUACScene.instance.CaptureObject(Weltavan.ActionPart.Stage.ElementType.Rope, MUNotesHitLevel.Perfect, _successLayer);
                }, 1);
            }
            UpdateDeflection();
            UpdateMesh();
        }
    }

    public float deflectionY
    {
        get { return transform.localPosition.y + _deflection; }
    }

    protected override void OnRelease()
    {
        base.OnRelease();
        var actor = MUACScene.instance.actor;
        // Removes every handler this rope may have added to the actor and to the play data.
        actor.onChangedGround -= OnChangedGround;
        actor.onJumped -= OnJumped;
        var playData = MUACScene.instance.playData;
        if (playData != null)
        {
            playData.onGetMark -= OnGetMark;
        }
    }

    public void Init(MUBounds1 bounds, float y, float height, int length, int successLayer)
    {
        _successLayer = successLayer;
        transform.SetLocalPositionXY(bounds.min, y);
        _edgeCollider.enabled = true;
        _getOnAvatar = null;
        _height = height;
        _length = bounds.size * length;
        // Waits for the actor to land on this rope's collider; OnChangedGround then calls
        // GetOnRope.
        MUACScene.instance.actor.onChangedGround += OnChangedGround;
        InitMesh();
    }

    float GetDeflection()
    {
        var x = _deflectionPoint / _length;
        // The sag is a sine arch scaled by the bounce and DeflectionMax, zero at both ends, added
        // to the straight-line height at that point. For example, at the middle with bounce 1 and
        // height 2 the result is -1.6 + 1 = -0.6.
        return _deflectionBounce * DeflectionMax * Mathf.Sin(Mathf.PI * x) + x * _height;
    }

    void UpdateDeflection()
    {
        _deflection = GetDeflection();
    }

    float GetUVScale()
    {
        // Sets how many times the texture repeats along the rope; for example, a length of 20.48
        // gives 2.
        return _length / (4.0f * 2.56f);
    }

    void OnJumped()
    {
        // Uses GetOffRope(false), which keeps the collider enabled and re-subscribes the landing
        // handler, so the actor can land on the rope again.
        GetOffRope(false);
        MUACScene.instance.CaptureObject(Weltavan.ActionPart.Stage.ElementType.Rope, MUNotesHitLevel.Perfect, _successLayer);
    }

    void OnGetMark(MUNotesHitLevel hitLevel)
    {
        if (hitLevel == MUNotesHitLevel.Miss)
        {
            GetOffRope();
        }
    }

    void OnChangedGround(Collider2D collider)
    {
        // Landings on any other collider are ignored.
        if (_edgeCollider != collider)
        {
            return;
        }
        GetOnRope(MUACScene.instance.actor);
    }

    void UpdateMesh()
    {
        SetVertices(_vertices, _deflectionPoint, _deflection);
        SetUV(_uv, GetUVScale(), _deflectionPoint / _length);
        _mesh.vertices = _vertices;
        _mesh.uv = _uv;
        // The collider's middle point follows the bend, so the surface the actor runs on sags with
        // the mesh.
        _colliderEdge[1] = new Vector2(_deflectionPoint, _deflection);
        _edgeCollider.points = _colliderEdge;
    }

    void InitMesh()
    {
        _vertices = CreateVertices(_length, _height);
        _uv = CreateUV(_length, GetUVScale());
        _mesh = new Mesh
        {
            vertices = _vertices,
            uv = _uv,
            triangles = Triangles
        };
        // The middle point starts at the origin and moves on the first UpdateMesh.
        _colliderEdge = new[]
        {
            new Vector2(0, 0),
            new Vector2(0, 0),
            new Vector2(_length, _height)
        };
        _edgeCollider.points = _colliderEdge;
        _meshFilter.sharedMesh = _mesh;
    }

    void Play(UUUpdate obt)
    {
        // Advances the animation each frame using scene delta time.
        this.Loop(() => obt.Update(MUACScene.deltaTime));
    }

    public void GetOnRope(MUACActorController actor = null)
    {
        if (actor != null)
        {
            // A second landing by the actor already on the rope is ignored.
            if (_getOnAvatar == actor)
            {
                return;
            }
            _getOnAvatar = actor;
            // While the actor is on the rope, the landing handler is replaced by the jump handler.
            actor.onChangedGround -= OnChangedGround;
            actor.onJumped += OnJumped;
            var playData = MUACScene.instance.playData;
            if (playData != null)
            {
                playData.onGetMark += OnGetMark;
            }
            actor.StartRopeRun(this);
        }


        // This also runs with a null actor, which only replays the bounce from the current
        // amplitude up to 1.
        var obt = new MUStandardAnimationController();
        obt.PlayBounce(
            0.5f,
            _deflectionBounce,
            1,
            (v) =>
            {
                _deflectionBounce = v;
                UpdateDeflection();
                UpdateMesh();
            },
            null);
        Play(obt);
    }

    public void GetOffRope()
    {
        GetOffRope(true);
    }

    public void GetOffRope(bool trueOff)
    {
        if (_getOnAvatar != null)
        {
            _getOnAvatar.onJumped -= OnJumped;
            var playData = MUACScene.instance.playData;
            if (playData != null)
            {
                playData.onGetMark -= OnGetMark;
            }
            MUACScene.instance.actor.EndRopeRun(this);
            // A real get-off disables the collider so the actor cannot land again; otherwise the
            // landing handler is re-armed.
            if (trueOff)
            {
                _edgeCollider.enabled = false;
            }
            else
            {
                _getOnAvatar.onChangedGround += OnChangedGround;
            }
            _getOnAvatar = null;
        }

        var obt = new MUStandardAnimationController();
        obt.PlayBounce(
            0.5f,
            _deflectionBounce,
            0,
            (v) =>
            {
                _deflectionBounce = v;
                UpdateDeflection();
                UpdateMesh();
            },
            null);
        Play(obt);
    }
}
