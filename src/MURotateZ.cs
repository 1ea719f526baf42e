/*
 * Spins the object about its local z axis at _anglePerSeconds degrees per second, independent of
 * frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class MURotateZ : MonoBehaviour
{
	[SerializeField]
	private float _anglePerSeconds = default;

	private void Update()
	{
		var angles = transform.localEulerAngles;
		angles.z += Time.deltaTime * _anglePerSeconds;
		transform.localEulerAngles = angles;
	}
}
