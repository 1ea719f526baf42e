/// <summary>
/// Declares three storage groups that each read and write their own named values through
/// MUStorageParam, with some key names given as constants.
/// </summary>
public class MUConfigParam : MUStorageParam<MUConfigParam> {
	public const string InfoOnceADay = "InfoOnceADay";
	public const string InfoOnceADayReaded = "InfoOnceADayReaded";
}

public class MUTutorialParam : MUStorageParam<MUTutorialParam>
{
}

public class MUGameParam
	: MUStorageParam<MUGameParam>
{
	public const string CacheClear = "CacheClear";
}
