// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null)
					return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
					{
						JsonElement v = p.Value[1];
						switch (p.Value[0].GetString())
						{
						case "int": s_values[p.Name] = v.GetInt32(); break;
						case "float": s_values[p.Name] = v.GetSingle(); break;
						default: s_values[p.Name] = v.GetString(); break;
						}
					}
				return s_values;
			}
		}

		internal static void Reset() => s_values = null;

		public static void Save()
		{
			var data = new Dictionary<string, object[]>();
			foreach (var kv in Values)
				data[kv.Key] = new[] { kv.Value is int ? "int" : kv.Value is float ? "float" : "string", kv.Value };
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Every change is written to disk at once here, while Unity keeps changes in memory
			// until Save or application quit.
			Save();
		}

		static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
