/// <summary>
/// Seven option keys numbered 0 to 6; BGM is 0, the default.
/// </summary>
public enum OptionType
{
		BGM,
		SE,
		VOICE,
		FARM_NOTICE,
		QUEST_NOTICE,
		REMOTE_NOTICE,
		LOW_QUALITY,
}
