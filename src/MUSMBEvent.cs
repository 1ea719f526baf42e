/*
 * Relays an animator state's callbacks as C# events and tracks its transitions frame by frame.
 * OnStateEnter installs EnterUpdate as _stateUpdate, and OnStateUpdate calls that handler after
 * onStateUpdate. The handler moves from EnterUpdate to WillExit once the entry transition ends,
 * and from WillExit to WillExitUpdate once an exit transition starts, raising the enter,
 * did-enter, will-exit and transition events along the way.
 */
using System;
using UnityEngine;

public class MUSMBEvent : StateMachineBehaviour
{
	[SerializeField]
	private string _eventName;

	[SerializeField]
	private int _eventNameHash;

	public delegate void SMBEvent( Animator animator, AnimatorStateInfo stateInfo, int layerIndex );
	public delegate void SMBTEvent( Animator animator, AnimatorStateInfo stateInfo, int layerIndex, float transition );

	public event SMBEvent onStateEnter;
	public event SMBTEvent onStateEnterTransition;
	public event SMBEvent onStateDidEnter;

	public event SMBEvent onStateUpdate;

	public event SMBEvent onStateWillExit;
	public event SMBTEvent onStateExitTransition;
	public event SMBEvent onStateExit;

	public event Action onDestroy;

	private SMBEvent _stateUpdate;

	public string eventName
	{
		get { return _eventName; }
	}

	public int eventNameHash
	{
		get { return _eventNameHash; }
	}

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		_stateUpdate = EnterUpdate;
		if(onStateEnter != null)
		{
			onStateEnter( animator, stateInfo, layerIndex );
		}
	}

	private void EnterUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		AnimatorStateInfo next = animator.GetNextAnimatorStateInfo( layerIndex );
		{
			// While the animator's next state is this one, the transition into it is still
			// running, so only its progress is reported, using this state's normalized time.
			if(next.shortNameHash != 0 && stateInfo.shortNameHash == next.shortNameHash)
			{
				if( onStateEnterTransition != null )
				{
					onStateEnterTransition( animator, stateInfo, layerIndex, stateInfo.normalizedTime );
				}
			}
			else
			{
				// The transition is over: progress is reported one last time, then onStateDidEnter
				// fires, and WillExit takes over from the next frame.
				if(onStateEnterTransition != null)
				{
					onStateEnterTransition( animator, stateInfo, layerIndex, stateInfo.normalizedTime );
				}
				if(onStateDidEnter != null)
				{
					onStateDidEnter( animator, stateInfo, layerIndex );
				}
				_stateUpdate = WillExit;
			}
		}
	}

	private void WillExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		AnimatorStateInfo next = animator.GetNextAnimatorStateInfo( layerIndex );
		// A different next state means an exit transition has begun. onStateWillExit fires once
		// here, and later frames go to WillExitUpdate. Exit progress uses the next state's
		// normalized time.
		if(next.shortNameHash != 0 && stateInfo.shortNameHash != next.shortNameHash)
		{
			if(onStateWillExit != null)
			{
				onStateWillExit( animator, stateInfo, layerIndex );
			}
			if(onStateExitTransition != null)
			{
				onStateExitTransition( animator, stateInfo, layerIndex, next.normalizedTime );
			}
			_stateUpdate = WillExitUpdate;
		}
	}

	private void WillExitUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		AnimatorStateInfo next = animator.GetNextAnimatorStateInfo( layerIndex );
		if(next.shortNameHash != 0 && stateInfo.shortNameHash != next.shortNameHash)
		{
			if(onStateExitTransition != null)
			{
				onStateExitTransition( animator, stateInfo, layerIndex, next.normalizedTime );
			}
		}
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if(onStateUpdate != null)
		{
			onStateUpdate( animator, stateInfo, layerIndex );
		}
		if(_stateUpdate != null)
		{
			_stateUpdate( animator, stateInfo, layerIndex );
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if(onStateExit != null)
		{
			onStateExit( animator, stateInfo, layerIndex );
		}
		// When the animator's current state is another state, one final exit progress is reported
		// from that state's normalized time.
		AnimatorStateInfo current = animator.GetCurrentAnimatorStateInfo( layerIndex );
		if(current.shortNameHash != 0 && stateInfo.shortNameHash != current.shortNameHash)
		{
			if(onStateExitTransition != null)
			{
				onStateExitTransition( animator, stateInfo, layerIndex, current.normalizedTime );
			}
		}
	}

	private void OnDestroy()
	{
		if(onDestroy != null)
		{
			onDestroy();
		}
	}
}
