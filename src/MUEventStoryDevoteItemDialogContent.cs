/*
 * Devote dialog content showing an icon and two lines. For example, devoteVal 50 and currentPoint
 * 1200 give "ポイント +50" and "現在 1200pt".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 差し入れダイアログの中身. 増えるポイントと今のポイント
/// </summary>
public class MUEventStoryDevoteItemDialogContent : MUDialogContent
{
	[SerializeField] private Image _icon;
	[SerializeField] private Text _message;

	public static MUEventStoryDevoteItemDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUEventStoryDevoteItemDialogContent>("Dialog/MUEventStoryDevoteItemDialogContent");
	}

	public void SetContent(Sprite sp, int devoteVal, int currentPoint)
	{
		_icon.sprite = sp;
		_message.text = "ポイント +" + devoteVal + "\n現在 " + currentPoint + "pt";
	}
}
