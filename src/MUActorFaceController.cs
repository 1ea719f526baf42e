/*
 * Keeps an actor's base face, set by Play and Stop, apart from temporary one-shot faces.
 * PlayOneShot shows a face, then waits for duration on the actor's time object. When the wait
 * finishes, it restores the base face from _playInfo. Stop writes to the actor only when no
 * one-shot is pending, so a running one-shot ends on the new base face.
 */
using UnityEngine;

public class MUActorFaceController {
	private struct PlayInfo{
		public MUActor.EyeType   eye;
		public MUActor.MouthType mouth;
	}

	private struct PlayOneShotInfo {
		public MUActor.EyeType		eye;
		public MUActor.MouthType	mouth;
		public UUUpdate				update;
	}

	private MUActor					_actor;
	private PlayOneShotInfo			_playOneShotInfo;
	private PlayInfo				_playInfo;

	public MUActorFaceController(MUActor actor) {
		_actor = actor;
	}

	/// <summary>
	/// A one-shot already running is stopped first, so the restore only comes from the newest one.
	/// </summary>
	public void PlayOneShot(MonoBehaviour behaviour, MUActor.EyeType eye, MUActor.MouthType mouth, float duration) {
		UUUpdate.Stop(_playOneShotInfo.update);

		_playOneShotInfo.eye   = eye;
		_playOneShotInfo.mouth = mouth;
		_actor.eye            = eye;
		_actor.mouth          = mouth;

		_playOneShotInfo.update = UUUpdateWait.New(duration, (bool finished) => {
			_playOneShotInfo.update = null;
			if (finished) {
				_actor.eye   = _playInfo.eye;
				_actor.mouth = _playInfo.mouth;
			}
		});

		UUExtEventDelegator.FixedLoop(behaviour, _playOneShotInfo.update, _actor.timeObject);
	}

	private bool isPlaying {
		get {
			return _playInfo.eye != MUActor.EyeType.Normal && _playInfo.mouth != MUActor.MouthType.Normal;
		}
	}

	public void CancelOneShot() {
		UUUpdate.Stop(ref _playOneShotInfo.update);
	}

	public void Play(MUActor.EyeType eye, MUActor.MouthType mouth) {
		_playInfo.eye   = eye;
		_playInfo.mouth = mouth;
		_actor.eye     = eye;
		_actor.mouth   = mouth;
	}

	/// <summary>
	/// Resets the base face to Normal.
	/// </summary>
	public void Stop() {
		_playInfo.eye   = MUActor.EyeType.Normal;
		_playInfo.mouth = MUActor.MouthType.Normal;
		if (_playOneShotInfo.update == null) {
			_actor.eye     = _playInfo.eye;
			_actor.mouth   = _playInfo.mouth;
		}
	}
}
