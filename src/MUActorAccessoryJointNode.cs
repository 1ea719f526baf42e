/*
 * Resets the local transform every frame, so this object stays exactly on its parent.
 */
using UnityEngine;

public class MUActorAccessoryJointNode : MonoBehaviour {
	void Update() {
		transform.localPosition   = Vector3.zero;
		transform.localRotation   = Quaternion.identity;
		transform.localScale      = Vector3.one;
	}
}
