/*
 * One row of the costume making list. It shows the recipe's icon, stars and selection mark, and
 * fills the row's material slots with owned and needed counts looked up in the player's items.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 作製できる衣装の一行: アイコン、名前、レアリティ、必要素材 (所持/必要)
/// </summary>
public class MUMakeCostumeListItemView : MUUIListItemView
{
	public class MakeItemInfo : MUUIListItemView.Info
	{
		public MUMakeCostumeJWData.MakeCostumeData costumeData;

		public MakeItemInfo(MUMakeCostumeJWData.MakeCostumeData data)
		{
			costumeData = data;
			// The recipe's name becomes the row's text in the base info.
			_text = data.name;
		}
	}

	[SerializeField] Image _icon;
	[SerializeField] Text _rarity;
	[SerializeField] GameObject _selectMark;

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		// info has to be a MakeItemInfo; any other type makes data null, and the next line then
		// fails.
		var data = (info as MakeItemInfo).costumeData;
		_icon.sprite = data.GetSprite(data.resourceId);
		// One ★ per rarity point: rarity 3 gives "★★★".
		_rarity.text = new string('★', data.rarity);
		_selectMark.SetActive(selected);
		var needItems = GetComponentsInChildren<MUMakeCostumeNeedItem>(true);
		for (int i = 0; i < needItems.Length; i++)
		{
			// Slots past the number of materials are hidden, and materials past the number of
			// slots are not shown.
			needItems[i].gameObject.SetActive(i < data.materialList.Count);
			if (i >= data.materialList.Count)
			{
				continue;
			}
			var material = data.materialList[i];
			var item = MUGameManager.instance.ownUserData.items.AtId(material.itemId);
			needItems[i].itemid = material.itemId;
			// An item the player does not own shows 0 owned and no icon, because its sprite is
			// looked up only when the item exists.
			needItems[i].SetInfo((item != null ? item.have : 0).ToString(), material.num.ToString(), item != null ? data.GetSprite(item.resourceId) : null);
		}
	}
}
