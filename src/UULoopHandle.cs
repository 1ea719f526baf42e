using System;

/// <summary>
/// One function called every frame by a delegator until it returns false or the handle is
/// removed.
/// </summary>
public class UULoopHandle
{
	private UUEventDelegator.Handle	_handle;
	private Func<bool>				_func;

	internal UULoopHandle( UUEventDelegator delegator, Func<bool> func, bool immediately ) {
		_func   = func;
		_handle = delegator.AddEvent( Invoke );
		if( immediately ) {
			Invoke();
		}
	}

	private void Invoke() {
		if( _func != null && !_func() ) {
			Remove();
		}
	}

	private void Remove() {
		_func = null;
		UUEventDelegator.Handle.Remove( ref _handle );
	}

	public static void Remove( ref UULoopHandle handle ) {
		if( handle != null ) {
			handle.Remove();
			handle = null;
		}
	}
}
