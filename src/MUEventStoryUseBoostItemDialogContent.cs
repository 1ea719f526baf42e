/*
 * Confirmation content for using a boost item. SetContent keeps the item data so the caller can
 * later read its id through GetItemId.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ブーストアイテム使用確認ダイアログの中身
/// </summary>
public class MUEventStoryUseBoostItemDialogContent : MUDialogContent
{
	[SerializeField] private Image _icon;
	[SerializeField] private Text _message;

	private MUSelectPerformanceJWData.EventBoostItemData _data;

	public static MUEventStoryUseBoostItemDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUEventStoryUseBoostItemDialogContent>("Dialog/MUEventStoryUseBoostItemDialogContent");
	}

	public void SetContent(MUSelectPerformanceJWData.EventBoostItemData data, Sprite sp)
	{
		_data = data;
		_icon.sprite = sp;
		_message.text = data.name + "を使用しますか？\n所持数 " + data.num;
	}

	/// <summary>
	/// SetContent must be called first; before that, _data is null.
	/// </summary>
	public int GetItemId()
	{
		return _data.itemId;
	}
}
