/*
 * Fills and shows the item info dialog. The static Show overloads differ only in the type of kind;
 * they build the content from separate fields and load the icon by resource id. The public
 * SetContent reads an owned item instead.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(アイテム情報版). アイコン、名前、説明、個数.
/// </summary>
public class MUCommonItemInfoDialogContent : MUDialogContent {
	[SerializeField] private Image _icon;
	[SerializeField] private Text _nameText;
	[SerializeField] private Text _summaryText;
	[SerializeField] private Text _numText;

	public static MUCommonItemInfoDialogContent GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUCommonItemInfoDialogContent>("Dialog/MUCommonItemInfoDialogContent"));
	}

	/// <summary>
	/// アイテム情報のダイアログを出す.
	/// </summary>
	public static void Show(string title, string resourceId, string name, MUItemData.ItemType kind, string summary, int num, System.Action okAction = null, string okText = null) {
		var content = GetContent();
		content.SetContent(resourceId, name, summary, num);
		MUContentDialog.GetContentDialog(false, true).ShowWithButton(title, content, okAction, okText);
	}
	public static void Show(string title, string resourceId, string name, string kind, string summary, int num, System.Action okAction = null, string okText = null) {
		var content = GetContent();
		content.SetContent(resourceId, name, summary, num);
		MUContentDialog.GetContentDialog(false, true).ShowWithButton(title, content, okAction, okText);
	}

	/// <summary>
	/// 所持アイテムの情報. showHaveなら所持数を出す.
	/// </summary>
	public void SetContent(MUItemData item, bool showHave) {
		_icon.sprite = item.iconSprite;
		_nameText.text = item.name;
		_summaryText.text = item.summary;
		// With showHave false the count line is cleared; otherwise it reads 所持数 followed by the
		// held count.
		_numText.text = showHave ? string.Format("所持数 {0}", item.have) : string.Empty;
	}

	private void SetContent(string resourceId, string name, string summary, int num) {
		_nameText.text = name;
		_summaryText.text = summary;
		// The count follows a multiplication sign, so num 3 gives ×3.
		_numText.text = string.Format("×{0}", num);
		// A null or empty resource id skips the load and keeps the icon already set on the prefab.
		if (!string.IsNullOrEmpty(resourceId)) {
			UUResources.Request<Texture2D>.LoadRequest(Path.Combine("icon", resourceId), (result) => {
				// The icon loads asynchronously, so Unity's destroyed-object check skips the
				// update if the dialog is already gone.
				if (this != null && result.asset != null) {
					_icon.sprite = result.asset.ToSprite();
				}
			});
		}
	}
}
