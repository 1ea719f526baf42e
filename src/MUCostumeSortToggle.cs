/*
 * A tab button that carries one costume sort or filter choice. Values 1 to 9 are sort orders, 10
 * to 14 rarity filters and 15 to 18 element filters.
 */
using UnityEngine;
using UnityEngine.UI;
using PRITALIX;

public class MUCostumeSortToggle : MUUITabButtonBase
{
	public enum CostumeSortFilterType
	{
		SortHigh = 1,
		SortLow = 2,
		SortRarity = 3,
		SortLevel = 4,
		SortAllStatus = 5,
		SortRhythm = 6,
		SortTechnique = 7,
		SortPhysical = 8,
		SortCharisma = 9,
		FilterAllRarity = 10,
		FilterRarityFour = 11,
		FilterRarityThree = 12,
		FilterRarityTwo = 13,
		FilterRarityOne = 14,
		FilterElementAll = 15,
		FilterElementSora = 16,
		FilterElementMizu = 17,
		FilterElementHibiki = 18,
	}
	public CostumeSortFilterType type;
}
