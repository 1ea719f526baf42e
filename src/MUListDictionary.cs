/*
 * Keeps values in an insertion-ordered list alongside a key lookup, so enumeration and integer
 * indexing follow the order of addition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// 複数の東で情報を保管するためのユーティリティクラスです.
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUListDictionary<K, T> : IEnumerable<T>
{
	private List<T>				_list		= new List<T>();
	private Dictionary<K, T>	_dictionary	= new Dictionary<K, T>();
	
	// IEnumerable
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	public IEnumerator<T> GetEnumerator()
	{
		foreach( var data in _list )
		{
			yield return data;
		}
	}
	
	// this
	public T this[int index] { get { return _list[index]; } }
	
	// ContainsKey
	public bool ContainsKey(K key)
	{
		return _dictionary.ContainsKey(key);
	}
		
	// TryGetValue
	public bool TryGetValue(K key, out T value)
	{
		return _dictionary.TryGetValue(key, out value);
	}
	
	// Add
	public void Add(K key, T value) { _list.Add(value); _dictionary.Add(key, value); }
	/// <summary>
	/// The value goes into the list only when the dictionary's SafeAdd reports success.
	/// </summary>
	public void SafeAdd(K key, T value) { if(_dictionary.SafeAdd(key, value)) { _list.Add(value); } }
	
	// Remove
	public bool Remove(K key, T value)
	{
		// The key is removed only if the value was found in the list; List.Remove deletes the
		// first equal value.
		return _list.Remove(value) && _dictionary.Remove(key);
	}

	// Count
	public int Count { get { return _list.Count; } }
}
