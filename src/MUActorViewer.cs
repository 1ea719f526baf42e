/*
 * Drives a viewer for one MUActor: Start picks the actor from the children, then each position
 * update moves it in a horizontal circle around a center transform at a rate scaled by its move
 * speed, turns it along that circle, and places the camera behind it from serialized offset,
 * angles and distance. Motions come from serialized overrides or from the base class. Keyboard
 * keys trigger one-shot actions.
 */
using System;
using UnityEngine;

public class MUActorViewer : MUActorController
{
    public const float JumpMaxSpeed = 1000f;

    [Serializable]
    private struct Setting
    {
        public Camera camera;
        public Transform center;
    }

    [Serializable]
    private struct CameraPosition
    {
        public Vector3 offset;
        public Vector2 rotation;
        public float distance;
    }

    [SerializeField] private Setting _setting;
    [SerializeField] private CameraPosition _cameraPosition;
    [SerializeField] private float _jumpVelocity = 0f;
    [SerializeField] private bool _useCustomMotions;
    [SerializeField] private MUActor.OverrideMotions _customMotions;
    [SerializeField] private float _moveSpeedAngle = 3f;

    protected override void Start()
    {
        MUActor[] actors = GetComponentsInChildren<MUActor>();

        // When several children are active and enabled, the last one found wins; if none
        // qualifies, _actor keeps its previous value.
        foreach (var pumActor in actors)
        {
            if (pumActor.isActiveAndEnabled)
            {
                _actor = pumActor;
            }
        }

        base.Start();
    }

    protected override void InitMotions(Action<MUActor.OverrideMotionDictionary> completion)
    {
        // With no actor, completion is never invoked.
        if (_actor != null)
        {
            if (_useCustomMotions)
            {
                completion(_customMotions.GetOverrideDictionary());
            }
            else
            {
                base.InitMotions(completion);
            }
        }
    }
    
    protected override bool UpdatePosition()
    {
        if (!base.UpdatePosition())
        {
            return false;
        }
        
        float deltaTime = Time.deltaTime;
        
        Vector3 rootPosition = _actor.rootTransform.position;
        // Horizontal vector from center to actor; zeroing y keeps the orbit and the facing in the
        // ground plane.
        Vector3 offset = rootPosition - _setting.center.transform.position;
        offset.y = 0f;

        // orbit.
        if (Mathf.Abs(_actor.moveSpeed) > 0.001f)
        {
            // Turns about world up by -deltaTime * _moveSpeedAngle * moveSpeed degrees, keeping
            // the radius; e.g. 0.02 s, 3 and speed 2 give -0.12 degrees this frame.
            offset = Quaternion.AngleAxis(-deltaTime * _moveSpeedAngle * _actor.moveSpeed, Vector3.up) * offset;
            
            Vector3 orbitPosition = _setting.center.transform.position + offset;
            rootPosition.x = orbitPosition.x;
            rootPosition.z = orbitPosition.z;
        }
        
        _actor.rootTransform.position = rootPosition;
        // Eases 10% per call toward the rotation that maps world right onto the center-to-actor
        // direction.
        _actor.rootTransform.rotation =
            Quaternion.Slerp(
                _actor.rootTransform.rotation, 
                Quaternion.FromToRotation(Vector3.right, offset),
                0.1f);
        
        Quaternion cameraRotation = _actor.rootTransform.rotation *
                                    Quaternion.Euler(
                                        _cameraPosition.rotation.x,
                                        _cameraPosition.rotation.y,
                                        0f);
        // The camera sits distance units along the rotated back axis, shifted by a world-space
        // offset.
        _setting.camera.transform.position =
            _cameraPosition.offset
            + _actor.rootTransform.position
            + cameraRotation * Vector3.back * _cameraPosition.distance;
        _setting.camera.transform.rotation = cameraRotation;
        
        return true;
    }

    private void Jump()
    {
        JumpWithVelocity(_jumpVelocity);
    }

    private void Update()
    {
        DebugInputAction(KeyCode.Period, MUActor.MotionID.ActLeft);
        DebugInputAction(KeyCode.Slash, MUActor.MotionID.ActUp);
        DebugInputAction(KeyCode.Underscore, MUActor.MotionID.ActRight);
        DebugInputAction(KeyCode.Backslash, MUActor.MotionID.ActRight);
    }

    private void DebugInputAction(KeyCode code, MUActor.MotionID motion)
    {
        if (Input.GetKeyDown(code))
        {
            PlayOneShot(motion, 1f, 0f, -0.1f, 0f, null);
        }
    }
}
