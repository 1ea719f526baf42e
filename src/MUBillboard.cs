/*
 * Each frame, turns this object to face the tagged main camera's forward direction, flattened
 * horizontally.
 */
using UnityEngine;

public class MUBillboard : UUMonoBehaviour
{
	private Camera _camera;

	private void Awake()
	{
		_camera = UUExt.FindCameraByTag("MainCamera");
	}

	private void Update()
	{
		Vector3 forward = _camera.transform.forward;
		forward.y = 0.0f;
		transform.rotation = Quaternion.LookRotation( forward );
	}
}
