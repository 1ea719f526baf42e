/// <summary>
/// Canvas selectors numbered 0 to 3; Length equals 4, the number of real entries.
/// </summary>
public enum MUCreateCostume_CHANGE_CANVAS
{
	TOP_MENU = 0,
	CREATE_COSTUME = 1,
	CREATE_ACT = 2,
	RESULT_ITEM = 3,

	Length
}
