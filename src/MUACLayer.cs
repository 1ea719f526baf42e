/// <summary>
/// Fixed integer layer indices; IgnoreRaycast at 2 and UI at 5 match Unity's built-in layer numbers
/// for those names.
/// </summary>
internal static class MUACLayer {
	public const int Main = 0;
	public const int MainFX = 1;
	public const int IgnoreRaycast = 2;
	public const int UI = 5;
	public const int Background = 8;
	public const int BackgroundFX = 9;
	public const int UIFX = 10;
	public const int CloseUp = 11;
}
