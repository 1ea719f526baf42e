/*
 * Keeps values both in insertion order, for the indexer and foreach, and by key. Add writes to
 * both collections, the list first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JKListDictionary<K,T>
{
	private List<T> 		_list = new List<T> ();
	private Dictionary<K,T>	_dictionary = new Dictionary<K, T>();

	public IEnumerator<T> GetEnumerator ()
	{
		foreach (T data in _list) {
			yield return data;
		}
	}

	public T this[int index] { 
		get {
			return _list[index];
		}
	}

	public bool ContainsKey ( K key )
	{
		return _dictionary.ContainsKey (key);
	}

	public bool TryGetValue(K key, out T value)
	{
		return _dictionary.TryGetValue (key, out value);
	}

	public void Add ( K key, T value )
	{
		_list.Add (value);
		_dictionary.Add (key, value);
	}

	public bool Remove (K key, T value)
	{
		// Short-circuits: if the value isn't in the list, the key stays in the dictionary.
		return _list.Remove (value) && _dictionary.Remove (key);
	}

	public int Count { get { return _list.Count; } }
}
