/// <summary>
/// Indices 27 to 31, the last five of Unity's 32 layer slots.
/// </summary>
internal static class MULayer {
	public const int Overlay = 27;
	public const int Dialog = 28;
	public const int LoadingMask = 29;
	public const int Loading = 30;
	public const int System = 31;
}
