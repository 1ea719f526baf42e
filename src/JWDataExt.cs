using PRITALIX;

public static class JWDataExt
{
	public static T Create<T>(this object data, string key = null) where T : JWData, new()
	{
		return JWData.Create<T>(data, key);
	}
}
