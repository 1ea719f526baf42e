/*
 * Two-level dictionary: groups by key, each holding its own key-to-value dictionary. Add creates
 * groups on demand. Remove leaves emptied groups in place, so Count can exceed the number of
 * non-empty groups.
 */
using System.Collections.Generic;

namespace PRITALIX
{
	/// <summary>
	/// Values by group key, then by key within the group.
	/// </summary>
	public class GroupDictionary<T> : Dictionary<string, Dictionary<string, T>>
	{
		public struct Key
		{
			public string key;
			public string groupKey;
		}

		public int TotalCount
		{
			get
			{
				int count = 0;
				foreach (var group in Values)
				{
					count += group.Count;
				}
				return count;
			}
		}

		public IEnumerable<T> AllValues
		{
			get
			{
				// Walks every group lazily; changing the dictionary while enumerating throws.
				foreach (var group in Values)
				{
					foreach (var value in group.Values)
					{
						yield return value;
					}
				}
			}
		}

		public bool TryGetValue(string groupKey, string key, out T value)
		{
			Dictionary<string, T> group;
			if (TryGetValue(groupKey, out group))
			{
				return group.TryGetValue(key, out value);
			}
			value = default(T);
			return false;
		}

		public void Add(string groupKey, string key, T value)
		{
			Dictionary<string, T> group;
			if (!TryGetValue(groupKey, out group))
			{
				group = new Dictionary<string, T>();
				Add(groupKey, group);
			}
			// Dictionary.Add throws if the key already exists in this group.
			group.Add(key, value);
		}

		public bool Remove(string groupKey, string key)
		{
			Dictionary<string, T> group;
			return TryGetValue(groupKey, out group) && group.Remove(key);
		}
	}
}
