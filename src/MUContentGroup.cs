/*
 * Serializable container for a list of items handed out together; PropertyProcess maps the
 * itemList key to the list.
 */
using System.Collections.Generic;
using PRITALIX;

/// <summary>
/// まとめて配布されるアイテムの組
/// </summary>
public class MUContentGroup
{
	public class ContentGroupList : JWData
	{
		private List<MUItemData> _itemList = new List<MUItemData>();

		public List<MUItemData> itemList => _itemList;

		protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
		{
			proc.DataProperty<MUItemData>( "itemList", ref _itemList, this );
		}
	}
}
