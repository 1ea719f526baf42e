/*
 * Sets a target camera's field of view to a blend between a home camera's field of view and a
 * fixed value, in Update or FixedUpdate as a flag selects.
 */
using UnityEngine;

public class MULerpFieldOfView : MonoBehaviour
{
    [SerializeField] private Camera _home;
    [SerializeField] private Camera _target;
    [SerializeField] private float _fieldOfView;
    [SerializeField] private float _rate;
    [SerializeField] private bool _fixedUpdate;

    public Camera home {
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
            UpdateFieldOfView();
        }
    }

    private void FixedUpdate()
    {
        if (_fixedUpdate) {
            UpdateFieldOfView();
        }
    }

    public void UpdateFieldOfView()
    {
        if (_home != null && _target != null) {
            // Mathf.Lerp clamps _rate to 0..1; for example home 60, _fieldOfView 30 and _rate 0.5
            // give 45.
            _target.fieldOfView = Mathf.Lerp(_home.fieldOfView, _fieldOfView, _rate);
        }
    }
}
