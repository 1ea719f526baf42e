/*
 * Scroll list that instantiates one row prefab per info inside the content rect, lays the rows out
 * by hand, then sizes the content to fit. Every add, insert, remove or clear rebuilds all rows,
 * and the selection is an index pushed to each row through Setup. A row click sets the selection,
 * which raises onSelectedItem, and then raises onClickItem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 行のプレハブをinfoの数だけ並べるスクロールリスト. 行の押下で選択し、クリックと選択を通知する.
/// </summary>
public class MUUIListView : MonoBehaviour
{
	public enum ScrollType
	{
		Vertical,
		Horizontal,
	}

	public delegate void ItemAction(int index, MUUIListItemView.Info info);

	public event ItemAction onClickItem;
	public event ItemAction onSelectedItem;

	[SerializeField]
	private ScrollRect _scrollRect;
	[SerializeField]
	private RectTransform _content;

	private ScrollType _scrollType;
	private GameObject _itemViewPrefab;
	private bool _multiColumn;
	private Vector2 _padding;
	private Vector2 _spacing;
	private List<MUUIListItemView.Info> _itemInfos = new List<MUUIListItemView.Info>();
	private List<MUUIListItemView> _itemViews = new List<MUUIListItemView>();
	private int _selectedIndex = -1;

	public bool scrollEnabled
	{
		get { return _scrollRect.enabled; }
		set { _scrollRect.enabled = value; }
	}

	public int selectedIndex
	{
		get { return _selectedIndex; }
		set
		{
			// There is no range check; -1 means none, and every assignment re-runs Setup on all
			// rows and raises onSelectedItem, even for an unchanged index.
			_selectedIndex = value;
			for (int i = 0; i < _itemViews.Count; i++)
			{
				_itemViews[i].Setup(this, i, _itemInfos[i], i == _selectedIndex);
			}
			if (onSelectedItem != null)
			{
				onSelectedItem(_selectedIndex, GetItemInfo(_selectedIndex));
			}
		}
	}

	public void UpdateSettings(ScrollType scrollType, GameObject itemViewPrefab, bool multiColumn, Vector2 padding, Vector2 spacing, List<MUUIListItemView.Info> infos)
	{
		_scrollType = scrollType;
		_itemViewPrefab = itemViewPrefab;
		_multiColumn = multiColumn;
		_padding = padding;
		_spacing = spacing;
		_scrollRect.vertical = scrollType == ScrollType.Vertical;
		_scrollRect.horizontal = scrollType == ScrollType.Horizontal;
		// Rows are built only from here on, since RefreshItemInfos returns early while no prefab
		// is set.
		SetItemInfos(infos);
	}

	public void SetItemInfos(List<MUUIListItemView.Info> infos)
	{
		// The caller's list is kept, not copied, so the add and remove methods below change it as
		// well.
		_itemInfos = infos ?? new List<MUUIListItemView.Info>();
		RefreshItemInfos();
	}

	public MUUIListItemView.Info GetItemInfo(int index)
	{
		return _itemInfos.SafeGet(index);
	}

	public T GetItemInfo<T>(int index) where T : MUUIListItemView.Info
	{
		return GetItemInfo(index) as T;
	}

	public void InsertItemInfo(int index, MUUIListItemView.Info info)
	{
		_itemInfos.Insert(index, info);
		RefreshItemInfos();
	}

	public void InsertItemInfos(int index, IEnumerable<MUUIListItemView.Info> infos)
	{
		_itemInfos.InsertRange(index, infos);
		RefreshItemInfos();
	}

	public void AddItemInfo(MUUIListItemView.Info info)
	{
		_itemInfos.Add(info);
		RefreshItemInfos();
	}

	public void AddItemInfos(IEnumerable<MUUIListItemView.Info> infos)
	{
		_itemInfos.AddRange(infos);
		RefreshItemInfos();
	}

	public void InsertItemInfo<T>(int index, T info) where T : MUUIListItemView.Info
	{
		InsertItemInfo(index, (MUUIListItemView.Info)info);
	}

	public void InsertItemInfos<T>(int index, IEnumerable<T> infos) where T : MUUIListItemView.Info
	{
		// IEnumerable is covariant, so this cast is valid for any T derived from Info.
		InsertItemInfos(index, (IEnumerable<MUUIListItemView.Info>)infos);
	}

	public void AddItemInfo<T>(T info) where T : MUUIListItemView.Info
	{
		AddItemInfo((MUUIListItemView.Info)info);
	}

	public void AddItemInfos<T>(IEnumerable<T> infos) where T : MUUIListItemView.Info
	{
		AddItemInfos((IEnumerable<MUUIListItemView.Info>)infos);
	}

	public void RemoveItemInfo(int index)
	{
		_itemInfos.RemoveAt(index);
		RefreshItemInfos();
	}

	public void RemoveItemInfos(int index, int count)
	{
		_itemInfos.RemoveRange(index, count);
		RefreshItemInfos();
	}

	public void ClearItemInfos()
	{
		_itemInfos.Clear();
		RefreshItemInfos();
	}

	/// <summary>
	/// 行を作り直して並べる.
	/// </summary>
	public void RefreshItemInfos()
	{
		foreach (var view in _itemViews)
		{
			view.SetActive(false);
			Destroy(view.gameObject);
		}
		_itemViews.Clear();
		// A selection past the new end is dropped without raising onSelectedItem.
		if (_selectedIndex >= _itemInfos.Count)
		{
			_selectedIndex = -1;
		}
		if (_itemViewPrefab == null)
		{
			return;
		}

		float along = _scrollType == ScrollType.Vertical ? _padding.y : _padding.x;
		float across = 0f;
		float lineSize = 0f;
		for (int i = 0; i < _itemInfos.Count; i++)
		{
			var view = _content.AddChild<MUUIListItemView>(_itemViewPrefab);
			// sizeDelta equals the row size only when the prefab's anchors meet at one point.
			var size = ((RectTransform)view.transform).sizeDelta;
			if (_scrollType == ScrollType.Vertical)
			{
				// Wraps when the row already holds an item and this one would pass the right
				// padding. With content width 320, padding x 10, items 100 wide and spacing 5, the
				// third item needs 10 + 210 + 100 = 320 > 310, so two fit per row.
				if (_multiColumn && across > 0f && _padding.x + across + size.x > _content.rect.width - _padding.x)
				{
					along += lineSize + _spacing.y;
					across = 0f;
					lineSize = 0f;
				}
				view.transform.localPosition = new Vector3(_padding.x + across + size.x * 0.5f, -(along + size.y * 0.5f), 0f);
				lineSize = Mathf.Max(lineSize, size.y);
				if (_multiColumn)
				{
					across += size.x + _spacing.x;
				}
				else
				{
					// In a single column with padding y 20, spacing 5 and two rows 100 tall, the
					// centres fall at -70 and -175 and the content height is 20 + 105 + 105 + 20 =
					// 250, with the trailing spacing included.
					along += size.y + _spacing.y;
					lineSize = 0f;
				}
			}
			else
			{
				// Horizontal lists are a single row; _multiColumn is ignored and lineSize stays 0.
				view.transform.localPosition = new Vector3(along + size.x * 0.5f, -(_padding.y + size.y * 0.5f), 0f);
				along += size.x + _spacing.x;
			}
			view.Setup(this, i, _itemInfos[i], i == _selectedIndex);
			_itemViews.Add(view);
		}
		// In multi-column mode, this adds the height of the last wrapped row, then the far
		// padding.
		along += lineSize + (_scrollType == ScrollType.Vertical ? _padding.y : _padding.x);
		if (_scrollType == ScrollType.Vertical)
		{
			_content.SetHeight(along);
		}
		else
		{
			_content.SetWidth(along);
		}
	}

	internal void OnClickItemView(int index)
	{
		// The selection is set first, so onSelectedItem fires before onClickItem.
		selectedIndex = index;
		if (onClickItem != null)
		{
			onClickItem(index, GetItemInfo(index));
		}
	}
}
