/*
 * Tables of enum values that can be looked up by string key or by integer value, each with a
 * display name. The constructor fills three dictionaries from the same infos. Lookups give null or
 * an empty name rather than throwing.
 */
using System;
using System.Collections.Generic;

namespace PRITALIX
{
	/// <summary>
	/// One enum value with its lookup key and display name.
	/// </summary>
	public class EnumInfoWithKey<T>
	{
		private readonly T _value;
		private readonly string _key;
		private readonly string _name;

		public EnumInfoWithKey(T value, string key, string name)
		{
			_value = value;
			_key = key;
			_name = name;
		}

		public T value { get { return _value; } }
		public string key { get { return _key; } }
		public string name { get { return _name; } }
		/// <summary>
		/// Convert.ToInt32 works on a boxed enum and gives its underlying number.
		/// </summary>
		public int intValue { get { return Convert.ToInt32(_value); } }
	}

	/// <summary>
	/// Enum infos found by key or by integer value; unknown lookups give null.
	/// </summary>
	public class EnumInfosWithKey<T>
	{
		private readonly Dictionary<string, EnumInfoWithKey<T>> _keys = new Dictionary<string, EnumInfoWithKey<T>>();
		private readonly Dictionary<int, EnumInfoWithKey<T>> _values = new Dictionary<int, EnumInfoWithKey<T>>();
		private readonly Dictionary<string, T> _valueDictionary = new Dictionary<string, T>();

		public EnumInfosWithKey(params EnumInfoWithKey<T>[] infos)
		{
			foreach (var info in infos)
			{
				// A later info with a repeated key or value overwrites the earlier one instead of
				// throwing.
				_keys[info.key] = info;
				_values[info.intValue] = info;
				_valueDictionary[info.key] = info.value;
			}
		}

		public EnumInfoWithKey<T> this[string key]
		{
			get
			{
				EnumInfoWithKey<T> info;
				// A null key gives null here instead of the exception Dictionary would throw.
				return key != null && _keys.TryGetValue(key, out info) ? info : null;
			}
		}

		public EnumInfoWithKey<T> this[int value]
		{
			get
			{
				EnumInfoWithKey<T> info;
				return _values.TryGetValue(value, out info) ? info : null;
			}
		}

		/// <summary>
		/// Has the string-to-value shape that ValueFromStringProperty takes.
		/// </summary>
		public Dictionary<string, T> valueDictionary { get { return _valueDictionary; } }

		public bool TryGetInfo(string key, out EnumInfoWithKey<T> info)
		{
			info = this[key];
			return info != null;
		}

		public string GetName(int value)
		{
			var info = this[value];
			return info != null ? info.name : string.Empty;
		}

		public string GetName(T value)
		{
			return GetName(Convert.ToInt32(value));
		}
	}
}
