/*
 * A cancellation flag: Cancel sets it permanently and isCancel reports it. Instances come from
 * New.
 */
using UnityEngine;

public class UUAsyncHandle : UUIAsyncHandle {
	private bool _isCancel;

	protected UUAsyncHandle() {
	}

	public static UUAsyncHandle New() {
		return new UUAsyncHandle();
	}

	public bool isCancel {
		get { return _isCancel; }
	}

	public void Cancel() {
		_isCancel = true;
	}
}
