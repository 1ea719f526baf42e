/*
 * Costume making list screen: finds an actor's tab toggle by name and fills the list view with the
 * costumes that actor can make, filtered by the costume master, plus a count label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 制服作成: アクターのタブ (名前がアクターID のトグル) と、そのアクターの作製できる衣装の一覧
/// </summary>
public class MUMakeCostumeCreateCostume : MUBaseCanvas
{
	[SerializeField] MUUIListViewController _lvc;
	[SerializeField] Text _itemCount;

	public Toggle GetToggle(int actorId)
	{
		// Inactive children are searched too, and the first toggle whose name equals the id wins.
		// Returns null when none matches.
		foreach (var toggle in GetComponentsInChildren<Toggle>(true))
		{
			if (toggle.name == actorId.ToString())
			{
				return toggle;
			}
		}
		return null;
	}

	/// <summary>
	/// 一覧を作る: 作製できる衣装があれば true
	/// </summary>
	public bool CreateItemList(MUMakeCostumeJWData.CostumeDataList costumeDataList, List<Sprite> icons, PRITALIX.JWDataList<MUCostumeMasterData> masters)
	{
		var infos = new List<MUUIListItemView.Info>();
		foreach (var costume in costumeDataList.costumeList)
		{
			// Every recipe gets the same icon list, including recipes the master filter drops.
			costume.sprites = icons;
			// A null master list means no filtering. Otherwise only recipes whose costumeId exists
			// in the master are listed.
			if (masters == null || masters.AtId(costume.costumeId) != null)
			{
				infos.Add(new MUMakeCostumeListItemView.MakeItemInfo(costume));
			}
		}
		_lvc.SetItemInfos(infos);
		return infos.Count > 0;
	}

	public void SetItemCount(bool hasItem)
	{
		// The count comes from the list view, not from hasItem, so it shows, for example, "3件"
		// after three recipes were listed.
		_itemCount.text = hasItem ? _lvc.itemInfosCount + "件" : "作製できる衣装がありません";
	}

	public void DestoryItemList()
	{
		_lvc.SetItemInfos(null);
		_itemCount.text = string.Empty;
	}

	public override void SetButtonEnable(bool isEnable)
	{
		group.interactable = isEnable;
	}
}
