using System;
using UnityEngine;

/// <summary>
/// A clock that can be paused: deltaTime is 0 while it is disabled.
/// </summary>
public class UUTime
{
	public static readonly UUTime standard = new UUTime();

	private bool _enabled = true;

	public event Action<UUTime> onChangedEnable;

	public bool enabled {
		get { return _enabled; }
		set {
			if( _enabled != value ) {
				_enabled = value;
				if( onChangedEnable != null ) {
					onChangedEnable( this );
				}
			}
		}
	}

	public float deltaTime {
		get { return _enabled ? Time.deltaTime : 0f; }
	}
}
