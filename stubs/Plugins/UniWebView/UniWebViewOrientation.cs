/// <summary>
/// Portrait is 0 so it is the default.
/// </summary>
public enum UniWebViewOrientation{
	Portrait = 0,
	LandScape = 1
}
