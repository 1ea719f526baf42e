using System;
using UnityEngine;

/// <summary>
/// Per-frame loops and delayed actions run by a delegator component on the behaviour's
/// GameObject, so they pause while it is inactive and end when it is destroyed. A loop called
/// with immediately runs its first step at once.
/// </summary>
public static class UUExtEventDelegator
{
	static T GetDelegator<T>( MonoBehaviour behaviour ) where T : UUEventDelegator {
		T delegator = behaviour.GetComponent<T>();
		return delegator != null ? delegator : behaviour.gameObject.AddComponent<T>();
	}

	public static UULoopHandle Loop( this MonoBehaviour behaviour, Func<bool> func, bool immediately = false ) {
		return new UULoopHandle( GetDelegator<UUUpdateDelegator>( behaviour ), func, immediately );
	}

	public static UULoopHandle Loop( this MonoBehaviour behaviour, UUUpdate update, bool immediately = false ) {
		return Loop( behaviour, () => update.Update( Time.deltaTime ), immediately );
	}

	public static UULoopHandle FixedLoop( this MonoBehaviour behaviour, Func<bool> func, bool immediately = false ) {
		return new UULoopHandle( GetDelegator<UUFixedUpdateDelegator>( behaviour ), func, immediately );
	}

	public static UULoopHandle FixedLoop( this MonoBehaviour behaviour, UUUpdate update, UUTime time ) {
		return FixedLoop( behaviour, () => update.Update( time.deltaTime ) );
	}

	public static UULoopHandle DelayActionWithSeconds( this MonoBehaviour behaviour, Action action, float seconds ) {
		return Loop( behaviour, () => {
			seconds -= Time.deltaTime;
			if( seconds > 0f ) {
				return true;
			}
			action();
			return false;
		} );
	}

	static Func<bool> CountDown( Action action, int frameCount ) {
		return () => {
			if( frameCount > 0 ) {
				--frameCount;
				return true;
			}
			action();
			return false;
		};
	}

	public static UULoopHandle DelayActionWithFrameCount( this MonoBehaviour behaviour, Action action, int frameCount = 1 ) {
		return Loop( behaviour, CountDown( action, frameCount ), true );
	}

	public static UULoopHandle DelayFixedActionWithFrameCount( this MonoBehaviour behaviour, Action action, int frameCount = 1 ) {
		return FixedLoop( behaviour, CountDown( action, frameCount ), true );
	}
}
