/*
 * Stores several values per key. A dictionary maps each key to a slot index in a list of value
 * lists, so values can be reached both by key and by slot position.
 */
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// key と複数の value を格納するためのデータ構造出す.
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUKeyValues<K, V>
{
	private List<List<V>>		_values		= new List<List<V>>	();
	/// <summary>
	/// Maps each key to its position in _values.
	/// </summary>
	private Dictionary<K, int>	_dictionary	= new Dictionary<K, int>();
	
	// GetEnumerator
	public IEnumerator<KeyValuePair<K, List<V>>> GetEnumerator()
	{
		foreach(var pair in _dictionary)
		{
			// Pairs come out in dictionary order, each with the key's whole live value list.
			yield return new KeyValuePair<K, List<V>>(pair.Key, _values[pair.Value]);
		}
	}
	
	// this
	public List<V> this[int index] { get { return _values[index]; } }

	// ContainsKey
	public bool ContainsKey(K key)
	{
		return _dictionary.ContainsKey(key);
	}
		
	// TryGetValue
	public bool TryGetValue(K key, out List<V> value)
	{
		int index;
		if(_dictionary.TryGetValue(key, out index))
		{
			value = _values[index];
			return true;
		}
		else
		{
			value	= null;
			return false;
		}
	}
	public bool TryGetIndex(K key, out int value)
	{
		return _dictionary.TryGetValue(key, out value);
	}
	
	// Add
	public void Add(K key, V value)
	{
		int index;
		List<V> list;
		
		if(!_dictionary.TryGetValue(key, out index))
		{
			// A new key takes the next slot; for example, the third distinct key gets index 2.
			index = _values.Count;

			_dictionary.Add(key, index);
			
			list = new List<V>();
			_values.Add(list);
		}
		else
		{
			list = _values[index];
		}
			
		list.Add(value);
	}

	// Remove
	public bool Remove(K key, V value)
	{
		int index;
		if(_dictionary.TryGetValue(key, out index))
		{
			var values = _values[index];
			bool result = values.Remove(value);
			// The key is dropped once its list is empty, but the empty list stays in _values, so
			// Count and the other indexes do not change.
			if(values.Count == 0)
			{
				_dictionary.Remove(key);
			}
			return result;
		}
		return false;
	}
	public bool Remove(K key)
	{
		int index;
		if(_dictionary.TryGetValue(key, out index))
		{
			// Deleting a slot shifts later slots down. For example, when index 1 of 3 is removed,
			// the key that was at index 2 now maps to 1.
			_values.RemoveAt(index);
			var shifted = new List<K>();
			// Keys are collected first because a dictionary cannot be changed while it is being
			// enumerated.
			foreach(var pair in _dictionary) { if(pair.Value > index) { shifted.Add(pair.Key); } }
			foreach(var shiftedKey in shifted) { _dictionary[shiftedKey]--; }
			return _dictionary.Remove(key);
		}
		return false;
	}
	
	// Count
	public int Count { get { return _values.Count; } }
}
