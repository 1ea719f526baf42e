/*
 * Holds the player's sound, notice and quality switches and announces each change through an
 * event. When SetOption gets a value that differs from the current one, it updates the field,
 * raises the matching event, then writes all options through MUUserOptionInfo.UpdateOption. Low
 * quality works differently: the change is handed to its subscriber as a callback and only takes
 * effect if the subscriber invokes it. PropertyProcess maps the fields to the JSON names used in
 * the saved file.
 */
using MiniJSON;
using System;
using UnityEngine;
using PRITALIX;

public class MUUserOptionData : PRITALIX.JWData
{
		private bool _bgmActive;
		private bool _seActive;
		private bool _voiceActive;
    private bool _farmNoticeActive;
    private bool _questNoticeActive;
    private bool _remoteNoticeActive;
    private bool _lowQualityActive;

		public MUUserOptionData()
		{
        // 設定なしの時のデフォルト
				_bgmActive = true;
				_seActive = true;
				_voiceActive = true;
				// Farm notices start off, while quest and remote notices start on.
				_farmNoticeActive = false;
				_questNoticeActive = true;
				_remoteNoticeActive = true;
				_lowQualityActive = false;
		}

		public delegate void OptionDelegate();
    /// <summary>
    /// Handler type that receives the commit action for a pending change.
    /// </summary>
    public delegate void OptionDelegateAction(Action action);
		public event OptionDelegate onChangeBgmActive;
		public event OptionDelegate onChangeSeActive;
		public event OptionDelegate onChangeVoiceActive;
    public event OptionDelegate onChangeFarmNoticeActive;
    public event OptionDelegate onChangeQuestNoticeActive;
    public event OptionDelegate onChangeRemoteNoticeActive;
    public event OptionDelegateAction onChangeLowQualityActive;

		public bool bgmActive { get { return _bgmActive; } }
		public bool seActive { get { return _seActive; } }
		public bool voiceActive { get { return _voiceActive; } }
		public bool farmNoticeActive { get { return _farmNoticeActive; } }
		public bool questNoticeActive { get { return _questNoticeActive; } }
		public bool remoteNoticeActive { get { return _remoteNoticeActive; } }
		public bool lowQualityActive {
				get { return _lowQualityActive; }
       // Sets the field without raising an event or saving.
       set { _lowQualityActive = value; }
		}
		
		public void SetOption(OptionType type, bool active)
		{
				switch (type) {
				case OptionType.BGM:
						// An equal value does nothing: no event is raised and nothing is saved.
						if (_bgmActive != active) {
								_bgmActive = active;
								// The field is set before the event is raised, so handlers that
								// read the property see the new value.
								if (onChangeBgmActive != null) onChangeBgmActive();
						    MUUserOptionInfo.UpdateOption();
						}
						break;
				case OptionType.SE:
						if (_seActive != active) {
								_seActive = active;
								if (onChangeSeActive != null) onChangeSeActive();
								MUUserOptionInfo.UpdateOption();
						}
						break;
				case OptionType.VOICE:
						if (_voiceActive != active) {
								_voiceActive = active;
								if (onChangeVoiceActive != null) onChangeVoiceActive();
								MUUserOptionInfo.UpdateOption();
						}
						break;
				case OptionType.FARM_NOTICE:
						if (_farmNoticeActive != active) {
								_farmNoticeActive = active;
								if (onChangeFarmNoticeActive != null) onChangeFarmNoticeActive();
								MUUserOptionInfo.UpdateOption();
						}
						break;
				case OptionType.QUEST_NOTICE:
						if (_questNoticeActive != active) {
								_questNoticeActive = active;
								if (onChangeQuestNoticeActive != null) onChangeQuestNoticeActive();
								MUUserOptionInfo.UpdateOption();
						}
						break;

				case OptionType.REMOTE_NOTICE:
						if (_remoteNoticeActive != active) {
								_remoteNoticeActive = active;
								if (onChangeRemoteNoticeActive != null) onChangeRemoteNoticeActive();
								MUUserOptionInfo.UpdateOption();
						}
						break;
				case OptionType.LOW_QUALITY:
						// With no subscriber or an unchanged value nothing happens; the subscriber
						// decides when, or whether, to call the action that sets and saves the
						// value.
						if (_lowQualityActive != active && onChangeLowQualityActive != null)
								onChangeLowQualityActive(() =>{
										_lowQualityActive = active;
										MUUserOptionInfo.UpdateOption();
								});
						break;

				}
		}

		protected override void PropertyProcess( PropertyProcessor proc , JWData parent )
    {
        // Renaming a key stops values saved earlier from being read under it.
        proc.Property( "bgm" , ref _bgmActive , false );
        proc.Property( "se" , ref _seActive , false );
        proc.Property( "voice" , ref _voiceActive , false );
        proc.Property( "farmNotice" , ref _farmNoticeActive , false );
        proc.Property( "questNotice" , ref _questNoticeActive , false );
        proc.Property( "remoteNotice" , ref _remoteNoticeActive , false );
        proc.Property( "lowQuality" , ref _lowQualityActive , false );
    }
}
