/// <summary>
/// Background-music type with its own stored mute and volume and six track-name constants.
/// </summary>
public class MUAudioBGM : MUAudio<MUAudioBGM>
{
	public const string BGM_00 = "bgm_00";
	public const string BGM_01 = "bgm_01";
	public const string BGM_02 = "bgm_02";
	public const string BGM_03 = "bgm_03";
	public const string BGM_04 = "bgm_04";
	public const string BGM_05 = "bgm_05";
}
