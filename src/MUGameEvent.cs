/*
 * Runs an event as numbered steps supplied by GetStepFunc. Play stores the callback and runs the
 * current step, and each Next runs the following one. Once a step returns false or no step exists,
 * the event reports completion and destroys its own GameObject.
 */
using System;
using PRITALIX;
using UnityEngine;

[RequireComponent( typeof(RectTransform) )]
public class MUGameEvent : MUMBEvent
{
	public delegate void EventStart( MUGameEvent gameEvent );
	public delegate void Completion( bool finished );

	private Completion _completion;

	private int _stepCount; 

	protected RectTransform rectTransform
	{
		get { return GetComponent<RectTransform>(); }
	}

	protected virtual System.Func<bool> GetStepFunc( int index )
	{
		return null;
	}

	public virtual bool Play( Completion completion = null )
	{
		_completion = completion;
		// The first step's result is ignored here; only a step run through Next can end the event.
		NextStep();
		return true;
	}

	public void Next()
	{
		if(!OnNext())
		{
			OnCompletion(true);
		}
	}

	protected virtual bool OnNext()
	{
		return NextStep();
	}

	private bool NextStep()
	{
		var f = GetStepFunc( _stepCount );
		if(f != null)
		{
			var result = f();
			++_stepCount;
			return result;
		}
		return false;
	}

	protected virtual void OnCompletion( bool finished )
	{
		if(_completion != null)
		{
			_completion( finished );
		}
		GameObject.Destroy( gameObject );
	}
}
