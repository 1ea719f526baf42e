/*
 * Supplies a serialized dialog root and finishes setup at once by calling completion without
 * reporting progress.
 */
using UnityEngine;
using System;

public class PRIVITRADebugScene : MUScene {

	[SerializeField] GameObject _dialogRoot;
	protected override GameObject GetDialogRoot () {
		return _dialogRoot;
	}

	public override void SetupScene (object data, Action<float> progress, Action completion) {
		completion ();
	}
}
