/// <summary>
/// Lowercase string keys for asset categories, each identical to its identifier in lower case (BG2D
/// gives "bg2d"). Being const, the values are copied into calling code at compile time, so a
/// changed string reaches another assembly only once that assembly is rebuilt. The last three stand
/// apart inside the existing marker comments.
/// </summary>
public static class MUABCategories
{
	public const string UI = "ui";
	public const string Scenario = "scenario";
	public const string BG2D = "bg2d";
	public const string Actor2D = "actor2d";
	public const string Voice = "voice";
	public const string Sound = "sound";
	public const string Stage = "stage";
	public const string StageMusic = "stagemusic";
	public const string StageMusicCri = "stagemusiccri";
	public const string StageObject = "stageobject";
	public const string Icon = "icon";
	public const string IconPlain = "iconplain";
	public const string Charaimage = "charaimage";
	public const string Cutin = "cutin";
	public const string Tutorial = "tutorial";
	public const string MusicJacket = "musicjacket";
	public const string GachaCutin = "gachacutin";

	// iosで使わないもの(レビュー登録用リスト作成に使う)--- START ---
	public const string Music = "music";
	public const string Model = "model";
	public const string Movie = "movie";
	// iosで使わないもの(レビュー登録用リスト作成に使う)--- END ---
}
