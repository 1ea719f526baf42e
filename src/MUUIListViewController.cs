/*
 * MonoBehaviour front for an MUUIListView. It pushes its serialized layout settings and item list
 * to the view through UpdateSettings, both in Awake and whenever scrollType, itemViewPrefab or the
 * item list is replaced. Item insert, add, remove and lookup calls go straight to the view. The
 * view's click and select events are re-raised as UnityEvents that can be wired in the inspector.
 * If no view is assigned, one is created on first access.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MUUIListViewController : MonoBehaviour
{
#pragma warning disable 0414

    /// <summary>
    /// A concrete Serializable subclass, because Unity serializes and shows in the inspector only
    /// non-generic UnityEvent types.
    /// </summary>
    [Serializable]
    public class OnClickEvent : UnityEngine.Events.UnityEvent<int> {}

    //--------------------------------------------------------------------------------
    // member variables

    [SerializeField]
    private MUUIListView _listView;

    [SerializeField]
    private MUUIListView.ScrollType _scrollType;
    
    [SerializeField]
    private GameObject _itemViewPrefab;

    [SerializeField]
    private Vector2 _padding = new Vector2(20f, 20f);

    [SerializeField]
    private Vector2 _spacing = new Vector2(0f, 0f);

    [SerializeField]
    private bool _multiColumn;

    /// <summary>
    /// Handed to the view on every UpdateSettings. The single-item edit methods below go through
    /// the view instead of this field.
    /// </summary>
    [SerializeField]
    private List<MUUIListItemView.Info> _itemInfos;

    /// <summary>
    /// Listeners receive only the clicked index; the item info from the view is not passed on.
    /// </summary>
    [SerializeField]
    public OnClickEvent onClickItem = new OnClickEvent();

    [SerializeField]
    public UnityEngine.Events.UnityEvent onSelectedItem;

    //--------------------------------------------------------------------------------
    // cache properties

    private MUUIListView listView {
        // When no view is assigned, one is added with transform.AddChild from "UI/MUUIListView"
        // and cached in the field, so later accesses reuse it.
        get {
            if (_listView == null) {
                _listView = transform.AddChild<MUUIListView>("UI/MUUIListView");
            }
            return _listView;
        }
    }

    public MUUIListView.ScrollType scrollType {
        get { return _scrollType; }
        // Each setter re-sends every setting and the item list, not just the changed value.
        set {
            _scrollType = value;
            UpdateSettings();
        }
    }

    public GameObject itemViewPrefab {
        get { return _itemViewPrefab; }
        set {
            _itemViewPrefab = value;
            UpdateSettings();
        }
    }

    public bool scrollEnabled {
        get { return listView.scrollEnabled; }
        set { listView.scrollEnabled = value; }
    }

    public List<MUUIListItemView.Info> itemInfos {
        get { return _itemInfos; }
    }

    public int itemInfosCount {
        get { return _itemInfos.Count; }
    }

    public int selectedIndex {
        get { return listView.selectedIndex; }
        set { listView.selectedIndex = value; }
    }

    public MUUIListItemView.Info selectedInfo {
        // Looked up in this controller's _itemInfos using the view's selectedIndex, not among the
        // view's own items.
        get { return _itemInfos.SafeGet(selectedIndex); }
    }

    //--------------------------------------------------------------------------------
    // override MonoBehaviour methods

    void Awake()
    {
        // Settings are pushed first, which also creates the view if needed, so the handlers attach
        // to a view that is already configured.
        UpdateSettings();

        listView.onClickItem += OnClickItem;
        listView.onSelectedItem += OnSelectedItem;
    }

    //--------------------------------------------------------------------------------
    // private methods

    private void UpdateSettings()
    {
        var listView = this.listView;
        if (listView != null) {
            // Sends scroll type, prefab, column mode, padding, spacing and items to the view in a
            // single call.
            listView.UpdateSettings(_scrollType, _itemViewPrefab, _multiColumn, _padding, _spacing, _itemInfos);
        }
    }
    
    //--------------------------------------------------------------------------------
    // public methods

    public void SetItemInfos(List<MUUIListItemView.Info> value)
    {
        _itemInfos = value;
        UpdateSettings();
    }
    
    public void SetItemInfos<T>(List<T> value) where T : MUUIListItemView.Info
    {
        // ConvertAll builds a new List of the base type, because List<T> cannot be used as
        // List<Info>. A list of 3 derived infos becomes a new 3-element list, so later changes to
        // the caller's list are not seen. A null argument stays null.
        _itemInfos = value != null ? value.ConvertAll(info => (MUUIListItemView.Info)info) : null;
        UpdateSettings();
    }

    public MUUIListItemView.Info GetItemInfo(int index)
    {
        var listView = this.listView;
        // Reads from the view, which may differ from _itemInfos after the insert, add and remove
        // calls below.
        return listView != null ? listView.GetItemInfo(index) : null;
    }
    
    public T GetItemInfo<T>(int index) where T : MUUIListItemView.Info
    {
        var listView = this.listView;
        return listView != null ? listView.GetItemInfo<T>(index) : null;
    }

    /// <summary>
    /// These edit methods change only the view's items and do not call UpdateSettings.
    /// </summary>
    public void InsertItemInfo(int index, MUUIListItemView.Info info)
    {
        var listView = this.listView;
        if (listView != null) {
            listView.InsertItemInfo(index, info);
        }
    }
    
    public void InsertItemInfos(int index, IEnumerable<MUUIListItemView.Info> infos)
    {
        var listView = this.listView;
        if (listView != null) {
            listView.InsertItemInfos(index, infos);
        }
    }
    
    public void AddItemInfo(MUUIListItemView.Info info)
    {
        var listView = this.listView;
        if (listView != null) {
            listView.AddItemInfo(info);
        }
    }

    public void AddItemInfos(IEnumerable<MUUIListItemView.Info> infos)
    {
        var listView = this.listView;
        if (listView != null) {
            listView.AddItemInfos(infos);
        }
    }

    public void InsertItemInfo<T>(int index, T info) where T : MUUIListItemView.Info
    {
        var listView = this.listView;
        if (listView != null) {
            listView.InsertItemInfo<T>(index, info);
        }
    }
    
    public void InsertItemInfos<T>(int index, IEnumerable<T> infos) where T : MUUIListItemView.Info
    {
        var listView = this.listView;
        if (listView != null) {
            listView.InsertItemInfos<T>(index, infos);
        }
    }
    
    public void AddItemInfo<T>(T info) where T : MUUIListItemView.Info
    {
        var listView = this.listView;
        if (listView != null) {
            listView.AddItemInfo<T>(info);
        }
    }
    
    public void AddItemInfos<T>(IEnumerable<T> infos) where T : MUUIListItemView.Info
    {
        var listView = this.listView;
        if (listView != null) {
            listView.AddItemInfos<T>(infos);
        }
    }

    public void RemoveItemInfo(int index)
    {
        var listView = this.listView;
        if (listView != null) {
            listView.RemoveItemInfo(index);
        }
    }
    
    public void RemoveItemInfos(int index, int count)
    {
        var listView = this.listView;
        if (listView != null) {
            listView.RemoveItemInfos(index, count);
        }
    }

    public void ClearItemInfos()
    {
        var listView = this.listView;
        if (listView != null) {
            listView.ClearItemInfos();
        }
    }

    public void RefreshItemInfos()
    {
        var listView = this.listView;
        if (listView != null) {
            listView.RefreshItemInfos();
        }
    }

    /// <summary>
    /// Reduces the view's (index, info) pair to just the index for the serializable event.
    /// </summary>
    private void OnClickItem(int index, MUUIListItemView.Info info)
    {
        onClickItem.Invoke(index);
    }

    private void OnSelectedItem(int index, MUUIListItemView.Info info)
    {
        // The event carries no arguments, so listeners read selectedIndex or selectedInfo
        // themselves.
        onSelectedItem.Invoke();
    }

#pragma warning restore 0414
}
