using UnityEngine;

/// <summary>
/// Moves the object locally on each axis along a sine curve scaled by amplitude.
/// </summary>
public class MUShake : MonoBehaviour
{
    public Vector3 frequency = new Vector3(1.257f, 3.899f, 2.548f);
    public Vector3 amplitude = new Vector3(10, 10, 10);

    private Vector3 _angle = Vector3.zero;

	void Start()
	{
	}

	void Update()
	{
        var deltaTime = Time.deltaTime;
		// _angle advances each frame by frequency times deltaTime;
		// e.g. 3.899 x 0.016 ≈ 0.062 rad per frame.
		var tmp = _angle += frequency * deltaTime;
        transform.localPosition = new Vector3(
            amplitude.x * UnityEngine.Mathf.Sin(tmp.x),
            amplitude.y * UnityEngine.Mathf.Sin(tmp.y),
            amplitude.z * UnityEngine.Mathf.Sin(tmp.z));
	}
}
