/*
 * Filters and sorts costume list entries using the settings in SortData, which stores them in
 * PlayerPrefs as four comma-separated numbers. GetSortFilteredCostumesData keeps one actor's
 * costumes of one separate type, rarity and attribute, then orders them by the chosen key with
 * costume id as the tie break. ExChangeData casts the result for the list view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 衣装一覧の絞り込みと並び替え
/// </summary>
public class MUCostumeSortFilter : MonoBehaviour
{
	/// <summary>
	/// 値は MUCostumeSortToggle.CostumeSortFilterType: sort 1-2 (高い順/低い順)、sorttype 3-9、rarityfilter 10-14、filterattribute 15-18
	/// </summary>
	public class SortData
	{
		const string PrefsKey = "MUCostumeSortFilter";

		public int sort;
		public int sorttype;
		public int rarityfilter;
		public int filterattribute;

		public SortData()
		{
			// Falls back to 1,3,10,15 when nothing is saved; a stored string with fewer than four
			// parts or a non-number makes this throw.
			var values = PlayerPrefs.GetString(PrefsKey, "1,3,10,15").Split(',');
			sort = int.Parse(values[0]);
			sorttype = int.Parse(values[1]);
			rarityfilter = int.Parse(values[2]);
			filterattribute = int.Parse(values[3]);
		}

		/// <summary>
		/// 設定を保存する
		/// </summary>
		public void Apply()
		{
			// Written in the same order the constructor reads the values back.
			PlayerPrefs.SetString(PrefsKey, sort + "," + sorttype + "," + rarityfilter + "," + filterattribute);
			PlayerPrefs.Save();
		}
	}

	public List<MUCostumeWindowInfo.CostumeWindowInfo> GetSortFilteredCostumesData(List<MUCostumeWindowInfo.CostumeWindowInfo> costumes, SortData data, int actorId, MUCostumeWindowInfo.CostumeType type)
	{
		// Set maps to TopsAndBottoms, Tops to Tops, and any other type to Bottoms.
		int separate = type == MUCostumeWindowInfo.CostumeType.Set ? MUActorAppearance.SeparateType.TopsAndBottoms
			: type == MUCostumeWindowInfo.CostumeType.Tops ? MUActorAppearance.SeparateType.Tops : MUActorAppearance.SeparateType.Bottoms;
		// A rarityfilter above FilterAllRarity picks one rarity, and each step up picks one lower.
		// A filterattribute above FilterElementAll picks the starAttr equal to its distance from
		// FilterElementAll, so one above picks attribute 1.
		var filtered = costumes.Where(c => c.basedata.actorid == actorId
			&& new MUActorAppearance.Elements(c.basedata.appearanceId).costumeSeparate == separate
			&& (data.rarityfilter <= (int)MUCostumeSortToggle.CostumeSortFilterType.FilterAllRarity || c.basedata.rarity == (int)MUCostumeSortToggle.CostumeSortFilterType.FilterRarityOne + 1 - data.rarityfilter)
			&& (data.filterattribute <= (int)MUCostumeSortToggle.CostumeSortFilterType.FilterElementAll || (int)c.basedata.starAttr == data.filterattribute - (int)MUCostumeSortToggle.CostumeSortFilterType.FilterElementAll));
		var sorted = data.sort == (int)MUCostumeSortToggle.CostumeSortFilterType.SortLow
			? filtered.OrderBy(c => SortKey(c.basedata, data.sorttype))
			: filtered.OrderByDescending(c => SortKey(c.basedata, data.sorttype));
		// Equal keys are ordered by ascending id in both sort directions, which keeps the order
		// stable.
		return sorted.ThenBy(c => c.basedata.id).ToList();
	}

	static int SortKey(MUCostumeData c, int sorttype)
	{
		switch ((MUCostumeSortToggle.CostumeSortFilterType)sorttype)
		{
		case MUCostumeSortToggle.CostumeSortFilterType.SortLevel: return c.level;
		case MUCostumeSortToggle.CostumeSortFilterType.SortAllStatus: return c.rhythm + c.technique + c.physical + c.charisma;
		case MUCostumeSortToggle.CostumeSortFilterType.SortRhythm: return c.rhythm;
		case MUCostumeSortToggle.CostumeSortFilterType.SortTechnique: return c.technique;
		case MUCostumeSortToggle.CostumeSortFilterType.SortPhysical: return c.physical;
		case MUCostumeSortToggle.CostumeSortFilterType.SortCharisma: return c.charisma;
		// Any sorttype not listed above sorts by rarity.
		default: return c.rarity;
		}
	}

	public List<MUUIListItemView.Info> ExChangeData(List<MUCostumeWindowInfo.CostumeWindowInfo> costumes)
	{
		return costumes.Cast<MUUIListItemView.Info>().ToList();
	}
}
