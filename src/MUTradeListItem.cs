/*
 * Fills one trade row from its ListItemInfo with icon, texts, price and remaining count, and dims
 * it to half alpha with a disabled button when the entry is not tradeable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUTradeListItem : MUUIListItemView
{

	[SerializeField]
	Image _itemicon;
	[SerializeField]
	Text _itemname;
	[SerializeField]
	Text _itemdetail;
	[SerializeField]
	Text _itemlimit;
	[SerializeField]
	Text _itemvalue;
	[SerializeField]
	Text _itemcount;

	[SerializeField]
	GameObject _tradeableeffectobj;


	[SerializeField]
	CanvasGroup _cg;




	MUTradeData.ListItemInfo _info;

	public override void UpdateStatus ()
	{
		base.UpdateStatus ();
		// The row's info must be a MUTradeData.ListItemInfo; any other type leaves _info null and
		// the next line throws.
		_info = this.info as MUTradeData.ListItemInfo;
		_itemicon.sprite = _info.itemicon;
		_itemname.text = _info.itemname;
		_itemdetail.text = _info.itemdetail;
		_itemlimit.text = _info.tradelimittext;
		if(_info.istradeable){
			_cg.alpha = 1f;
			_itemvalue.text = _info.itemvalue.ToString() + "個";
			// Remaining is itemcount minus buycount: 3 and 3 give a red 0, while 3 and 1 give 2.
			if(_info.itemcount - _info.buycount == 0){
				_itemcount.text =  "あと <color=red>0</color>回";	
			}else{
				_itemcount.text = "あと " +  (_info.itemcount - _info.buycount).ToString() + "回";
			}
			

		}else{
			_cg.alpha = 0.5f;
			// Only untradeable rows can show a red price, and only when the price exceeds
			// havecount.
			if(_info.itemvalue > _info.havecount){
				_itemvalue.text =  "<color=red>" + _info.itemvalue.ToString() + "</color>個";
			}else{
				_itemvalue.text = _info.itemvalue.ToString() + "個";	
			}

			if(_info.itemcount - _info.buycount == 0){
				_itemcount.text =  "あと <color=red>0</color>回";	
			}else{
				_itemcount.text = "あと " +  (_info.itemcount - _info.buycount).ToString() + "回";
			}
		}

		_tradeableeffectobj.SetActive ( _info.istradeable );
		_button.interactable = _info.istradeable;
		
	}



}
