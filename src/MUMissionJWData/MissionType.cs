namespace MUMissionJWData
{
	/// <summary>
	/// Names are lowercase, as in the data they match.
	/// </summary>
	public enum MissionType
	{
		normal,		// ミッション
		daily,		// デイリー
		weekly,		// ウィークリー
		limited,	// 時限ミッション
	}
}
