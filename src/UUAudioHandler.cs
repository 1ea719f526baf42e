/*
 * Wraps an AudioSource that is added on first use. Subclasses override mute, baseVolume and the
 * two change events to link the handler to shared settings, and Awake and OnDestroy subscribe and
 * unsubscribe the handlers that push those changes. Fades animate the handler's own volume, so the
 * output level stays volume times baseVolume.
 */
using System;
using UnityEngine;

/// <summary>
/// One AudioSource of its own: the source plays at volume times baseVolume, silent while mute.
/// A new Fade stops the running one (its completion gets false).
/// </summary>
public class UUAudioHandler : MonoBehaviour {
	private AudioSource _source;
	private float _volume = 1f;
	private UUUpdate _fade;

	/// <summary>
	/// These default accessors discard subscribers, so unless they are overridden, the handlers
	/// registered in Awake never run.
	/// </summary>
	protected virtual event Action<bool> onChangedMute { add {} remove {} }
	protected virtual event Action<float> onChangedBaseVolume { add {} remove {} }

	protected virtual bool mute {
		get { return false; }
	}

	protected virtual float baseVolume {
		get { return 1f; }
	}

	private AudioSource source {
		get {
			if( _source == null ) {
				_source = gameObject.AddComponent<AudioSource>();
				_source.playOnAwake = false;
				// Apply runs as soon as the source is created, so the source starts with the
				// current mute and volume instead of the AudioSource defaults.
				Apply();
			}
			return _source;
		}
	}

	public AudioClip clip {
		get { return source.clip; }
		set { source.clip = value; }
	}

	public bool loop {
		get { return source.loop; }
		set { source.loop = value; }
	}

	public float volume {
		get { return _volume; }
		set {
			_volume = value;
			Apply();
		}
	}

	public float time {
		get { return source.time; }
	}

	public bool isPlaying {
		get { return source.isPlaying; }
	}

	protected virtual void Awake() {
		onChangedMute += OnChangedMute;
		onChangedBaseVolume += OnChangedBaseVolume;
	}

	protected virtual void OnDestroy() {
		onChangedMute -= OnChangedMute;
		onChangedBaseVolume -= OnChangedBaseVolume;
		UUUpdate.Stop( ref _fade );
		// This checks the field rather than the source property, because the property would create
		// a source just to destroy it.
		if( _source != null ) {
			Destroy( _source );
		}
	}

	private void OnChangedMute( bool value ) {
		if( _source != null ) {
			_source.mute = value;
		}
	}

	private void OnChangedBaseVolume( float value ) {
		if( _source != null ) {
			_source.volume = _volume * value;
		}
	}

	private void Apply() {
		if( _source != null ) {
			_source.mute = mute;
			_source.volume = _volume * baseVolume;
		}
	}

	public void Play( float volume, bool loop, float delay ) {
		UUUpdate.Stop( ref _fade );
		this.volume = volume;
		source.loop = loop;
		source.PlayDelayed( delay );
	}

	public void Play( AudioClip clip, float volume, bool loop, float delay ) {
		source.clip = clip;
		Play( volume, loop, delay );
	}

	public void PlayLoop() {
		Play( _volume, true, 0f );
	}

	public void PlayOneShot( AudioClip clip, float volume ) {
		source.PlayOneShot( clip, volume * baseVolume );
	}

	public void Stop() {
		UUUpdate.Stop( ref _fade );
		source.Stop();
	}

	public void Fade( float to, float duration, Action<bool> completion = null ) {
		UUUpdate.Stop( ref _fade );
		// from is captured once, so the fade is linear from the call-time volume. For example,
		// from 1 to 0 over 2 s gives 0.75 after 0.5 s.
		float from = _volume;
		var fade = UUAnimation.NewLinear( duration, d => {
			volume = Mathf.Lerp( from, to, d );
		}, completion );
		_fade = fade;
		this.Loop( fade, true );
	}

	public void FadeOutAndStop( float duration, Action<bool> completion = null ) {
		Fade( 0f, duration, finished => {
			// The source is stopped only when the fade runs to its end; a fade interrupted by Play
			// or another Fade keeps playing.
			if( finished ) {
				source.Stop();
			}
			if( completion != null ) {
				completion( finished );
			}
		} );
	}
}
