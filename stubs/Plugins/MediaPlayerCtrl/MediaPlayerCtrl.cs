// Stand-in for the Easy Movie Texture plug-in: MediaPlayerCtrl plays a blank movie of a fixed short length on the engine's frame clock.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE
	{
		NOT_READY,
		READY,
		END,
		PLAYING,
		STOPPED,
	}

	/// <summary>
	/// Every file plays as a three-second movie, whatever its content; the real plug-in reports the
	/// video's own length.
	/// </summary>
	const float Length = 3f;

	public string m_strFileName;

	MEDIAPLAYER_STATE _state = MEDIAPLAYER_STATE.NOT_READY;
	float _position;

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return _state;
	}

	public void Play()
	{
		if (_state == MEDIAPLAYER_STATE.NOT_READY) return;
		if (_state != MEDIAPLAYER_STATE.PLAYING)
		{
			_position = 0f;
		}
		_state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Stop()
	{
		if (_state == MEDIAPLAYER_STATE.NOT_READY) return;
		_state = MEDIAPLAYER_STATE.STOPPED;
		_position = 0f;
	}

	public int GetSeekPosition()
	{
		return (int)(_position * 1000f);
	}

	public int GetDuration()
	{
		return _state == MEDIAPLAYER_STATE.NOT_READY ? 0 : (int)(Length * 1000f);
	}

	void Update()
	{
		if (_state == MEDIAPLAYER_STATE.NOT_READY)
		{
			if (!string.IsNullOrEmpty(m_strFileName))
			{
				_state = MEDIAPLAYER_STATE.READY;
			}
		}
		else if (_state == MEDIAPLAYER_STATE.PLAYING)
		{
			_position = Mathf.Min(_position + Time.deltaTime, Length);
			if (_position >= Length)
			{
				_state = MEDIAPLAYER_STATE.END;
			}
		}
	}
}
