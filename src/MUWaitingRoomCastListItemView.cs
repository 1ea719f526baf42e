/*
 * Each list row shows one cast choice: the marker image follows the row's selected state, and the
 * button sprite and label come from its CastInfo, an immutable id, name and sprite triple.
 */
using UnityEngine;

using UnityEngine.UI;

public class MUWaitingRoomCastListItemView : MUUIListItemView 
{
	[SerializeField]
	Image _isSelect;

	public override void UpdateStatus ()
	{
		base.UpdateStatus ();

		_isSelect.gameObject.SetActive (selected);

		// The row's info must be a CastInfo; otherwise castinfo is null and the next line throws.
		var castinfo = info as CastInfo;
		_button.image.sprite = castinfo.sp;
		_label.text = castinfo.name;
	}


	/// <summary>
	///  pusha : 0 | hibiki : 15 | tubasa : 16| ami : 17 | hikari : 18
	/// </summary>
	public class CastInfo : MUUIListItemView.Info {
		int _id;
		string _name;
		Sprite _sp;

		public CastInfo (int id, string name, Sprite sp)
		{
			_id = id;
			_name = name;
			_sp = sp;
		}


		public int id {
			get {
				return _id;
			}
		}

		public string name {
			get {
				return _name;
			}
		}

		public Sprite sp {
			get {
				return _sp;
			}
		}
	}
}
