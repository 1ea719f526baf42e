/*
 * A JWData subclass declares its JSON fields once in PropertyProcess, and that method reads or
 * writes depending on the PropertyProcessor it is given. Reading runs Create or ReadJson, then
 * ReadJsonObject, then ReadJson with a dictionary, then PropertyProcess. Writing runs GetJson,
 * then ToJsonObject, then PropertyProcess into a fresh dictionary. FromJsonValue coerces parsed
 * MiniJSON values to field types and gives null for anything it cannot convert. ToJsonValue turns
 * dates into formatted strings and enums into numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

namespace PRITALIX
{
	/// <summary>
	/// JSON-bound data: one PropertyProcess lists the keys, and serves both reading and writing.
	/// </summary>
	public class JWData
	{
		/// <summary>
		/// Used only for writing; reading goes through DateTime.TryParse, which accepts this form.
		/// </summary>
		const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

		public class PropertyProcessor
		{
			private readonly IDictionary _dictionary;
			private readonly bool _isReader;

			public PropertyProcessor(IDictionary dictionary, bool isReader)
			{
				_dictionary = dictionary;
				_isReader = isReader;
			}

			public bool isReader { get { return _isReader; } }

			object Get(string key)
			{
				return _dictionary.Contains(key) ? _dictionary[key] : null;
			}

			// Without a default, a missing or unreadable value leaves the field as it is.
			public void Property<T>(string key, ref T value)
			{
				if (_isReader)
				{
					object v = FromJsonValue(Get(key), typeof(T));
					if (v != null)
					{
						value = (T)v;
					}
				}
				else
				{
					_dictionary[key] = ToJsonValue(value);
				}
			}

			public void Property<T>(string key, ref T value, T defaultValue)
			{
				if (_isReader)
				{
					object v = FromJsonValue(Get(key), typeof(T));
					// A missing, null or unconvertible value resets the field to defaultValue,
					// unlike the overload above.
					value = v != null ? (T)v : defaultValue;
				}
				else
				{
					_dictionary[key] = ToJsonValue(value);
				}
			}

			public void EnumProperty<E>(string key, ref E value) where E : struct
			{
				Property(key, ref value);
			}

			public void ValueFromStringProperty<E>(string key, ref E value, Dictionary<string, E> values)
			{
				if (_isReader)
				{
					E v;
					string s = Get(key) as string;
					if (s != null && values.TryGetValue(s, out v))
					{
						value = v;
					}
				}
				else
				{
					// Writes the first key whose value matches; if none matches, the key is not
					// written at all.
					foreach (var pair in values)
					{
						if (EqualityComparer<E>.Default.Equals(pair.Value, value))
						{
							_dictionary[key] = pair.Key;
							return;
						}
					}
				}
			}

			public void DataProperty<T>(string key, ref T data, JWData parent) where T : JWData, new()
			{
				if (_isReader)
				{
					object v = Get(key);
					if (v != null)
					{
						// An existing object is read into in place, so fields missing from the
						// JSON keep their values; data is replaced only if the read succeeds.
						T d = data ?? new T();
						if (d.ReadJsonObject(v, parent))
						{
							data = d;
						}
					}
				}
				else if (data != null)
				{
					// A null record writes no key rather than a JSON null.
					_dictionary[key] = data.ToJsonObject();
				}
			}

			public void DataProperty<T>(string key, ref List<T> data, JWData parent) where T : JWData, new()
			{
				if (_isReader)
				{
					// A missing or non-array value leaves data as it was; elements that fail to
					// read are dropped.
					var list = ReadList<T>(Get(key) as IList, parent);
					if (list != null)
					{
						data = list;
					}
				}
				else if (data != null)
				{
					_dictionary[key] = WriteList(data);
				}
			}

			public void DataProperty<T>(string key, ref T[] data, JWData parent) where T : JWData, new()
			{
				if (_isReader)
				{
					var list = ReadList<T>(Get(key) as IList, parent);
					if (list != null)
					{
						data = list.ToArray();
					}
				}
				else if (data != null)
				{
					_dictionary[key] = WriteList(data);
				}
			}
		}

		public virtual int id { get { return 0; } }

		public virtual string stringId { get { return id.ToString(); } }

		protected virtual void PropertyProcess(PropertyProcessor proc, JWData parent) {}

		public static T Create<T>(object data, string key = null) where T : JWData, new()
		{
			if (key != null)
			{
				var dictionary = data as IDictionary;
				// With a key, data is narrowed to that entry; a non-dictionary or an absent key
				// gives null.
				data = dictionary != null && dictionary.Contains(key) ? dictionary[key] : null;
			}
			T t = new T();
			// Returns null, not a half-read object, when data is null or T cannot read it.
			return data != null && t.ReadJsonObject(data, null) ? t : null;
		}

		public static T CreateWithJsonString<T>(string json) where T : JWData, new()
		{
			return Create<T>(Json.Deserialize(json));
		}

		public virtual bool ReadJson(IDictionary jsonDictionary, JWData parent)
		{
			if (jsonDictionary == null)
			{
				return false;
			}
			PropertyProcess(new PropertyProcessor(jsonDictionary, true), parent);
			return true;
		}

		public bool ReadJson(string json, JWData parent = null)
		{
			return ReadJsonObject(Json.Deserialize(json), parent);
		}

		public virtual bool ReadJsonObject(object jsonObject, JWData parent)
		{
			// A JSON array or scalar is not an IDictionary, so it counts as a failure here;
			// JWDataList overrides this to accept arrays.
			return ReadJson(jsonObject as IDictionary, parent);
		}

		public string GetJson()
		{
			return Json.Serialize(ToJsonObject());
		}

		internal virtual object ToJsonObject()
		{
			var dictionary = new Dictionary<string, object>();
			PropertyProcess(new PropertyProcessor(dictionary, false), null);
			return dictionary;
		}

		internal static List<T> ReadList<T>(IList jsonList, JWData parent) where T : JWData, new()
		{
			if (jsonList == null)
			{
				return null;
			}
			var list = new List<T>(jsonList.Count);
			foreach (object o in jsonList)
			{
				T t = new T();
				// Null entries and unreadable entries are skipped, so the result can be shorter
				// than the input: [{}, null, 5] gives one record.
				if (o != null && t.ReadJsonObject(o, parent))
				{
					list.Add(t);
				}
			}
			return list;
		}

		internal static List<object> WriteList<T>(IEnumerable<T> items) where T : JWData
		{
			var list = new List<object>();
			foreach (T t in items)
			{
				list.Add(t != null ? t.ToJsonObject() : null);
			}
			return list;
		}

		internal static object FromJsonValue(object v, Type type)
		{
			// Null, and any value already of the target type, passes through unchanged.
			if (v == null || type.IsInstanceOfType(v))
			{
				return v;
			}
			try
			{
				if (type == typeof(string))
				{
					return Convert.ToString(v, CultureInfo.InvariantCulture);
				}
				if (type == typeof(DateTime))
				{
					DateTime dt;
					// Only string values are parsed; text that does not parse gives null.
					return DateTime.TryParse(v as string, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? (object)dt : null;
				}
				if (type.IsEnum)
				{
					var s = v as string;
					// Names match case-insensitively. Numbers are cast even when no member has
					// that value. An unknown name throws, and the catch below turns that into
					// null.
					return s != null ? Enum.Parse(type, s, true) : Enum.ToObject(type, Convert.ToInt64(v, CultureInfo.InvariantCulture));
				}
				if (type == typeof(bool) && v is string)
				{
					// "1" and any casing of "true" give true; every other string gives false.
					return (string)v == "1" || string.Equals((string)v, "true", StringComparison.OrdinalIgnoreCase);
				}
				if (type.IsGenericType && v is IList && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					var elementType = type.GetGenericArguments()[0];
					var list = (IList)Activator.CreateInstance(type);
					foreach (object o in (IList)v)
					{
						list.Add(FromJsonValue(o, elementType));
					}
					return list;
				}
				if (type.IsGenericType && v is IDictionary && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				{
					var types = type.GetGenericArguments();
					var dictionary = (IDictionary)Activator.CreateInstance(type);
					foreach (DictionaryEntry e in (IDictionary)v)
					{
						dictionary[FromJsonValue(e.Key, types[0])] = FromJsonValue(e.Value, types[1]);
					}
					return dictionary;
				}
				// Anything else, such as a long to an int or "12" to an int, goes through
				// Convert.ChangeType; for int? the target is int.
				return Convert.ChangeType(v, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				// A failed conversion gives null, which Property treats as a missing value.
				return null;
			}
		}

		internal static object ToJsonValue(object value)
		{
			if (value is DateTime)
			{
				return ((DateTime)value).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
			}
			if (value is Enum)
			{
				return Convert.ToInt64(value, CultureInfo.InvariantCulture);
			}
			return value;
		}
	}
}
