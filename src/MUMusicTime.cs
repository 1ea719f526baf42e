/*
 * Tracks playback time across successive tracks by swapping the _update delegate between two
 * states. Reset or StartMusic sets it to Standby; once the reported musicTime exceeds zero,
 * Standby records a start time and switches to Loop, which measures elapsed time from that start.
 * StartMusic adds the previous track length to the offset, so totalTime keeps counting across
 * tracks.
 */
using UnityEngine;
using System;

/// <summary>
///   <para>曲の正確な時間を取得.</para>
/// </summary>
public class MUMusicTime
{
	private float _startTime;
	private float _musicTime;
	private float _musicLength;
	private float _musicOffsetTime;
	private float _correctionTime;
	private float _correctionOffsetTime;
	private Action<float, float> _update;

	/// <summary>曲の長さを取得します.</summary>
	public float currentLength { get { return _musicLength; } }
	/// <summary>正規化時間を取得します.</summary>
	public float normalizeTime { get { return _correctionTime / _musicLength; } }
	/// <summary>現在の曲の再生時間を取得します.</summary>
	public float time { get { return _correctionTime; } }
	/// <summary>全体の再生時間を取得します.</summary>
	public float totalTime { get { return _musicOffsetTime + _correctionTime; } }

	/// <summary>初期化します.</summary>
	public void Reset()
	{
		_musicTime = 0;
		_musicLength = 0;
		_musicOffsetTime = 0;
		_startTime = 0;
		_correctionTime = 0;

		_update = Standby;
	}

	/// <summary>曲の再生を開始します.</summary>
	public void StartMusic(float musicLength)
	{
		// offsetTimeを加算する
		_musicOffsetTime += _musicLength;
		_musicTime = 0;
		_musicLength = musicLength;
		_correctionTime = 0;
		_startTime = 0;

		_update = Standby;
	}

	void Standby(float time, float musicTime)
	{
		if (musicTime > 0)
		{
			// Back-dates the start by the music already played, e.g. time 10.5 with musicTime 0.5
			// gives a start of 10, so a later Loop call at time 12 yields 2.
			_startTime = time - musicTime;
			_update = Loop;
		}
	}

	/// <summary>更新.</summary>
	void Loop(float time, float musicTime)
	{
		var correctionTime = time - _startTime;
		_correctionTime = correctionTime;
		UnityEngine.Debug.LogFormat( UUDebug.ToLog("musicTime={0}, time={1}, correctionTime={2}"), _musicOffsetTime + musicTime, correctionTime, totalTime);
		_musicTime = musicTime;
	}

	/// <summary>再生状態を更新します.</summary>
	/// <param name="time">現在の時間</param>
	/// <param name="musicTime">音楽の再生時間</param>
	public void Update(float time, float musicTime)
	{
		// Null only until Reset or StartMusic is first called.
		if (_update != null)
		{
			_update(time, musicTime);
		}
	}

}
