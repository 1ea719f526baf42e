/*
 * Fires the base class's registered callbacks once per fixed physics step.
 */
using UnityEngine;

public class UUFixedUpdateDelegator : UUEventDelegator
{
	protected override void Awake() {
		base.Awake();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
	}

	void FixedUpdate() {
	    InvokeEvent();
	}
}
