/*
 * Pulls typed values out of parsed JSON dictionaries using JWData's conversions. A missing key, a
 * null dictionary or a value that will not convert gives the default instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PRITALIX
{
	/// <summary>
	/// Reads values out of MiniJSON objects, giving a default for a missing key or a wrong type.
	/// </summary>
	public static class SafeValue
	{
		public static IDictionary AsDictionary(this object obj, IDictionary defaultValue = null)
		{
			return obj as IDictionary ?? defaultValue;
		}

		static object Get(IDictionary dictionary, string key, Type type)
		{
			return dictionary != null && dictionary.Contains(key) ? JWData.FromJsonValue(dictionary[key], type) : null;
		}

		public static int GetInt(IDictionary dictionary, string key, int defaultValue = 0)
		{
			// A numeric string such as "12" becomes 12, while "abc" gives defaultValue.
			return (int?)Get(dictionary, key, typeof(int)) ?? defaultValue;
		}

		public static string GetString(IDictionary dictionary, string key, string defaultValue = null)
		{
			return (string)Get(dictionary, key, typeof(string)) ?? defaultValue;
		}

		public static DateTime GetDateTime(IDictionary dictionary, string key)
		{
			return (DateTime?)Get(dictionary, key, typeof(DateTime)) ?? DateTime.MinValue;
		}

		public static IList GetList(IDictionary dictionary, string key)
		{
			// Never null: a missing or non-list value gives a new empty list.
			return (dictionary != null && dictionary.Contains(key) ? dictionary[key] as IList : null) ?? new List<object>();
		}
	}
}
