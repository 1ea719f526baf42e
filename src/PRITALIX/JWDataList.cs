/*
 * JWDataList reads and writes a JSON array of records and offers lookup by index and by id.
 * JWDataListDictionary keeps a parallel id dictionary, so id lookups are direct and each id
 * appears once. JWDataDictionary uses the same storage but maps to a JSON object keyed by id text.
 * Reading replaces the contents through the virtual Clear and Add, so each subclass's id rule also
 * applies to loaded data.
 */
using System.Collections;
using System.Collections.Generic;

namespace PRITALIX
{
	public interface JWDataCollectionReader<T> : IEnumerable<T> where T : JWData
	{
		int Count { get; }
		T At(int index);
		T AtId(int id);
	}

	/// <summary>
	/// A JSON array of JWData records.
	/// </summary>
	public class JWDataList<T> : JWData, JWDataCollectionReader<T> where T : JWData, new()
	{
		protected List<T> _list = new List<T>();

		public int Count { get { return _list.Count; } }

		public T this[int index] { get { return _list[index]; } }

		public T At(int index)
		{
			// An out-of-range index gives null, unlike the indexer above, which throws.
			return index >= 0 && index < _list.Count ? _list[index] : null;
		}

		public virtual T AtId(int id)
		{
			// Linear search; the first record with that id wins.
			return _list.Find(t => t.id == id);
		}

		public virtual void Add(T item)
		{
			_list.Add(item);
		}

		public void AddRange(IEnumerable<T> items)
		{
			if (items == null)
			{
				return;
			}
			foreach (T t in items)
			{
				Add(t);
			}
		}

		public virtual bool Remove(T item)
		{
			return _list.Remove(item);
		}

		public virtual void Clear()
		{
			_list.Clear();
		}


		public IEnumerator<T> GetEnumerator() { return _list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }

		public override bool ReadJsonObject(object jsonObject, JWData parent)
		{
			var list = ReadList<T>(jsonObject as IList, parent);
			if (list == null)
			{
				// Non-array input fails and leaves the current contents untouched.
				return false;
			}
			Clear();
			AddRange(list);
			return true;
		}

		internal override object ToJsonObject()
		{
			return WriteList(_list);
		}
	}

	/// <summary>
	/// A list that also finds its records by id; adding a record replaces the one with the same id.
	/// </summary>
	public class JWDataListDictionary<T> : JWDataList<T> where T : JWData, new()
	{
		private Dictionary<int, T> _dictionary = new Dictionary<int, T>();

		public bool ContainsId(int id)
		{
			return _dictionary.ContainsKey(id);
		}

		public override T AtId(int id)
		{
			T t;
			return _dictionary.TryGetValue(id, out t) ? t : null;
		}

		public override void Add(T item)
		{
			T old;
			if (_dictionary.TryGetValue(item.id, out old))
			{
				// A record with the same id is replaced and the new one moves to the end: [A1, B2]
				// plus A1' gives [B2, A1'].
				_list.Remove(old);
			}
			_dictionary[item.id] = item;
			_list.Add(item);
		}

		public override bool Remove(T item)
		{
			T old;
			if (item == null || !_dictionary.TryGetValue(item.id, out old))
			{
				return false;
			}
			_dictionary.Remove(item.id);
			// Removes the stored record with item's id, which need not be item itself.
			return _list.Remove(old);
		}

		public override void Clear()
		{
			_dictionary.Clear();
			_list.Clear();
		}
	}

	/// <summary>
	/// Records keyed by id, as a JSON object whose keys are the ids.
	/// </summary>
	public class JWDataDictionary<T> : JWDataListDictionary<T> where T : JWData, new()
	{
		public override bool ReadJsonObject(object jsonObject, JWData parent)
		{
			var dictionary = jsonObject as IDictionary;
			if (dictionary == null)
			{
				return false;
			}
			Clear();
			// Object keys are ignored on read; each record's own id decides its slot, and later
			// duplicates replace earlier ones.
			AddRange(ReadList<T>(new ArrayList(dictionary.Values), parent));
			return true;
		}

		internal override object ToJsonObject()
		{
			var dictionary = new Dictionary<string, object>();
			foreach (T t in _list)
			{
				dictionary[t.id.ToString()] = t.ToJsonObject();
			}
			return dictionary;
		}
	}
}
