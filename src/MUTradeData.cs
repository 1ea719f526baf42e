/*
 * Data types for the medal trade feature. JWData subclasses bind their fields to named keys in
 * PropertyProcess, each with a default value. BuySendData and ExchangeListSendData are request
 * bodies. BuyResponse and ExchangeResponse, with ItemData and its nested RewardData, describe
 * replies. DialogSetUpData and ListItemInfo are plain UI-side carriers used by the dialogs and
 * list, and ListItemInfo also derives limit text and tradeability. MUTradeData itself declares
 * nothing besides these nested types.
 */
using UnityEngine;
using PRITALIX;
using System.Collections.Generic;
using System;

public class MUTradeData : MonoBehaviour
{
    /// <summary>
    /// Sent and read as the lower-case strings voice, music, event and other through the maps in
    /// PropertyProcess.
    /// </summary>
    public enum DisplayType
    {
        Voice,
        Music,
        Event,
        Other
    }

    public class BuySendData : JWData
    {
        public BuySendData()
        {

        }

        private int _itemid;
        private int _count;

        public int itemid
        {
            get { return _itemid; }
            set { _itemid = value; }
        }

        public int count
        {
            get { return _count; }
            set { _count = value; }
        }

        /// <summary>
        /// Each Property call binds a field to a key and gives its default, 0 here.
        /// </summary>
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            // The item id travels under the key shopExchangeId.
            proc.Property("shopExchangeId", ref _itemid, 0);
            proc.Property("count", ref _count, 0);
        }
    }

    public class ExchangeListSendData : JWData
    {
        private DisplayType _type;

        private int _actorid;

        public ExchangeListSendData()
        {

        }

        public DisplayType type
        {
            get { return _type; }
            set { _type = value; }
        }
        public int actorid
        {
            get { return _actorid; }
            set { _actorid = value; }
        }


        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            // Converts between displayType strings and the enum through the dictionary given here.
            proc.ValueFromStringProperty("displayType", ref _type, new Dictionary<string, DisplayType>
            {
                { "voice",DisplayType.Voice},
                { "music",DisplayType.Music},
                { "event",DisplayType.Event},
                { "other",DisplayType.Other},
            });
            proc.Property("actorId", ref _actorid, 0);
        }

    }

    /// <summary>
    /// Declares no fields, so none of the buy reply's content is kept in this object.
    /// </summary>
    public class BuyResponse : JWData
    {
        public BuyResponse()
        {

        }
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
        }
    }

    public class ExchangeResponse : JWData
    {
        /// <summary>
        /// Null until PropertyProcess fills it from the list key.
        /// </summary>
        private List<ItemData> _item;

        public ExchangeResponse()
        {
        }

        public List <ItemData> item
        {
            get { return _item; }
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            // Fills the list with ItemData objects from list, passing this response as their
            // parent.
            proc.DataProperty("list", ref _item, this);
        }
    }


    public class ItemData : JWData
    {
        private int _shopexchangeid;
        private DisplayType _type;
        private int _actorid;
        private string _title;
        private string _description;
        private string _titleResourceId;
        private string _sendItemResourceId;
        private int _exchangeSendItemId;
        private int _exchangeSendItemCount;
        private int _saleCount;
        private DateTime _startdate;
        private DateTime _enddate;
        private RewardData _reward;
        private int _buyocunt;
        /// <summary>
        /// Filled from the key userEexchangeTargetItemCount, not from a key named after the field.
        /// </summary>
        private int _havecount;
        /// <summary>
        /// The endDate value as text, kept alongside the DateTime in _enddate.
        /// </summary>
        private string _enddatestr;

        public ItemData()
        {
        }

        public int shopexchangeid
        {
            get { return _shopexchangeid; }
        }
        public DisplayType type
        {
            get { return _type; }
        }

        public int actorid
        {
            get { return _actorid; }
        }
        public string title
        {
            get { return _title; }
        }
        public string description
        {
            get { return _description; }
        }
        public string titleResourceId
        {
            get { return _titleResourceId; }
        }
        public string sendItemResourceId
        {
            get { return _sendItemResourceId; }
        }

        public int exchangeSendItemId
        {
            get { return _exchangeSendItemId; }
        }

        public int exchangeSendItemCount
        {
            get { return _exchangeSendItemCount; }
        }
        public int saleCount
        {
            get { return _saleCount; }
        }
        public DateTime startdate
        {
            get { return _startdate; }
        }
        public DateTime enddate
        {
            get { return _enddate; }
        }
        public RewardData reward
        {
            get { return _reward; }
        }
        public int buyocunt
        {
            get { return _buyocunt; }
        }
        public int havecount
        {
            get { return _havecount; }
        }
        public string enddatestr
        {
            get { return _enddatestr; }
        }
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("shopExchangeId", ref _shopexchangeid, 0);
            proc.ValueFromStringProperty("displayType", ref _type, new Dictionary<string, DisplayType>
            {
                { "voice",DisplayType.Voice},
                { "music",DisplayType.Music},
                { "event",DisplayType.Event},
                { "other",DisplayType.Other},
            });
            proc.Property("actorId", ref _actorid, 0);
            proc.Property("title", ref _title, string.Empty);
            proc.Property("description", ref _description, string.Empty);
            proc.Property("titleResourceId", ref _titleResourceId, string.Empty);
            proc.Property("sendItemResourceId", ref _sendItemResourceId, string.Empty);
            proc.Property("exchangeSendItemId", ref _exchangeSendItemId, 0);
            proc.Property("exchangeSendItemCount", ref _exchangeSendItemCount, 0);
            proc.Property("saleCount", ref _saleCount, 0);
            proc.Property("startDate", ref _startdate, default(DateTime));
            // endDate is bound twice: once as a string (empty when absent) and once as a DateTime,
            // so both the raw text and the parsed value are available.
            proc.Property("endDate", ref _enddatestr, string.Empty);
            proc.Property("endDate", ref _enddate, default(DateTime));
            // Nested object parsed as RewardData with this item as parent.
            proc.DataProperty("reward", ref _reward, this);
            proc.Property("buyCount", ref _buyocunt, 0);
            proc.Property("userEexchangeTargetItemCount", ref _havecount, 0);

        }
    }

    /// <summary>
    /// Describes what an exchange grants; strings default to empty and numbers to 0 when keys are
    /// absent.
    /// </summary>
    public class RewardData : JWData
    {
        private string _contetntkind;
        private int _contentid;
        private string _resourceid;
        private string _rname;
        private string _summary;
        private int _num;

        public RewardData()
        {

        }

        public string contetntkind
        {
            get { return _contetntkind; }
        }
        public int contentid
        {
            get { return _contentid; }
        }
        public string resourceid
        {
            get { return _resourceid; }
        }
        public string rname
        {
            get { return _rname; }
        }
        public string summary
        {
            get { return _summary; }
        }
        public int num
        {
            get { return _num; }
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("contentKind", ref _contetntkind, string.Empty);
            proc.Property("contentId", ref _contentid, 0);
            proc.Property("resourceId", ref _resourceid, string.Empty);
            proc.Property("name", ref _rname, string.Empty);
            proc.Property("summary", ref _summary, string.Empty);
            proc.Property("num", ref _num, 0);
        }
    }

    /// <summary>
    /// Immutable pair of the medal count when the dialog opens and the selected row; the
    /// confirmation dialog computes medals after purchase from it.
    /// </summary>
    public class DialogSetUpData
    {

        public DialogSetUpData(int medal, ListItemInfo info)
        {
            _currentmedal = medal;
            _selectiteminfo = info;
        }

        private int _currentmedal;
        private ListItemInfo _selectiteminfo;

        public int currentmedal
        {
            get { return _currentmedal; }
        }

        public ListItemInfo selectiteminfo
        {
            get { return _selectiteminfo; }
        }
    }

    /// <summary>
    /// Row data for the trade list. itemid and havecount are public fields; the rest go through
    /// properties, and the tradeable flag is read-only outside SetTradeable.
    /// </summary>
    public class ListItemInfo : MUUIListItemView.Info
    {
        private string _itemname;

        public int itemid;
        private string _itemdetail;
        private string _limitstr;
        private DateTime _tradelimit;
        private int _itemvalue;
        private int _itemcount;
        public int havecount;

        private int _buycount;
        private Sprite _itemicon;
        private bool _istradeable;
        private int _actorid;

        public ListItemInfo()
        {

        }

        public string itemname
        {
            get { return _itemname; }
            set { _itemname = value; }
        }
        public string itemdetail
        {
            get { return _itemdetail; }
            set { _itemdetail = value; }
        }

        public DateTime tradelimit
        {
            get { return _tradelimit; }
            set { _tradelimit = value; }
        }
        /// <summary>
        /// True when limitstr is non-empty; limitstr must be set first, since Length on null
        /// throws.
        /// </summary>
        public bool islimit
        {
            get
            {
                if (_limitstr.Length == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public string limitstr
        {
            get { return _limitstr; }
            set { _limitstr = value; }
        }

        public int actorid
        {
            get { return _actorid; }
            set { _actorid = value; }
        }

        public int itemvalue
        {
            get { return _itemvalue; }
            set { _itemvalue = value; }
        }
        public int itemcount
        {
            get { return _itemcount; }
            set { _itemcount = value; }
        }
        public int buycount
        {
            get { return _buycount; }
            set { _buycount = value; }
        }
        public Sprite itemicon
        {
            get { return _itemicon; }
            set { _itemicon = value; }
        }
        public string tradelimittext
        {
            get
            {
                if (!islimit)
                {
                    return "無期限";
                }
                else
                {
                    // Joins year, month and day with the Japanese date markers, then appends
                    // ToShortTimeString (culture-dependent) and the until suffix.
                    return _tradelimit.Year + "年" + _tradelimit.Month + "月" + _tradelimit.Day + "日" + _tradelimit.ToShortTimeString() + "まで";
                }
            }
        }
        public bool istradeable
        {
            get
            {
                return _istradeable;
            }
        }

        /// <summary>
        /// Not tradeable when the price exceeds the medals held or when no stock is left. With
        /// price 50 and 40 medals the result is false, while a price equal to the medals held is
        /// tradeable. itemcount 3 with buycount 3 also gives false.
        /// </summary>
        public void SetTradeable(int medalcount)
        {
            if (this.itemvalue > medalcount)
            {
                _istradeable = false;
            }
            else if (this.itemcount - this.buycount == 0)
            {
                _istradeable = false;
            }
            else
            {
                _istradeable = true;
            }
        }
    }
}
