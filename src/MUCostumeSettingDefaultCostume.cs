/// <summary>
/// アクターごとの初期衣装 (スタンダード) の外見ID: セパレートの相方が無いときに着る
/// </summary>
public static class MUCostumeSettingDefaultCostume
{
	/// <summary>
	/// The actor id fills the digits above the lowest nine; for example, actor 3 gives tops
	/// 3001001201 and bottoms 3001001301.
	/// </summary>
	const ulong CharaDigits = 1000000000;
	const ulong DefaultTops = 1001201;
	const ulong DefaultBottoms = 1001301;

	public static ulong GetTops(int actorId)
	{
		return (ulong)actorId * CharaDigits + DefaultTops;
	}

	public static ulong GetBottoms(int actorId)
	{
		return (ulong)actorId * CharaDigits + DefaultBottoms;
	}
}
