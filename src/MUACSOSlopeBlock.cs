/*
 * Stage element whose only behaviour is reporting the SlopeBlock element type.
 */
using Weltavan.ActionPart.Stage;

public class MUACSOSlopeBlock : MUACStageElement
{
    public override ElementType elementType { get { return ElementType.SlopeBlock; } }
}
