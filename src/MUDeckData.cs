/*
 * Deck record whose only content is a list of slots, processed as nested records under "slots".
 */
using UnityEngine;
using PRITALIX;

public class MUDeckData : JWData
{
	JWDataList<MUDeckSlotData> _slots;

	public MUDeckData()
	{
	}


	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		proc.DataProperty<JWDataList<MUDeckSlotData>>( "slots", ref _slots, this );
	}
}
