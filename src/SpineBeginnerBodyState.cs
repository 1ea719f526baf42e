/*
 * Three body states; Idle is 0, the default.
 */
using UnityEngine;

public enum SpineBeginnerBodyState
{
	Idle,
	Running,
	Jumping,
}
