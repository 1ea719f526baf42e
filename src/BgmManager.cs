using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one BGM at a time, picked by clip name from the dictionary the novel player gives it.
/// </summary>
public class BgmManager : MonoBehaviour
{
	Dictionary<string, AudioClip> _audioClipDict = new Dictionary<string, AudioClip>();
	AudioSource _audioSource;

	public AudioSource CurrentAudioSource
	{
		get
		{
			if (_audioSource == null)
			{
				_audioSource = gameObject.AddComponent<AudioSource>();
				_audioSource.playOnAwake = false;
				_audioSource.loop = true;
			}
			return _audioSource;
		}
	}

	public void SetAudioClipDict(Dictionary<string, AudioClip> audioClipDict)
	{
		_audioClipDict = audioClipDict;
	}

	public void Play(string name)
	{
		AudioClip clip;
		if (!_audioClipDict.TryGetValue(name, out clip))
		{
			Debug.LogWarning("BgmManager: no clip named " + name);
			return;
		}
		if (CurrentAudioSource.clip == clip && CurrentAudioSource.isPlaying)
			return;
		CurrentAudioSource.clip = clip;
		CurrentAudioSource.Play();
	}

	public void Stop()
	{
		CurrentAudioSource.Stop();
	}
}
