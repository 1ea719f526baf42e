/*
 * Keeps this object's height locked to another transform's height plus a fixed offset, each frame;
 * the followed transform is chosen once in Start.
 */
using UnityEngine;

public class MUFixedPositionY : MonoBehaviour
{
    [SerializeField] private float _offsetY;
    [SerializeField] private string _tag;

    private Transform _transform;

    private void Start()
    {
        if (string.IsNullOrEmpty(_tag)) {
            _transform = Camera.main.transform;
        } else {
            // A tag with no matching object falls back to the main camera, as does an empty tag.
            GameObject obj = GameObject.FindWithTag(_tag);
            if (obj != null) {
                _transform = obj.transform;
            } else {
                _transform = Camera.main.transform;
            }
        }
    }
    
    // Update is called once per frame
    private void Update()
    {
        UUExt.SetPositionY(transform, _transform.position.y + _offsetY);
    }

}
