/*
 * Shows one present-box row: an icon, an item name, a detail text and a time text. PresentItemInfo
 * carries those four values, and UpdateStatus copies them from the row's info into the UI after
 * the base update.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUHomePresentBoxListItemView : MUUIListItemView
{
	[SerializeField]
	private Image	icon;
	[SerializeField]
	private Text	itemName;
	[SerializeField]
	private Text	itemDetail;
	[SerializeField]
	private Text	getTime;

	public class PresentItemInfo : Info
	{
		private Sprite _sprite;

		private string _itemName;

		private string _itemDetail;

		private string _getTime;

		public PresentItemInfo(Sprite sp, string itemn, string itemd, string time)
		{
			_sprite = sp;
			_itemName = itemn;
			_itemDetail = itemd;
			_getTime = time;
		}

		public Sprite sprite
		{
			get { return _sprite; }
			set { _sprite = value; }
		}

		public string itemName
		{
			get { return _itemName; }
			set { _itemName = value; }
		}

		public string itemDetail
		{
			get { return _itemDetail; }
			set { _itemDetail = value; }
		}

		public string getTime
		{
			get { return _getTime; }
			set { _getTime = value; }
		}
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// info must be a PresentItemInfo; otherwise as yields null and the next line throws.
		var presentInfo = info as PresentItemInfo;

		icon.sprite = presentInfo.sprite;
		itemName.text = presentInfo.itemName;
		itemDetail.text = presentInfo.itemDetail;
		getTime.text = presentInfo.getTime;
	}
}
