/*
 * Content for the dialog shown after a boost item was used. It shows the item's icon and a message
 * built from the item's name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ブーストアイテム使用完了ダイアログの中身
/// </summary>
public class MUEventStoryUsedBoostItemDialogContent : MUDialogContent
{
	[SerializeField] private Image _icon;
	[SerializeField] private Text _message;

	public static MUEventStoryUsedBoostItemDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUEventStoryUsedBoostItemDialogContent>("Dialog/MUEventStoryUsedBoostItemDialogContent");
	}

	public void SetContent(MUSelectPerformanceJWData.EventBoostItemData data, Sprite sp)
	{
		_icon.sprite = sp;
		_message.text = data.name + "を使用しました";
	}
}
