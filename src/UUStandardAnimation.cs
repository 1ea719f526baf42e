/*
 * Wraps UUAnimation's timed curves so each yields a value between from and to and passes it to the
 * caller's action. The bounce variants return one update per segment of a path through fixed
 * points. Each segment starts where the previous one ends, and the segment times add up to the
 * whole duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ready-made animations. A bounce overshoots the target by ratio times the distance, then
/// settles; a reverse bounce first backs away from the target.
/// </summary>
public static class UUStandardAnimation
{
	/// <summary>
	/// Not clamped: a t below 0 or above 1 extrapolates past the ends, which the bounce points rely
	/// on.
	/// </summary>
	static Vector3 Lerp( Vector3 a, Vector3 b, float t ) { return a * ( 1f - t ) + b * t; }
	static float Lerp( float a, float b, float t ) { return a * ( 1f - t ) + b * t; }

	static List<UUUpdate> Bounce<T>( float duration, T from, T to, Func<T, T, float, T> lerp, Action<T> action, float[] ratios, bool reverse ) {
		var points = new List<T> { from };
		foreach( float ratio in ratios ) {
			// With ratio 0.1 a bounce point lies 10% of the distance past to, and a reverse one
			// 10% behind from.
			points.Add( reverse ? lerp( from, to, -ratio ) : lerp( from, to, 1f + ratio ) );
		}
		points.Add( to );

		var updates = new List<UUUpdate>();
		int count = points.Count - 1;
		for( int i = 0; i < count; ++i ) {
			T a = points[ i ], b = points[ i + 1 ];
			// The first segment takes half the duration and the rest share the other half evenly:
			// duration 1 with ratios 0.1 and 0.05 gives three segments of 0.5, 0.25 and 0.25 s,
			// while no ratios give one segment of the full duration.
			float d = count == 1 ? duration : i == 0 ? duration * 0.5f : duration * 0.5f / ( count - 1 );
			Action<float> step = t => action( lerp( a, b, t ) );
			// The first segment eases out into its turn; later ones ease in for a reverse bounce
			// and ease in and out otherwise.
			updates.Add( i == 0 ? UUAnimation.NewEaseOut( d, step ) : reverse ? UUAnimation.NewEaseIn( d, step ) : UUAnimation.NewEaseInOut( d, step ) );
		}
		return updates;
	}

	public static List<UUUpdate> GetBounce( float duration, Vector3 from, Vector3 to, Action<Vector3> action, params float[] ratios ) {
		return Bounce( duration, from, to, Lerp, action, ratios, false );
	}

	public static List<UUUpdate> GetBounce( float duration, float from, float to, Action<float> action, params float[] ratios ) {
		return Bounce( duration, from, to, Lerp, action, ratios, false );
	}

	public static List<UUUpdate> GetReverseBounce( float duration, Vector3 from, Vector3 to, Action<Vector3> action, float ratio ) {
		return Bounce( duration, from, to, Lerp, action, new[] { ratio }, true );
	}

	public static UUUpdate GetLinear( float duration, float from, float to, Action<float> action, Action<bool> completion = null ) {
		return GetLinear( duration, 0f, from, to, action, completion );
	}

	public static UUUpdate GetLinear( float duration, float delay, float from, float to, Action<float> action, Action<bool> completion = null ) {
		return UUAnimation.NewLinear( duration, delay, t => action( Lerp( from, to, t ) ), completion );
	}

	public static UUUpdate GetEaseInOut( float duration, Vector3 from, Vector3 to, Action<Vector3> action, Action<bool> completion = null ) {
		return UUAnimation.NewEaseInOut( duration, t => action( Lerp( from, to, t ) ), completion );
	}

	/// <summary>
	/// Moves from from to to as a thrown body under gravity (negative is down), leaving and landing
	/// on the straight line: 0.2 s under -200 rises 1 unit at the middle.
	/// </summary>
	public static UUUpdate GetJump( float duration, float delay, Vector3 from, Vector3 to, float gravity, Action<Vector3> action, Action<bool> completion = null ) {
		return UUAnimation.NewLinear( duration, delay, t => action( Lerp( from, to, t ) + Vector3.up * ( -0.5f * gravity * duration * duration * t * ( 1f - t ) ) ), completion );
	}
}
