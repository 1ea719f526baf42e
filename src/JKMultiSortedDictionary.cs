/*
 * Multimap that keeps any number of values per key, with keys in SortedDictionary order. Each key
 * owns a List of its values in insertion order. Add creates that list on first use, and
 * Remove(key, value) drops it once it is empty, so no key is left with an empty list. Every
 * mutating method adjusts _totalCount, which makes Count the number of values rather than keys.
 */
using System.Collections.Generic;
public class JKMultiSortedDictionary<K, V>
{
	public class ValueCollection
	{
		private SortedDictionary<K, List<V>> _dictionary;

		public ValueCollection(SortedDictionary<K, List<V>> dictionary)
		{
			_dictionary = dictionary;
		}

		public IEnumerator<V> GetEnumerator()
		{
			foreach (List<V> value in _dictionary.Values)
			{
				foreach (V item in value)
				{
					yield return item;
				}
			}
		}
	}

	private int _totalCount = 0;
	private SortedDictionary<K, List<V>> _dictionary = new SortedDictionary<K, List<V>>();

	public bool TryGetValue(K key, out V value)
	{
		List<V> list;
		if (_dictionary.TryGetValue(key, out list))
		{
			// Gives the earliest value still stored for the key; stored lists are never empty, so
			// index 0 exists.
			value = list[0];
			return true;
		}
		value = default(V);
		return false;
	}

	/// <summary>
	/// Returns the internal list itself; adding or removing through it bypasses _totalCount, so
	/// Count would no longer match.
	/// </summary>
	public bool TryGetValue(K key, out List<V> value)
	{
		if (_dictionary.TryGetValue(key, out value))
		{
			return true;
		}
		return false;
	}

	public void Add(K key, V value)
	{
		List<V> list;
		if (!_dictionary.TryGetValue(key, out list))
		{
			list = new List<V>();
			_dictionary.Add(key, list);
		}
		list.Add(value);
		++_totalCount;
	}

	public bool Remove(K key)
	{
		List<V> list;
		if (_dictionary.TryGetValue(key, out list))
		{
			_totalCount -= list.Count;
			return _dictionary.Remove(key);
		}
		return false;
	}

	public bool Remove(K key, V value)
	{
		List<V> list;
		if (_dictionary.TryGetValue(key, out list))
		{
			bool result = list.Remove(value);
			if (result)
			{
				--_totalCount;

				if (list.Count == 0)
				{
					_dictionary.Remove(key);
				}

				return true;
			}
		}
		return false;
	}

	public bool ContainsKey(K key)
	{
		return _dictionary.ContainsKey(key);
	}

	/// <summary>
	/// Yields one pair per value, ordered by key and then by insertion: Add(2,"a"), Add(1,"b"),
	/// Add(2,"c") yields (1,b), (2,a), (2,c).
	/// </summary>
	public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
	{
		foreach (KeyValuePair<K, List<V>> pair in _dictionary)
		{
			foreach (V v in pair.Value)
			{
				yield return new KeyValuePair<K, V>(pair.Key, v);
			}
		}
	}

	public ValueCollection Values
	{
		get { return new ValueCollection(_dictionary); }
	}

	public void Clear()
	{
		_dictionary.Clear();
		_totalCount = 0;
	}

	public int Count
	{
		get { return _totalCount; }
	}
}
