/*
 * Destroys the animator's GameObject when the state exits, then raises onCompletion; Unity defers
 * the destruction to the end of the frame, so handlers still see the object.
 */
using System;
using UnityEngine;

public class MUSMBExitAndDestroy : StateMachineBehaviour
{
	public event Action onCompletion;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
	}
	
	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		GameObject.Destroy( animator.gameObject );
		if(onCompletion != null)
		{
			onCompletion();
		}
	}
}
