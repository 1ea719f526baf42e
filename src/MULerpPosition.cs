/*
 * Places this object each frame at a blend between a home transform's position and an offset
 * target position, in Update or FixedUpdate as the flag selects.
 */
using UnityEngine;

public class MULerpPosition : MonoBehaviour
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
    private void Update()
    {
        if (!_fixedUpdate) {
            UpdatePosition();
        }
    }

    private void FixedUpdate()
    {
        if (_fixedUpdate) {
            UpdatePosition();
        }
    }
    
    public void UpdatePosition()
    {
        // Vector3.Lerp clamps _rate to 0..1; at 0.25 with home x 0 and offset target x 8 the
        // result is x 2, and the offset is added before blending.
        transform.position = Vector3.Lerp(_home.transform.position,
                                          _target.transform.position + _targetOffset,
                                          _rate);
    }
}
