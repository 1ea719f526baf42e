/// <summary>
/// Sound-effect type with its own mute and volume, stored under its own type name.
/// </summary>
public class MUAudioSE : MUAudio<MUAudioSE>
{
}
