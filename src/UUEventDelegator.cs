/*
 * A MonoBehaviour that holds one multicast event that subclasses fire. Handles add a callback and
 * remove it again. The component is enabled when a handle adds the first callback and disabled
 * when a handle removes the last one.
 */
using UnityEngine;

public class UUEventDelegator : MonoBehaviour
{
	public delegate void Event();

	public class Handle
	{
		UUEventDelegator	_delegator;
		Event				_event;

		public Handle( UUEventDelegator delegator_, Event event_ ) {
			_delegator = delegator_;
			_event     = event_;
			// The null check must precede += to detect the first subscriber.
			if( _delegator.onEvent == null ) {
				_delegator.enabled = true;
			}
			_delegator.onEvent += _event;
		}

		void Remove() {
			if( _delegator != null ) {
				_delegator.onEvent -= _event;
				if( _delegator.onEvent == null ) {
					_delegator.enabled = false;
				}
				// Dropping the delegator makes a second Remove harmless.
				_delegator = null;
			}

			_event = null;
		}

		/// <summary>
		/// Throws on a null handle; the ref overload accepts null and also clears the caller's
		/// variable.
		/// </summary>
		public static void Remove( Handle handle ) {
			handle.Remove();
		}

		public static void Remove( ref Handle handle ) {
			if( handle != null ) {
				handle.Remove();
				handle = null;
			}
		}
	}

	event Event onEvent;

	protected virtual void Awake() {}

	protected virtual void OnDestroy() {
		ClearEvents();
	}

	protected void InvokeEvent() {
		if( onEvent != null ) {
			onEvent();
		}
	}

	public Handle AddEvent( Event value ) {
		return new Handle( this, value );
	}

	/// <summary>
	/// Clears every callback but leaves the enabled state unchanged.
	/// </summary>
	public void ClearEvents() {
		onEvent = null;
	}
}
