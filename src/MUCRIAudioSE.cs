/// <summary>
/// Sound-effect channel for cue playback; its settings are stored under the key "MUCRIAudioSE".
/// </summary>
public class MUCRIAudioSE : MUCRIAudio<MUCRIAudioSE>
{
}
