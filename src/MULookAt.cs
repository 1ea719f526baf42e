/*
 * Rotates this object each frame to a blend between a home transform's rotation and a look
 * rotation aimed at an offset target, in Update or FixedUpdate as the flag selects.
 */
using UnityEngine;

public class MULookAt : MonoBehaviour
{
    [SerializeField] private Transform _home;
    [SerializeField] private Transform _target;
    [SerializeField] private Vector3 _targetOffset;
    [SerializeField] private float _rate;
    [SerializeField] private bool _fixedUpdate;

    public Transform home {
        get {
            return _home; 
        }
        set {
            _home = value;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!_fixedUpdate) {
            UpdateRotation();
        }
    }

    private void FixedUpdate()
    {
        if (_fixedUpdate) {
            UpdateRotation();
        }
    }
    
    public void UpdateRotation()
    {
        // The direction is measured from this object's own position, not from home's.
        var lastDirection = (_target.transform.position + _targetOffset) - transform.position;
        // A zero direction has no look rotation, so the rotation is left unchanged when the offset
        // target point sits exactly on this object.
        if (lastDirection != Vector3.zero) {
            transform.rotation = Quaternion.Lerp(_home.transform.rotation,
                                                 Quaternion.LookRotation(lastDirection, Vector3.up),
                                                 _rate);
        }
    }
}
