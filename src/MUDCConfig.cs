/*
 * Settings dialog content. Awake takes a copy of the current volume and mute values, sets every
 * control from the current settings, and only then subscribes the audio controls, so filling in
 * the initial values does not write them back. From then on, each slider or mute change reaches
 * the audio classes at once. OnOk applies audio, rhythm offset, screen, notification and quality
 * settings. OnCancel restores only the copied audio values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(設定版). 設定項目の一覧をスクロールで見せる.
/// 音量とミュートは操作した時点で鳴らす音に反映し、OnOkで保存、OnCancelで開いた時の値に戻す.
/// </summary>
public class MUDCConfig : MUDialogContent {
	[SerializeField] private ScrollRect _scrollRect;
	[SerializeField] private Slider _bgmVolume;
	[SerializeField] private Slider _seVolume;
	[SerializeField] private Slider _voiceVolume;
	[SerializeField] private Toggle _bgmMute;
	[SerializeField] private Toggle _seMute;
	[SerializeField] private Toggle _voiceMute;
	[SerializeField] private Toggle _screenFixed;
	[SerializeField] private Toggle _pushNotification;
	[SerializeField] private Toggle _lowQuality;

	/// <summary>
	/// In both arrays, index 0 is BGM, 1 is SE and 2 is voice.
	/// </summary>
	private float[] _volumes;
	private bool[] _mutes;

	public static MUDCConfig GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCConfig>("Dialog/MUDCConfig"));
	}

	/// <summary>
	/// 一覧のスクロール位置(1が先頭).
	/// </summary>
	public float contentPosition {
		get { return _scrollRect.verticalNormalizedPosition; }
		set { _scrollRect.verticalNormalizedPosition = value; }
	}

	void Awake() {
		_volumes = new float[] { MUAudioBGM.BaseVolume, MUAudioSE.BaseVolume, MUAudioVoice.BaseVolume };
		_mutes = new bool[] { MUAudioBGM.Mute, MUAudioSE.Mute, MUAudioVoice.Mute };
		_bgmVolume.value = _volumes[0];
		_seVolume.value = _volumes[1];
		_voiceVolume.value = _volumes[2];
		_bgmMute.isOn = _mutes[0];
		_seMute.isOn = _mutes[1];
		_voiceMute.isOn = _mutes[2];
		_screenFixed.isOn = MUGameSetting.ScreenFixed;
		_pushNotification.isOn = MUUserOptionInfo.main.remoteNoticeActive;
		_lowQuality.isOn = MUUserOptionInfo.main.lowQualityActive;

		_bgmVolume.onValueChanged.AddListener(value => MUAudioBGM.BaseVolume = value);
		_seVolume.onValueChanged.AddListener(value => MUAudioSE.BaseVolume = value);
		_voiceVolume.onValueChanged.AddListener(value => MUAudioVoice.BaseVolume = value);
		_bgmMute.onValueChanged.AddListener(isOn => MUAudioBGM.Mute = isOn);
		_seMute.onValueChanged.AddListener(isOn => MUAudioSE.Mute = isOn);
		_voiceMute.onValueChanged.AddListener(isOn => MUAudioVoice.Mute = isOn);
	}

	/// <summary>
	/// タイミング調整の値もここで保存する. プッシュ通知のスイッチで通知の各種類を切り替える.
	/// </summary>
	public void OnOk() {
		MUAudioBGM.Apply();
		MUAudioSE.Apply();
		MUAudioVoice.Apply();
		MUACConfig.RhythmOffset.Apply();
		MUGameSetting.ScreenFixed = _screenFixed.isOn;
		// The single push toggle sets all three notice options to the same value.
		foreach (var type in new OptionType[] { OptionType.REMOTE_NOTICE, OptionType.FARM_NOTICE, OptionType.QUEST_NOTICE }) {
			MUUserOptionInfo.main.SetOption(type, _pushNotification.isOn);
		}
		MUGameSetting.PushNotification = _pushNotification.isOn;
		MUGameSetting.Apply();
		MUUserOptionInfo.main.lowQualityActive = _lowQuality.isOn;
		// UpdateOption runs last, after every option field has been set.
		MUUserOptionInfo.UpdateOption();
	}

	/// <summary>
	/// The non-audio toggles need no restore because they are only read in OnOk.
	/// </summary>
	public void OnCancel() {
		MUAudioBGM.BaseVolume = _volumes[0];
		MUAudioSE.BaseVolume = _volumes[1];
		MUAudioVoice.BaseVolume = _volumes[2];
		MUAudioBGM.Mute = _mutes[0];
		MUAudioSE.Mute = _mutes[1];
		MUAudioVoice.Mute = _mutes[2];
	}
}
