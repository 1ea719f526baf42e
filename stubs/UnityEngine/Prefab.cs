// Stand-in for the Unity engine: prefab and scene data files (component types, one a line, each with the serialized values a job needs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal sealed class PrefabEntry
	{
		public string path;
		public string typeName;
		public readonly List<string> values = new List<string>();
	}

	internal static class Prefab
	{
		internal static List<PrefabEntry> Parse(string text, string source)
		{
			var entries = new List<PrefabEntry>();
			int lineNo = 0;
			foreach (string raw in text.Split('\n'))
			{
				lineNo++;
				string line = raw.TrimEnd('\r', ' ', '\t');
				string trimmed = line.TrimStart();
				if (trimmed.Length == 0 || trimmed.StartsWith("#"))
					continue;
				if (trimmed.Length != line.Length)
				{
					int eq = trimmed.IndexOf('=');
					if (eq < 0 || entries.Count == 0)
						throw new FormatException(source + ":" + lineNo + ": expected 'field = value' under a component line");
					entries[entries.Count - 1].values.Add(PathToJson(trimmed.Substring(0, eq).Trim(), trimmed.Substring(eq + 1).Trim()));
					continue;
				}
				int colon = line.IndexOf(':');
				entries.Add(new PrefabEntry
				{
					path = colon < 0 ? "" : line.Substring(0, colon).Trim().Trim('/'),
					typeName = (colon < 0 ? line : line.Substring(colon + 1)).Trim(),
				});
			}
			return entries;
		}

		static string PathToJson(string path, string json)
		{
			string[] keys = path.Split('.');
			var sb = new StringBuilder();
			foreach (string k in keys)
				sb.Append("{").Append(JsonSerializer.Serialize(k)).Append(":");
			sb.Append(json);
			sb.Append('}', keys.Length);
			return sb.ToString();
		}

		internal static GameObject Build(string rootName, List<PrefabEntry> entries, SceneData scene)
		{
			var root = new GameObject(rootName, false);
			var made = new List<(Component, PrefabEntry)>();
			foreach (PrefabEntry e in entries)
			{
				GameObject go = e.path.Length == 0 ? root : Child(root, e.path);
				if (e.typeName.Length == 0)
				{
					foreach (string json in e.values)
						using (JsonDocument doc = JsonDocument.Parse(json, Serializer.JsonOptions))
							Serializer.ApplyGameObject(go, doc.RootElement);
					continue;
				}
				Type t = TypeResolver.Find(e.typeName);
				if (t == null || !typeof(Component).IsAssignableFrom(t))
				{
					Debug.LogWarning("Unknown component type '" + e.typeName + "' in " + rootName);
					continue;
				}
				Component c = go.AddRaw(t);
				if (c != null)
					made.Add((c, e));
			}
			foreach (var (c, e) in made)
				foreach (string json in e.values)
					Serializer.ApplyLocalReferences(c, json, c._gameObject);
			foreach (var (c, _) in made)
				if (!(c is Transform))
					Serializer.Fill(c);
			foreach (var (c, e) in made)
				foreach (string json in e.values)
					Serializer.Apply(c, json, c._gameObject);
			if (scene != null)
			{
				root._scene = scene;
				scene.roots.Add(root);
			}
			return root;
		}

		static GameObject Child(GameObject root, string path)
		{
			Transform t = root._transform;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.Find(part);
				if (next == null)
					next = Serializer.NewChild(t._gameObject, part)._transform;
				t = next;
			}
			return t._gameObject;
		}
	}

	internal static class TypeResolver
	{
		static readonly Dictionary<string, Type> s_cache = new Dictionary<string, Type>();
		static bool s_loaded;

		internal static Type Find(string name)
		{
			if (s_cache.TryGetValue(name, out Type found))
				return found;
			if (!s_loaded)
			{
				s_loaded = true;
				foreach (string asm in new[] { "Assembly-CSharp", "Plugins" })
					try { Assembly.Load(asm); } catch (IOException) { } catch (BadImageFormatException) { }
			}
			var assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			assemblies.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
			foreach (Assembly a in assemblies)
			{
				Type t = a.GetType(name);
				if (t != null)
					return s_cache[name] = t;
			}
			foreach (Assembly a in assemblies)
			{
				if (a.IsDynamic || Rank(a) > 3)
					continue;
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name)
						return s_cache[name] = t;
			}
			return null;
		}

		static int Rank(Assembly a)
		{
			string n = a.GetName().Name;
			if (n == "Assembly-CSharp")
				return 0;
			if (n == "Plugins")
				return 1;
			if (n == "UnityEngine")
				return 2;
			if (n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib" || n.StartsWith("xunit"))
				return 9;
			return 3;
		}
	}
}
