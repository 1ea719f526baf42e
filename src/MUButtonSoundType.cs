/// <summary>
/// Button sound kinds; None is -1, so Decision1 starts at 0.
/// </summary>
public enum MUButtonSoundType {
	None		= -1,
	Decision1,
	Decision2,
	Decision3,
	Cancel,
	Select,
}
