/*
 * A mark with the ActionRelease element type; its behaviour comes from its base class.
 */
using Weltavan.ActionPart.Stage;

/// <summary>
/// ホールドの終わりで離すマーク.
/// </summary>
public class MUACSOActionRelease : MUACSOMarkWithSA
{
	public override ElementType elementType { get { return ElementType.ActionRelease; } }
}
