/*
 * Each frame, faces Camera.main's forward direction flattened onto the horizontal plane.
 */
using UnityEngine;

public class MUBillboardY : MonoBehaviour
{
    void Update()
    {
        Vector3 forward = Camera.main.transform.forward;
        forward.y = 0.0f;
        transform.rotation = Quaternion.LookRotation(forward);
    }
}
