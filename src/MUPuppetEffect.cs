/*
 * Drives a puppet's movement effects: trail renderers, a spinning trail transform, movement
 * particles and foot dust. The moveEffect and footDust flags start or stop their particle arrays.
 * isPause follows the enabled state of the time object; it pauses both arrays or resumes the ones
 * whose flag is set. After each pause or move change the trails are recomputed: they show only
 * while moving and not paused, and while shown a fixed loop spins the trail transform about Z.
 */
using UnityEngine;

public class MUPuppetEffect : MUMonoBehaviourWithTimeObject {
	[SerializeField]
	TrailRenderer[]		_moveTrailRenderers;

	[SerializeField]
	Transform			_moveTrailTransform;

	[SerializeField]
	ParticleSystem[]	_moveParticles;

	[SerializeField]
	ParticleSystem[]	_footDustParticles;


	
	UULoopHandle	_moveTrailAnim;

	bool	_moveEffect;

	bool	_footDust;
	bool	_isPause;

	/// <summary>
	/// Degrees per unit of deltaTime about local Z; at 360, a deltaTime of 0.5 adds 180 degrees.
	/// </summary>
	float 	_moveTrailRotationSpeed = 360.0f;
	


	public bool isPause
	{
		get
		{
			return _isPause;
		}

		set
		{
			if ( _isPause != value )
			{
				_isPause = value;
				UpdatePause();
			}
		}
	}
	
	public bool moveEffect
	{
		get
		{
			return _moveEffect;
		}

		set
		{
			if ( _moveEffect != value )
			{
				_moveEffect = value;
				UpdateMoveTrail();
				
				PlayParticleSystems( _moveParticles, value);
			}
		}
	}


	public float moveTrailRotationSpeed
	{
		get
		{
			return _moveTrailRotationSpeed;
		}

		set
		{
			_moveTrailRotationSpeed = value;
		}
	}


	/// <summary>
	/// Unlike moveEffect, this passes every set to the particles even when unchanged, and relies on
	/// PlayParticleSystems to skip matching states.
	/// </summary>
	public bool footDust
	{
		get
		{
			return _footDust;
		}

		set
		{
			_footDust = value;

			PlayParticleSystems( _footDustParticles, value );
		}
	}



	protected override void OnChangedEnableOfTimeObject( UUTime obj )
	{
		isPause = !obj.enabled;
	}
	
	void UpdatePause()
	{
		if ( _isPause )
		{
			foreach ( var ps in _moveParticles )
			{
				ps.Pause();
			}
			
			foreach ( var ps in _footDustParticles )
			{
				ps.Pause();
			}
		}
		else
		{
			if ( _moveEffect )
			foreach ( var ps in _moveParticles )
			{
				ps.Play();
			}
			
			if ( _footDust )
			foreach ( var ps in _footDustParticles )
			{
				ps.Play();
			}
		}
		
		UpdateMoveTrail();
	}
	
	void UpdateMoveTrail()
	{
		bool isEnable = _moveEffect && !_isPause;
		
		foreach ( var tr in _moveTrailRenderers )
		{
			tr.enabled = isEnable;
		}
		
		UULoopHandle.Remove( ref _moveTrailAnim );
		if ( isEnable )
		{
			_moveTrailAnim = UUExtEventDelegator.FixedLoop( this, () =>
			{
				UUExt.AddLocalEulerAngleZ( _moveTrailTransform, deltaTime * _moveTrailRotationSpeed );
				return true;
			}, true );
		}
	}
	
	void PlayParticleSystems( ParticleSystem[] array, bool play )
	{
		// Only the first system's state is checked, so the array must not be empty, and its
		// members are taken to share that state.
		if ( array[0].isPlaying != play )
		{
			if ( play )
			{
				foreach ( var ps in array )
				{
					ps.Play();
				}
				
				// Systems started while paused are paused at once, so a later unpause through
				// UpdatePause resumes them.
				if ( _isPause )
				{
					foreach ( var ps in array )
					{
						ps.Pause();
					}
				}
			}
			else
			{
				foreach ( var ps in array )
				{
					ps.Stop();
				}
			}
		}
	}
}
