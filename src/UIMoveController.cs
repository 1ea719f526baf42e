/*
 * Each frame, turns the pointer's local offset into a rate in -1..1 per axis. For example, an
 * offset of (50, -150) gives (0.5, -1). When no pointer is set, the rate keeps its last value.
 */
using UnityEngine;

public class UIMoveController : MonoBehaviour
{
    static readonly float MAX_RANGE = 100.0f;

    public Transform pointer;
    private Vector2 _rate;

    public Vector2 rate {
        get {
            return _rate;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (pointer != null)
        {
            Vector3 post = pointer.localPosition;
            float x = post.x / MAX_RANGE;
            float y = post.y / MAX_RANGE;
            _rate = new Vector2(Mathf.Clamp(x, -1, 1), Mathf.Clamp(y, -1, 1));

        }
    }
}
