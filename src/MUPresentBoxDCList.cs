/*
 * Present-box list content and its row view. GetContent instantiates the list prefab, and
 * SetContent fills the list view, selects row 0 and records selected rows in selectedItem. Each
 * row, in UpdateStatus, shows an item's count, name, note, received date and optional expiry, and
 * runs the item's addItem callback the first time the last row is drawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Object = UnityEngine.Object;
using PRITALIX;

public class MUPresentBoxDCList : MUDialogContent
{
    [SerializeField]
    private MUUIListView _listView;

    private MUUIListItemView.Info _selectedItem;

    public static MUPresentBoxDCList GetContent()
    {
        // Instantiates the prefab at "Dialog/MUPresentBoxDCList" and returns its component.
        return UUMonoBehaviour.InstantiateAndGetComponent<MUPresentBoxDCList>("Dialog/MUPresentBoxDCList");
    }


    public MUUIListItemView.Info selectedItem
    {
        get { return _selectedItem; }
    }

    public void SetContent(List<MUUIListItemView.Info> itemInfos)
    {
        // Each SetContent call adds one more handler that stores the chosen row's info.
        _listView.onSelectedItem += (index, info) =>
        {
            _selectedItem = info;
        };


        _listView.SetItemInfos(itemInfos);
        _listView.selectedIndex = 0;

    }


    public void SetContent(List<MUHomePresentBoxListItemView.PresentItemInfo> itemList)
    {
        // Copies into a list of the base Info type, so PresentItemInfo entries are passed on
        // unchanged.
        SetContent(new List<MUUIListItemView.Info>(itemList));
    }
}



public class MUPresentBoxListView : MUUIListItemView
{
    [SerializeField]
    private MUItemIcon _icon;

    [SerializeField]
    private Image _itemicon;

    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _subject;

    [SerializeField]
    private Text _yyyytext;
    [SerializeField]
    private Text _mmddtext;
    [SerializeField]
    private Text _hhmmtext;

    [SerializeField]
    private Text _yyyytextli;
    [SerializeField]
    private Text _mmddtextli;
    [SerializeField]
    private Text _hhmmtextli;
    [SerializeField]
    private GameObject limitobject;
    [SerializeField]
    private Text emptytext;

    private ItemInfo data;
    
    [System.Serializable]
    public class ItemInfo : MUUIListItemView.Info
    {
        /// <summary>
        /// MUPresentJWData.PresentListResponceData
        /// </summary>
        private MUPresentJWData.PresentListResponceData _data;
        public MUPresentJWData.PresentListResponceData data;
        public Sprite image;
        public System.Action addItem;
        public bool islast;

     
    }
    /// <summary>
    /// PresentListItemStatus
    /// </summary>
    public override void UpdateStatus()
    {
        base.UpdateStatus();



        // Expects an ItemInfo; any other info leaves data null for the lines below.
        this.data = (info) as ItemInfo;//イテム判定
      

        this._icon.value ="×"+this.data.data.num;
        this._title.text = this.data.data.name;
        this._subject.text = this.data.data.note;
        // An item with no limit hides the expiry block and shows the no-limit text instead.
        if (this.data.data.islimit==false)
        {     
            limitobject.SetActive(false);
            emptytext.text = "無期限";
        }
        else
        {
           limitobject.SetActive(true);
           this._yyyytextli.text =this.data.data.expireDate.Year+"/";
           this._mmddtextli.text = this.data.data.expireDate.Month + "/" + this.data.data.expireDate.Day;
           this._hhmmtextli.text = this.data.data.expireDate.ToShortTimeString();
           emptytext.text = string.Empty;
        }
        // Dates show as "Year/", then "Month/Day" without zero padding, then the time in the
        // current culture's short time format.
        this._yyyytext.text = this.data.data.recievedDate.Year + "/";
        this._mmddtext.text = this.data.data.recievedDate.Month + "/" + this.data.data.recievedDate.Day;  
        this._hhmmtext.text = this.data.data.recievedDate.ToShortTimeString();
        this._icon.mainImage = this.data.image;
        // こちらはAddItemのみ処理
        if (this.data.islast == true)
        {
            this.data.islast = false;
            this.data.addItem();
        }

      
    }

  
}
