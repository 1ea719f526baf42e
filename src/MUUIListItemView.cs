/*
 * One row of MUUIListView: the list calls Setup with index, info and selected flag, the row
 * redraws through the virtual UpdateStatus, and its button's clicks go back to the list with the
 * stored index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MUUIListViewの一行. 行の情報と選択状態を受け取り、UpdateStatusで表示に反映する.
/// </summary>
public class MUUIListItemView : MonoBehaviour
{
	/// <summary>
	/// 行の情報.
	/// </summary>
	[Serializable]
	public class Info : PRITALIX.JWData
	{
		[SerializeField]
		protected string _text;

		public Info()
		{
		}

		public Info(string text_)
		{
			_text = text_;
		}

		public string text
		{
			get { return _text; }
			set { _text = value; }
		}
	}

	[SerializeField]
	protected Text _label;
	[SerializeField]
	protected Button _button;

	private MUUIListView _listView;
	private int _index;
	private Info _info;
	private bool _selected;

	public Info info
	{
		get { return _info; }
	}

	public bool selected
	{
		get { return _selected; }
	}

	public virtual void UpdateStatus()
	{
		if (_label != null && _info != null)
		{
			_label.text = _info.text;
		}
	}

	internal void Setup(MUUIListView listView, int index, Info info, bool selected)
	{
		if (_listView == null && _button != null)
		{
			// The listener is added only on the first Setup with a list view, since MUUIListView
			// re-runs Setup on every row whenever the selection changes.
			_button.onClick.AddListener(OnClick);
		}
		_listView = listView;
		_index = index;
		_info = info;
		_selected = selected;
		UpdateStatus();
	}

	private void OnClick()
	{
		if (_listView != null)
		{
			_listView.OnClickItemView(_index);
		}
	}
}
