/*
 * Dialog content that edits a costume SortData through four toggle groups: sort key, sort type,
 * rarity filter and attribute filter. SetContent selects each group's toggle from the stored
 * codes. Each change handler writes the pressed toggle's type into its field and applies it at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCCostumeSortFilter : MUDialogContent {
	
	MUCostumeSortFilter.SortData _sortdata;
	
	[SerializeField] private MUUIToggleGroup _sorttg;
	[SerializeField] private MUUIToggleGroup _sorttypetg;
	[SerializeField] private MUUIToggleGroup _sortrarityfiltertg;
	[SerializeField] private MUUIToggleGroup _sortfilterattributetg;
	
	public static MUDCCostumeSortFilter GetContent() {
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCCostumeSortFilter>("Dialog/MUDCCostumeSortFilter");
	}
	
	public void SetContent(ref MUCostumeSortFilter.SortData data) {
		_sortdata = data;
		// Each group's codes start at a fixed base (sort 1, sort type 3, rarity 10, attribute 15),
		// and subtracting it gives the toggle index. A rarityfilter of 12 selects index 2.
		_sorttg.SetUpToggleButon(_sortdata.sort - 1);
		_sorttypetg.SetUpToggleButon(_sortdata.sorttype - 3);
		_sortrarityfiltertg.SetUpToggleButon(_sortdata.rarityfilter - 10);
		_sortfilterattributetg.SetUpToggleButon(_sortdata.filterattribute - 15);
	}
	
	public void SortTypeChange(MUUITabButtonBase tab) {
		var sortButton = tab as MUCostumeSortToggle;
		// Apply runs after every single change, so the sort takes effect without a confirm step.
		_sortdata.sort = (int)sortButton.type;
		_sortdata.Apply();
	}
	
	public void SortStatusChange(MUUITabButtonBase tab) {
		var sortButton = tab as MUCostumeSortToggle;
		_sortdata.sorttype = (int)sortButton.type;
		_sortdata.Apply();
	}

	public void FilterRarityChange(MUUITabButtonBase tab) {
		var sortButton = tab as MUCostumeSortToggle;
		_sortdata.rarityfilter = (int)sortButton.type;
		_sortdata.Apply();
	}

	public void FilterElementChange(MUUITabButtonBase tab) {
		var sortButton = tab as MUCostumeSortToggle;
		_sortdata.filterattribute = (int)sortButton.type;
		_sortdata.Apply();
	}
}
