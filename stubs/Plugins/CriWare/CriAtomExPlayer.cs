// Stand-in for the CRI ADX2 plug-in: CriAtomExPlayer, silent playback of a cue whose time follows the engine's frame clock.
using System;
using UnityEngine;

/// <summary>
/// Outputs no sound and ignores SetPitch and SetVolume, unlike the CRI player, which plays the cue
/// at the set pitch and volume.
/// </summary>
public class CriAtomExPlayer : IDisposable
{
	public enum Status
	{
		Stop,
		Playing,
		PlayEnd,
	}

	CriAtomEx.CueInfo _cue;
	Status _status = Status.Stop;
	bool _loop;
	bool _paused;
	float _startTime;
	float _pauseTime;

	public void SetCue(CriAtomExAcb acb, string name)
	{
		if (acb == null || !acb.TryGetCue(name, out _cue))
		{
			_cue = new CriAtomEx.CueInfo { name = name };
		}
	}

	public void Start()
	{
		_status = Status.Playing;
		_startTime = Time.time;
		_pauseTime = _startTime;
	}

	public void Stop()
	{
		_status = Status.Stop;
	}

	public void Pause(bool sw)
	{
		if (sw == _paused) return;
		_paused = sw;
		if (sw)
		{
			_pauseTime = Time.time;
		}
		else
		{
			_startTime += Time.time - _pauseTime;
		}
	}

	public void Loop(bool sw)
	{
		_loop = sw;
	}

	public void SetPitch(float pitch)
	{
	}

	public void SetVolume(float volume)
	{
	}

	public Status GetStatus()
	{
		if (_status == Status.Playing && (_cue.length <= 0 || !_loop && Elapsed() >= _cue.length))
		{
			_status = Status.PlayEnd;
		}
		return _status;
	}

	public long GetTime()
	{
		return GetStatus() == Status.Playing ? Elapsed() : 0;
	}

	public void Dispose()
	{
		_status = Status.Stop;
	}

	long Elapsed()
	{
		return (long)(((_paused ? _pauseTime : Time.time) - _startTime) * 1000f);
	}
}
