/// <summary>
/// サーバーの応答データから直接 JWData を作る拡張.
/// </summary>
public static class JWDataExt
{
	public static T Create<T>(this object data, string key = null) where T : PRITALIX.JWData, new()
	{
		return PRITALIX.JWData.Create<T>(data, key);
	}
}
