/*
 * Dialog content with a selectable list and a label that echoes the selected item's text. The
 * plain-string overload wraps each string in a basic Info and delegates to the list overload.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// コンテンツダイアログ(リスト版).
/// </summary>
public class MUDCList : MUDialogContent {
	[SerializeField] private Text _selectLabel;
	[SerializeField] private MUUIListViewController _listViewController;

	public static MUDCList GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCList>("Dialog/MUDCList"));
	}
	/// <summary>
	/// 選択アイテムデータ.
	/// </summary>
	/// <value>The selected item.</value>
	public MUUIListItemView.Info selectedItem {
		get { return _listViewController.selectedInfo; }
	}
	/// <summary>
	/// 選択インデックス.
	/// </summary>
	/// <value>The selected index.</value>
	public int selectedIndex {
		get { return _listViewController.selectedIndex; }
	}
	public void SetContent(List<MUUIListItemView.Info> itemInfos, int selectedIndex) {
		// コールバック
		_listViewController.onSelectedItem.AddListener(() => {
			MUUIListItemView.Info info = _listViewController.selectedInfo;
			if (info != null) {
				_selectLabel.text = info.text;
			}
			else {
				_selectLabel.text = string.Empty;
			}
		});

		// The items are loaded before the index is set, so the index refers to the new items.
		_listViewController.SetItemInfos(itemInfos);

		// 選択
		_listViewController.selectedIndex = selectedIndex;
	}
	/// <summary>
	/// リストの内容をテキストだけにします.
	/// </summary>
	/// <param name="itemTexts">Item texts.</param>
	/// <param name="selectedIndex">Selected index.</param>
	public void SetContent(string[] itemTexts, int selectedIndex) {
		// Info生成
		List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
		// Each string becomes a plain Info carrying only its text.
		foreach (var text in itemTexts) {
			MUUIListItemView.Info info = new MUUIListItemView.Info();
			info.text = text;
			infos.Add(info);
		}
		SetContent(infos, selectedIndex);
	}
}
