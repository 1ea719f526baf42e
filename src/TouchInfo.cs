/*
 * Takes each value from Unity's TouchPhase by casting, and adds None at -1, which lies outside
 * TouchPhase's range of 0 to 4.
 */
using UnityEngine;

/// タッチの状態取得(UnityのTouch.Interpretationからコピー)
public enum TouchInfo {
	None		= -1,
	Began		= TouchPhase.Began,
	Moved		= TouchPhase.Moved,
	Stationary	= TouchPhase.Stationary,
	Ended		= TouchPhase.Ended,
	Canceled	= TouchPhase.Canceled
}
