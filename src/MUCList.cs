/*
 * Doubly linked list in which each node records its owning list, so a node can sit in at most one
 * list at a time. Item's static methods do all the linking and unlinking, and the list's own
 * methods keep the count. Add appends at the tail, Remove unlinks any member node, and PopFirst
 * removes the head. A removed node can be appended to another list, which is how nodes move
 * between lists.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// 双方向リストです.
/// 要素の追加は Add() で最後に要素を追加します。
/// 要素の取り出しは PopFirst() または Remove() を使います。
/// MUCList.Item に型の縛りはありません。
/// 内部は、対象の型で双方向リストになっています。
/// 
///		例：
///			var list = new MUCList<GameObject>();
///			var item = list.Add(gameObject);
///			list.Remove(item);
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUCList<T>
{
	/// <summary>
	/// A node holding a value and its links. Its constructors are private, so nodes are made only
	/// through Add.
	/// </summary>
	public class Item
	{
		/// <summary>
		/// Null while the node belongs to no list; Add and Remove check it to reject nodes in the
		/// wrong state.
		/// </summary>
		private MUCList<T>		_parent;
		private MUCList<T>.Item	_prev;
		private MUCList<T>.Item	_next;
		private T				_value;

		private Item() { }
		private Item( T value_ )
		{
			_value = value_;
		}

		public T value { get { return _value; } set { _value = value; } }

		public static MUCList<T>.Item Add( MUCList<T> parent, T value )
		{
			return Add(parent, new MUCList<T>.Item(value));
		}
		public static MUCList<T>.Item Add( MUCList<T> parent,  MUCList<T>.Item item )
		{
			// A node already in a list is refused with an error log and a null result.
			if( item._parent != null )
			{
				Debug.LogErrorFormat ( "{0} is affiliation.".ToLog (), item.value.ToString() );
				return null;
			}

			// In an empty list the new node becomes both first and last.
			if( parent._first == null )
			{
				parent._first			= parent._last = item;
			}
			else
			{
				parent._last._next		= item;
				item._prev			= parent._last;
				parent._last			= item;
			}
			
			item._parent	= parent;

			return item;
		}
		public static MUCList<T>.Item Remove( MUCList<T> parent, MUCList<T>.Item item )
		{
			// Nodes that belong to another list, or to none, are refused with an error log and a
			// null result.
			if( item._parent != parent )
			{
				Debug.LogErrorFormat ( "{0} is independent.".ToLog (), item.value.ToString() );
				return null;
			}

			// Head and tail are updated first, while the node's own _prev and _next still point at
			// its neighbours.
			if( parent._last == item )
			{
				parent._last	= item._prev;
			}
			if( parent._first == item )
			{
				parent._first	= item._next;
			}

			// Joins the neighbours to each other and clears the node's links and owner, so it can
			// be added again.
			item.Remove ();

			return item;
		}
		
		private void Remove()
		{
			if(_next != null)
			{
				_next._prev			= _prev;
			}
			if(_prev != null)
			{
				_prev._next			= _next;
			}
			_prev = _next = null;
			_parent = null;
		}


		public bool IsEqualParent(MUCList<T> parent) { return _parent == parent; }

		public void Dump(string header)
		{
			string log = header;
			MUCList<T>.Item item = this;
			int count = 0;
			// Walks forward from this node for at most 100 nodes. Each value's name comes from
			// casting it to UnityEngine.Object, and reaching 100 nodes is logged as an error.
			for(;count < 100 && item != null;item = item._next, count++)
			{
				UnityEngine.Object obj = item.value as UnityEngine.Object;
				log = log + obj.name + ",";
			}
			if(count == 100)
			{
				Debug.LogErrorFormat(log);
			}
			else
			{
				Debug.LogFormat(log);
			}
		}
	}

	private MUCList<T>.Item _first;
	private MUCList<T>.Item _last;

	private int _count;
	public MUCList<T>.Item	first	{ get { return _first; } }
	public int				count	{ get { return _count; } }

	/// <summary>
	/// Wraps the value in a new node, appends it and returns that node.
	/// </summary>
	public MUCList<T>.Item Add(T value)
	{
		_count++;

		var result = MUCList<T>.Item.Add(this, value);

		return result;
	}

	/// <summary>
	/// Appends an existing detached node, for example one just removed from another list.
	/// </summary>
	public MUCList<T>.Item Add(MUCList<T>.Item item)
	{
		_count++;

		MUCList<T>.Item.Add(this, item);

		return item;
	}
	
	public MUCList<T>.Item Remove(MUCList<T>.Item item)
	{
		_count--;

		item = MUCList<T>.Item.Remove(this, item);

		return item;
	}

	public MUCList<T>.Item PopFirst()
	{
		// Returns null when the list is empty.
		return (_first != null) ? Remove(_first) : null;
	}

	public void Clear()
	{
		// Only the count, head and tail are reset; the nodes themselves are not touched.
		_count		= 0;
		_first		= _last		= null;
	}

}
