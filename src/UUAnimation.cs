/*
 * Passes the elapsed fraction of the base elapsed-time update through an easing curve. The static
 * factories pick the curve and start playback, and PlayEaseInOut restarts an existing instance.
 */
using System;

/// <summary>
/// Calls its action with the eased progress, from 0 to 1 over the duration, after the delay.
/// </summary>
public class UUAnimation : UUUpdateElapsedTime
{
	private Func<float, float> _easing;

	/// <summary>
	/// Every curve maps 0 to 0 and 1 to 1. For example, at t = 0.5 EaseIn gives 0.25, EaseOut gives
	/// 0.75 and EaseInOut gives 0.5, and at t = 0.25 EaseInOut gives 0.15625.
	/// </summary>
	static float Linear( float t ) { return t; }
	static float EaseIn( float t ) { return t * t; }
	static float EaseOut( float t ) { return t * ( 2f - t ); }
	static float EaseInOut( float t ) { return t * t * ( 3f - 2f * t ); }

	static UUAnimation New( Func<float, float> easing, float duration, float delay, Action<float> action, Action<bool> completion ) {
		var anim = new UUAnimation();
		anim.Play( easing, duration, delay, action, completion );
		return anim;
	}

	public static UUAnimation NewLinear( float duration, Action<float> action, Action<bool> completion = null ) {
		return New( Linear, duration, 0f, action, completion );
	}

	public static UUAnimation NewLinear( float duration, float delay, Action<float> action, Action<bool> completion = null ) {
		return New( Linear, duration, delay, action, completion );
	}

	public static UUAnimation NewEaseIn( float duration, Action<float> action, Action<bool> completion = null ) {
		return New( EaseIn, duration, 0f, action, completion );
	}

	public static UUAnimation NewEaseOut( float duration, Action<float> action, Action<bool> completion = null ) {
		return New( EaseOut, duration, 0f, action, completion );
	}

	public static UUAnimation NewEaseInOut( float duration, Action<float> action, Action<bool> completion = null ) {
		return New( EaseInOut, duration, 0f, action, completion );
	}

	public void PlayEaseInOut( float duration, float delay, Action<float> action, Action<bool> completion = null ) {
		Play( EaseInOut, duration, delay, action, completion );
	}

	void Play( Func<float, float> easing, float duration, float delay, Action<float> action, Action<bool> completion ) {
		// The easing is stored before the base Play, so it is in place before the first update.
		_easing = easing;
		Play( duration, delay, action, completion );
	}

	protected override float Elapsed( float elapsed ) {
		// The base class clamps elapsed to _duration, so t stays within 0..1; for example, 1.5 s
		// into a 2 s linear animation gives 0.75. A duration of zero or less yields 1 on the first
		// step after the delay, and that step also ends the animation.
		return _duration > 0f ? _easing( elapsed / _duration ) : 1f;
	}
}
