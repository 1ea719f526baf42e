namespace Spine
{
	/// <summary>
	/// Member order sets each value, so new modes go last.
	/// </summary>
	public enum BlendMode
	{
		normal,
		additive,
		multiply,
		screen
	}

	public enum AttachmentType
	{
		Region,
		Boundingbox,
		Mesh,
		Linkedmesh,
		Path
	}

	public enum SpacingMode
	{
		Length,
		Fixed,
		Percent
	}
	public enum RotateMode
	{
		Tangent,
		Chain,
		ChainScale
	}
	public enum PositionMode
	{
		Fixed,
		Percent
	}

	/// <summary>
	/// Items called once per skeleton update, in order.
	/// </summary>
	public interface IUpdatable
	{
		void Update();
	}
}
