/*
 * Plays cues from an ACB cue sheet through a CriAtomExPlayer. Awake creates the player, applies
 * the volume and subscribes to the mute and base-volume events. SetAcb must then register
 * cue-sheet bytes before any Play call can find cues. The volume sent to the player is 0 when
 * muted, otherwise volume times baseVolume. It is recomputed whenever the local volume or the
 * shared settings change. Subclasses route these settings to per-type statics. Cleanup, called
 * from OnDestroy, unsubscribes, removes the cue sheet, unpins the bytes and disposes the player.
 */
using UnityEngine;
using System.Runtime.InteropServices;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: contents audio
/// 
/// ACB のキューを使用した音声ハンドリングです.
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUCRIAudioHandler : UUMonoBehaviour
{
	/// <summary>
	/// Only ever stopped or cleared in this class; Pause and Stop stop it through UUUpdate.Stop.
	/// </summary>
	private UUUpdate				_mainUpdate = null;

	private CriAtomExPlayer			_criAtomPlayer; 
	private TextAsset                       _acbData;
	private CriAtomExAcb                    _acb;
	/// <summary>
	/// Pins the ACB byte array so it keeps a fixed address while CRI uses it; Cleanup frees the
	/// pin.
	/// </summary>
	private GCHandle                        _acbBytesHandle;
	private CriAtomEx.CueInfo[]				_cueInfoList;
	private bool							_loop = false;
	private float							_volume = 1.0f;
	private float							_pitch = 1.0f;
	
	/// <summary>
	/// Becomes true once SetAcb has read the cue list.
	/// </summary>
	public bool								isValid				{ get { return (_cueInfoList != null); } }
	public CriAtomEx.CueInfo[]				cueInfoList			{ get { return _cueInfoList; } }
	/// <summary>
	/// Base defaults, used when no subclass overrides them: subscribing does nothing, sound is
	/// never muted and the base volume is 1.
	/// </summary>
	protected virtual event System.Action<bool>		onChangedMute		{ add {} remove {} }
	protected virtual event System.Action<float>	onChangedBaseVolume	{ add {} remove {} }
	protected virtual bool					mute				{ get { return false; } }
	protected virtual float					baseVolume			{ get { return 1f; } }
	/// <summary>
	/// Queries the player each time. time converts the player's milliseconds to seconds, for
	/// example 2500 to 2.5.
	/// </summary>
	public bool								isPlaying			{ get { return (_criAtomPlayer.GetStatus () == CriAtomExPlayer.Status.Playing); } }
	public float							time				{ get { return (_criAtomPlayer.GetTime () / 1000f); } }


	public float volume
	{
		get { return _volume; }
		set
		{
			// Unlike loop and pitch, the volume is re-applied even when the value is unchanged.
			_volume = value;
			UpdateVolume();
		}
	}
	
	public bool loop
	{
		get { return _loop; }
		set
		{
			// Loop and pitch are pushed to the player only when their value actually changes.
			if(_loop != value)
			{
				_loop = value;
				UpdateLoop();
			}
		}
	}

	public float pitch
	{
		get { return _pitch; }
		set
		{
			if(_pitch != value)
			{
				_pitch = value;
				UpdatePitch();
			}
		}
	}

	private void UpdateLoop()
	{
		_criAtomPlayer.Loop (_loop);
	}

	private void UpdatePitch()
	{
		_criAtomPlayer.SetPitch (_pitch);
	}

	//-----------------------------------------------
	#region == Events ===
	//-----------------------------------------------
	
	protected virtual void Awake()
	{
		//---------------------------------------
		// プレイヤー生成.
		//---------------------------------------
		_criAtomPlayer	= new CriAtomExPlayer();

		// 音量更新.
		UpdateVolume();

		//---------------------------------------
		// 登録.
		//---------------------------------------
		onChangedMute += OnChangedMute;
		// In MUCRIAudio subclasses these subscriptions go to static events, which keep a reference
		// to this handler until Cleanup removes it.
		onChangedBaseVolume += OnChangedBaseVolume;
	}
	
	private void OnDestroy()
	{
		Cleanup();
	}

	#endregion

	public override void Cleanup()
	{
		base.Cleanup();
		
		//---------------------------------------
		// 非登録.
		//---------------------------------------
		onChangedBaseVolume -= OnChangedBaseVolume;
		// Removed in reverse order of subscription, so shared setting changes no longer reach a
		// destroyed handler.
		onChangedMute -= OnChangedMute;
		if( _acbData != null )
		{
			// Removes the cue sheet under the same name SetAcb registered it with.
			CriAtom.RemoveCueSheet( _acbData.name );
		}
		
		// A default handle means nothing was pinned. Resetting the handle afterwards makes a
		// second Cleanup skip Free.
		if( _acbBytesHandle != default(GCHandle) )
		{
			_acbBytesHandle.Free();
			_acbBytesHandle = new GCHandle();
		}

		//---------------------------------------
		// 破棄する.
		//---------------------------------------
		if(_criAtomPlayer != null)
		{
			_criAtomPlayer.Dispose();
			// Nulling the player lets a repeated Cleanup skip the dispose.
			_criAtomPlayer = null;
		}
		
		_mainUpdate = null;
	}

	public bool SetAcb( TextAsset data )
	{
		// Empty data registers nothing and returns false, leaving isValid unchanged.
		if( data.bytes.Length == 0 ) return false;

		_acbData		= data;
		
		// バイト配列を取得.
		_acbBytesHandle	= GCHandle.Alloc(_acbData.bytes, GCHandleType.Pinned);

		// ACBとバイト列登録.
		CriAtom.AddCueSheet( _acbData.name, _acbBytesHandle.Target as byte[], null, null );

		// The ACB object is fetched by the same name it was just added under.
		_acb			= CriAtom.GetAcb( _acbData.name );
		
		_cueInfoList	= _acb.GetCueInfoList();

		return true;
	}
	
	public float GetLength(int index)
	{
		CriAtomEx.CueInfo cueinfo = _cueInfoList.SafeGet(index);

		//adx2.time は　msec なので sec に直す
		return (float)cueinfo.length / 1000f;
	}
	
	private void OnChangedMute(bool value)
	{
		UpdateVolume();
	}
	private void OnChangedBaseVolume(float value)
	{
		UpdateVolume();
	}
	
	private void UpdateVolume()
	{
		// For example, volume 0.8 with base volume 0.5 sends 0.4; when muted, 0 is sent whatever
		// the volumes are.
		_criAtomPlayer.SetVolume( (mute) ? 0f : volume * baseVolume );
	}

	public void Play(string name, bool loop)
	{
		// A null or empty cue name is ignored.
		if(string.IsNullOrEmpty(name)) return;

		this.loop = loop;

		// 再生.
		_criAtomPlayer.SetCue ( _acb, name );
		_criAtomPlayer.Start ();
	}
	
	/// <summary>
	/// This overload keeps the current loop setting.
	/// </summary>
	public void Play(string name)
	{
		if(string.IsNullOrEmpty(name)) return;
		
		// 再生.
		_criAtomPlayer.SetCue ( _acb, name );
		_criAtomPlayer.Start ();
	}
	
	public void Play(int index, bool loop)
	{
		CriAtomEx.CueInfo cue = _cueInfoList.SafeGet(index);
		// A cue whose length is 0 is not played.
		if(cue.length == 0) return;

		this.loop = loop;

		// 再生.
		_criAtomPlayer.SetCue ( _acb, cue.name );
		_criAtomPlayer.Start ();
	}
	
	public void Pause()
	{
		// Resume only unpauses the player; it does not restart _mainUpdate.
		UUUpdate.Stop(ref _mainUpdate);
		
		_criAtomPlayer.Pause (true);
	}

	public void Resume()
	{
		_criAtomPlayer.Pause (false);
	}

	public void Stop()
	{
		UUUpdate.Stop(ref _mainUpdate);
		
		_criAtomPlayer.Stop ();
	}
}
