/*
 * Forwards an animator state's enter, update and exit callbacks unchanged to events and skips any
 * event with no subscribers. Unlike MUSMBEvent, it keeps no phase state, so transitions are not
 * reported separately.
 */
using UnityEngine;

public class MUSMBUpdateEvent : StateMachineBehaviour
{
	public delegate void SMBEvent( Animator animator, AnimatorStateInfo stateInfo, int layerIndex );

	public event SMBEvent onStateEnter;

	public event SMBEvent onStateUpdate;

	public event SMBEvent onStateExit;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if(onStateEnter != null)
		{
			onStateEnter( animator, stateInfo, layerIndex );
		}
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if(onStateUpdate != null)
		{
			onStateUpdate( animator, stateInfo, layerIndex );
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if(onStateExit != null)
		{
			onStateExit( animator, stateInfo, layerIndex );
		}
	}
}
