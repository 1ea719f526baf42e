/*
 * One deck slot pairing an actor record with act slot data, both processed as nested records with
 * this slot as their parent.
 */
using UnityEngine;
using PRITALIX;

public class MUDeckSlotData : JWData
{
	MUActorData _actor;
	MUActSlotData _acts;

	public MUDeckSlotData()
	{
	}


	protected override void PropertyProcess( PropertyProcessor proc, JWData parent)
	{
		proc.DataProperty<MUActorData>( "actor", ref _actor, this );
		proc.DataProperty<MUActSlotData>( "acts", ref _acts, this );
	}
}
