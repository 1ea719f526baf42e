/*
 * Multi-value dictionary that maps each key to a List<V> and keeps a running count of all values
 * across keys. Lists are created on the first Add for a key and removed once they empty, so no
 * stored list is ever empty. Enumeration flattens the data into one pair per value.
 */
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// 辞書で１つの値しか保管出来ないのを回避するために
/// リストに複数の値を保持するだけの実装です.

///	例:
///		var dictionary = new MUMultiDictionary<int, int>();
///		dictionary.Add(0, 10);
///		dictionary.Add(0, 20);
///		dictionary.Add(0, 30);
///		foreach(var pair in dictionary)
///		{
///			Debug.Log(pair.Key + ":" + pair.Value);
///
///			// と実行すると、以下が出力される。
///			//   0:10
///			//   0:20
///			//   0:30
///		}
///		
///		// TryGetValue(key, out List<V>) はリスト全体を返します。
///		// TryGetValue(key, out V) は List<V> の最初の要素を返します。
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUMultiDictionary<K, V>
{
	/// <summary>
	/// Counts values across all keys, not keys; Count returns it.
	/// </summary>
	int										_totalCount	= 0;
	Dictionary<K, List<V>>					_dictionary	= new Dictionary<K, List<V>>();
	
	public bool TryGetValue( K key, out V value )
	{
		List<V> list;
		if(_dictionary.TryGetValue(key, out list))
		{
			// Takes the first value added for the key; the list cannot be empty here.
			value = list[0];
			return true;
		}
		value = default(V);
		return false;
	}

	public bool TryGetValue( K key, out List<V> value )
	{
		// Returns the stored list itself, so changes made through it are not reflected in Count.
		if(_dictionary.TryGetValue(key, out value))
		{
			return true;
		}
		return false;
	}

	// Add
	public void Add( K key, V value )
	{
		List<V> list;
		if(!_dictionary.TryGetValue(key, out list))
		{
			list = new List<V>();
			
			_dictionary.Add(key, list);
		}
		
		list.Add(value);
		// Each Add counts one value, duplicates included; for example, three adds under key 0 give
		// Count 3.
		_totalCount++;
	}
	
	// Remove
	public bool Remove( K key )
	{
		List<V> list;
		if(_dictionary.TryGetValue(key, out list))
		{
			// Subtracts the key's whole list before dropping it.
			_totalCount -= list.Count;
			return _dictionary.Remove(key);
		}
		return false;
	}
	public bool Remove( K key, V value )
	{
		List<V> list;
		if(_dictionary.TryGetValue(key, out list))
		{
			// List.Remove deletes only the first equal value.
			bool result = list.Remove(value);
			if(result)
			{
				_totalCount--;
				if(list.Count == 0)
				{
					// An emptied list is dropped along with its key, which keeps the first-element
					// lookup valid.
					_dictionary.Remove(key);
				}
				return true;
			}
		}
		return false;
	}
	
	// ContainsKey
	public bool ContainsKey(K key) { return _dictionary.ContainsKey(key); }
	
	// IEnumerable
	public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
	{
		foreach( KeyValuePair<K, List<V>> pair in _dictionary )
		{
			foreach(V value in pair.Value)
			{
				// Values come out in insertion order within each key; key order follows the
				// dictionary.
				yield return new KeyValuePair<K, V>( pair.Key, value );
			}
		}
	}
	
	// Clear
	public void Clear()
	{
		_dictionary.Clear();
		_totalCount	= 0;
	}
	
	// Cout
	public int Count { get { return _totalCount; } }
}
