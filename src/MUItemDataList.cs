/*
 * Wraps the items read from the "result" array, each processed as an MUItemData with this list as
 * its parent.
 */
using UnityEngine;
using PRITALIX;
using System.Collections.Generic;

public class MUItemDataList : JWData
{
	private	List<MUItemData> _itemList;

	public MUItemDataList() { }

	protected override void PropertyProcess( PropertyProcessor proc,JWData parent ) {
		proc.DataProperty<MUItemData>( "result",ref _itemList,this );
	}

	public List<MUItemData> itemList => _itemList;
}
