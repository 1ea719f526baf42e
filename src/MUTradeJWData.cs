/*
 * Holds trade item data for a list view: a serializable plain record, and a list entry whose
 * properties wrap private fields, with a formatted deadline and a tradeable flag set from a medal
 * count.
 */
using UnityEngine;
using System;
using PRITALIX;

public class MUTradeJWData:MonoBehaviour
{

	[Serializable]
	public class DummyInfo{
		public String itemname;
		public String itemdetail;
		DateTime limit;
		public int value;
		public int count;
		public Sprite icon;

	}

	public class ListItemInfo : MUUIListItemView.Info
	{
		String _itemname;
		String _itemdetail;
		DateTime _tradelimit;
		int _itemvalue;
		int _itemcount;
		Sprite _itemicon;

		bool _istradeable;

		public string itemname {
			get {
				return _itemname;
			}
			set {
				_itemname = value;
			}
		}

		public string itemdetail {
			get {
				return _itemdetail;
			}
			set {
				_itemdetail = value;
			}
		}

		public DateTime tradelimit {
			get {
				return _tradelimit;
			}
			set {
				_tradelimit = value;
			}
		}

		public int itemvalue {
			get {
				return _itemvalue;
			}
			set {
				_itemvalue = value;
			}
		}

		public int itemcount {
			get {
				return _itemcount;
			}
			set {
				_itemcount = value;
			}
		}

		public UnityEngine.Sprite itemicon {
			get {
				return _itemicon;
			}
			set {
				_itemicon = value;
			}
		}

		/// <summary>
		/// Month and day are not zero-padded, and the time part comes from ToShortTimeString, so
		/// its format follows the current culture.
		/// </summary>
		public string tradelimittext {
			get {
				return _tradelimit.Year + "年" + _tradelimit.Month + "月" 
					+ _tradelimit.Day + "日" + _tradelimit.ToShortTimeString() + "まで";
			}
		}

		public bool istradeable {
			get{return _istradeable;}
		}

		/// <summary>
		/// The entry is tradeable when the price does not exceed the count: value 5 with 5 medals
		/// gives true, and with 4 gives false. Until this is called, the flag stays false.
		/// </summary>
		public void SetTradeable(int medalcount)
		{
			if(itemvalue > medalcount)
				_istradeable = false;
			else
				_istradeable = true;
		}
		
	}

		
}
