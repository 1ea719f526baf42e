/*
 * A plain mark whose Jump element type makes a press better than Miss jump the runner.
 */
using Weltavan.ActionPart.Stage;

/// <summary>
/// 合わせて押すとジャンプするマーク.
/// </summary>
public class MUACSOJump : MUACSOMark
{
	public override ElementType elementType { get { return ElementType.Jump; } }
}
