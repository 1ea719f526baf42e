/*
 * Calls InvokeEvent from Unity's Update once per frame while the component is enabled.
 */
using UnityEngine;

public class UUUpdateDelegator : UUEventDelegator
{
	void Update() {
		InvokeEvent();
	}
}
