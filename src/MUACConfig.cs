/// <summary>
/// Storage group "MUACConfig", which holds the action part settings.
/// </summary>
public class MUACConfig : MUStorageParam<MUACConfig> {
	/// <summary>判定タイミングの補正(秒). 正の値はタップが遅れる分だけ判定を遅らせる.</summary>
	public static readonly FloatValue RhythmOffset = new FloatValue( "RhythmOffset" );
}
