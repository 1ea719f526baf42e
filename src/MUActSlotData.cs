/*
 * Wraps a list of MUActData and hands it to the property processor as nested data under the key
 * slots.
 */
using PRITALIX;
using UnityEngine;

public class MUActSlotData : JWData
{
	//	表示用アクトをまとめたもの
	private JWDataList<MUActData> _slots;
	
	#region overrides

	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		proc.DataProperty( "slots", ref _slots, this );
	}

	#endregion overrides
}
