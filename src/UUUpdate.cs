using System;
using System.Collections.Generic;

/// <summary>
/// A step-by-step process driven by Update(deltaTime). Update returns false once the process has
/// ended; the completion gets true when it ran to its end and false when it was stopped.
/// </summary>
public abstract class UUUpdate
{
	private Action<bool> _completion;
	private bool _isFinished;

	protected bool isFinished { get { return _isFinished; } }

	protected void Setup( Action<bool> completion ) {
		_completion = completion;
		_isFinished = false;
	}

	public bool Update( float deltaTime ) {
		if( _isFinished ) {
			return false;
		}
		if( OnUpdate( deltaTime ) ) {
			return true;
		}
		Finish( true );
		return false;
	}

	protected abstract bool OnUpdate( float deltaTime );

	protected virtual void OnStop() {}

	private void Finish( bool finished ) {
		if( _isFinished ) {
			return;
		}
		_isFinished = true;
		var completion = _completion;
		_completion = null;
		if( completion != null ) {
			completion( finished );
		}
	}

	public static void Stop( UUUpdate update ) {
		if( update != null && !update._isFinished ) {
			update.OnStop();
			update.Finish( false );
		}
	}

	public static void Stop( ref UUUpdate update ) {
		Stop( update );
		update = null;
	}
}

/// <summary>
/// Runs its updates side by side and ends when all of them have ended.
/// </summary>
public class UUUpdates : UUUpdate
{
	private List<UUUpdate> _updates = new List<UUUpdate>();

	public static UUUpdates New( List<UUUpdate> updates, Action<bool> completion = null ) {
		var u = new UUUpdates();
		u.Play( updates, completion );
		return u;
	}

	public void Play( List<UUUpdate> updates, Action<bool> completion = null ) {
		_updates = new List<UUUpdate>( updates );
		Setup( completion );
	}

	protected override bool OnUpdate( float deltaTime ) {
		bool running = false;
		foreach( var update in _updates ) {
			if( update.Update( deltaTime ) ) {
				running = true;
			}
		}
		return running;
	}

	protected override void OnStop() {
		foreach( var update in _updates ) {
			Stop( update );
		}
	}
}

/// <summary>
/// Runs its updates one after another; the next one starts in the frame the previous one ends.
/// </summary>
public class UUUpdateQueues : UUUpdate
{
	private List<UUUpdate> _updates;
	private int _index;

	public static UUUpdateQueues New( List<UUUpdate> updates, Action<bool> completion = null ) {
		var u = new UUUpdateQueues();
		u._updates = new List<UUUpdate>( updates );
		u.Setup( completion );
		return u;
	}

	protected override bool OnUpdate( float deltaTime ) {
		while( !isFinished && _index < _updates.Count ) {
			if( _updates[ _index ].Update( deltaTime ) ) {
				return true;
			}
			++_index;
			deltaTime = 0f;
		}
		return false;
	}

	protected override void OnStop() {
		for( int i = _index; i < _updates.Count; ++i ) {
			Stop( _updates[ i ] );
		}
	}
}

/// <summary>
/// Calls its action with each deltaTime while the action returns true.
/// </summary>
public class UUUpdateAction : UUUpdate
{
	private Func<float, bool> _action;

	public static UUUpdateAction New( Func<float, bool> action, Action<bool> completion = null ) {
		var u = new UUUpdateAction();
		u._action = action;
		u.Setup( completion );
		return u;
	}

	protected override bool OnUpdate( float deltaTime ) {
		return _action( deltaTime );
	}
}

/// <summary>
/// After the delay, calls its action with the seconds elapsed since the delay ended, up to and
/// including the duration.
/// </summary>
public class UUUpdateElapsedTime : UUUpdate
{
	protected float _duration;
	protected float _delay;
	private float _time;
	private Action<float> _action;

	public static UUUpdateElapsedTime New( float duration, float delay, Action<float> action, Action<bool> completion = null ) {
		var u = new UUUpdateElapsedTime();
		u.Play( duration, delay, action, completion );
		return u;
	}

	protected void Play( float duration, float delay, Action<float> action, Action<bool> completion ) {
		_duration = duration;
		_delay = delay;
		_time = 0f;
		_action = action;
		Setup( completion );
	}

	protected override bool OnUpdate( float deltaTime ) {
		_time += deltaTime;
		float elapsed = _time - _delay;
		if( elapsed < 0f ) {
			return true;
		}
		elapsed = Math.Min( elapsed, _duration );
		if( _action != null ) {
			_action( Elapsed( elapsed ) );
		}
		return elapsed < _duration;
	}

	protected virtual float Elapsed( float elapsed ) {
		return elapsed;
	}
}

public class UUUpdateWait : UUUpdateElapsedTime
{
	public static UUUpdateWait New( float duration, Action<bool> completion = null ) {
		var u = new UUUpdateWait();
		u.Play( duration, 0f, null, completion );
		return u;
	}
}

/// <summary>
/// Calls its action once the delay has passed.
/// </summary>
public class UUUpdateWaitAction : UUUpdateElapsedTime
{
	public static UUUpdateWaitAction New( float delay, Action action ) {
		var u = new UUUpdateWaitAction();
		u.Play( 0f, delay, elapsed => action(), null );
		return u;
	}
}
