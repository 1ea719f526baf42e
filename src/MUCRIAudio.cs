/*
 * Same persisted settings scheme as the Unity audio variant, but bound to the CRI handler base.
 * Each closed type T gets its own static mute flag and base volume, loaded on first access and
 * saved as "mute,volume" under T's name. Changes raise static events, which every handler of that
 * T joins through the overridden instance events. Storage is written only by Apply, or by Reset
 * when loading fails.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.IO;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: contents audio
/// 
/// 音声管理
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUCRIAudio<T> : MUCRIAudioHandler where T : MUCRIAudioHandler
{
	// Events
	public static event System.Action<bool> OnChangedMute;
	public static event System.Action<float> OnChangedBaseVolume;
	/// <summary>
	/// Forwards instance subscriptions to the static event, so one change reaches all handlers
	/// sharing T.
	/// </summary>
	protected override event System.Action<bool> onChangedMute
	{
		add { OnChangedMute += value; }
		remove { OnChangedMute -= value; }
	}
	protected override event System.Action<float> onChangedBaseVolume
	{
		add { OnChangedBaseVolume += value; }
		remove { OnChangedBaseVolume -= value; }
	}
	
	// BaseVolume
	private static float s_baseVolume = float.NaN;
	public static float BaseVolume
	{
		get
		{
			if(float.IsNaN(s_baseVolume)) { Read(); }
			return s_baseVolume;
		}
		set
		{
			// Raises OnChangedBaseVolume but does not save; Apply saves.
			s_baseVolume = value;
			if(OnChangedBaseVolume != null) { OnChangedBaseVolume.Invoke(s_baseVolume); }
		}
	}
	
	// Mute
	private static bool s_mute = false;
	public static bool Mute
	{
		get
		{
			// Mute has no unloaded state of its own, so it checks the volume's NaN marker.
			if(float.IsNaN(s_baseVolume)) { Read(); }
			return s_mute;
		}
		set
		{
			s_mute = value;
			if(OnChangedMute != null) { OnChangedMute.Invoke(s_mute); }
		}
	}
	protected override bool mute { get { return Mute; } }
	protected override float baseVolume { get { return BaseVolume; } }
	
	// Storage
	private static string StorageName { get { return typeof(T).Name; } }
	
	public static void Apply()
	{
		Write();
	}
	
	// Storage
	private static void Reset()
	{
		// Restores unmuted and volume 1, then saves them so later reads parse cleanly.
		Mute	= false;
		BaseVolume	= 1f;
		Write();
	}
	private static void Write()
	{
		string value = s_mute ? "1" : "0";
		// Invariant culture writes 0.75 as "0.75" in every locale, so the comma stays the only
		// field separator.
		value	+= ("," + s_baseVolume.ToString(System.Globalization.CultureInfo.InvariantCulture));
		MUStorageParam<MUConfigParam>.Write(StorageName, value);
	}
	private static void Read()
	{
		string value;
		if(MUStorageParam<MUConfigParam>.Read(StorageName, out value))
		{
			string[] values = value.Split(',');
			// A malformed entry, meaning anything other than two comma-separated fields, falls
			// back to the defaults.
			if(values.Length != 2)
			{
				Reset();
			}
			else
			{
				// Zero parses to unmuted; any other parsed integer sets mute. These setters also
				// notify subscribers.
				Mute		= (values[0].SafeParseInt() == 0) ? false : true;
				BaseVolume	= values[1].SafeParseFloat(1f);
			}
		}
		else { Reset(); }
	}

	// 追加
	public static void AddResourceRequests(System.Collections.Generic.List<UUResources.IRequest> requests, string name, UUResources.OnCompletion<AudioClip> completion)
	{
		// 通常
		requests.Add(new UUResources.Request<AudioClip>(Path.Combine("sound", name), completion));
	}

}
