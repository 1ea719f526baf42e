/// <summary>
/// CRI background-music type; its mute and volume are stored separately, under its own name.
/// </summary>
public class MUCRIAudioBGM : MUCRIAudio<MUCRIAudioBGM>
{
}
