/// <summary>
/// Star attributes with explicit values; None is 0, the default value of any field of this type.
/// </summary>
public enum MUStarAttr {
	None = 0,
	Sora = 1,
	Mizu = 2,
	Hibiki = 3,
}
