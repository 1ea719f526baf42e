/*
 * Lets motion overrides be set in the Inspector; when _hasCustomMotions is on, InitMotions returns
 * them at once instead of fetching the standard motions.
 */
using UnityEngine;
using System;

public class MUActorControllerWithCustomMotions : MUActorController {

	[SerializeField]
	private bool _hasCustomMotions;

	[SerializeField]
	private MUActor.OverrideMotions _motions;

	protected override void InitMotions(Action<MUActor.OverrideMotionDictionary> completion) {
		if (_hasCustomMotions) {
			completion(_motions.GetOverrideDictionary());
		} else {
			base.InitMotions(completion);
		}
	}
}
