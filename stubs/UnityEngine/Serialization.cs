// Stand-in for the Unity engine: the serializer (serialized fields, their fill on creation, Instantiate's copy, values from JSON).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Mimics Unity's serializer by reflection. Fields picks and caches a type's serialized fields,
	/// and Fill gives the null ones defaults after creation. CloneTree copies a GameObject tree and
	/// remaps references to copied objects through the map. Apply sets fields or properties from a
	/// JSON prefab line, and ApplyLocalReferences runs before the fill to resolve "./path"
	/// references.
	/// </summary>
	internal static class Serializer
	{
		/// <summary>
		/// Nesting stops at five levels here, where Unity's serializer goes to ten.
		/// </summary>
		const int MaxDepth = 5;
		const int MaxCreated = 2000;
		static int s_created;
		internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<FieldInfo>> s_none = new System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<FieldInfo>>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static readonly JsonDocumentOptions JsonOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		static bool IsEngine(Type t) => t.Assembly == s_engine;
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static bool IsDelegate(Type t) => typeof(Delegate).IsAssignableFrom(t);

		static bool IsStop(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
			|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);

		internal static bool IsSerializableClass(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface && !IsDelegate(t) && !t.IsArray
			&& !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);

		static bool IsElement(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (IsEngine(t) && t.IsValueType) || IsSerializableClass(t);

		static bool IsSerializableType(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (IsList(t))
				return IsElement(t.GetGenericArguments()[0]);
			return IsElement(t);
		}

		internal static FieldInfo[] Fields(Type type)
		{
			if (s_fields.TryGetValue(type, out FieldInfo[] fields))
				return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; !IsStop(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (IsEngine(f.DeclaringType) ? !IsDelegate(f.FieldType) && !IsDelegateCollection(f.FieldType)
						: (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType))
						list.Add(f);
				}
			return s_fields[type] = list.ToArray();
		}

		static bool IsDelegateCollection(Type t) => (t.IsArray && IsDelegate(t.GetElementType())) || (t.IsGenericType && Array.Exists(t.GetGenericArguments(), IsDelegate));

		internal static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static void Fill(Component c) => Fill(c, c._gameObject);

		internal static void Fill(object target, GameObject owner)
		{
			s_created = 0;
			Fill(target, owner, 0, new List<Type> { target.GetType() });
			if (s_created > MaxCreated)
				Debug.LogWarning("Serialized fill of " + target.GetType().Name + " stopped after " + MaxCreated + " objects");
		}

		static void Fill(object target, GameObject owner, int depth, List<Type> chain)
		{
			if (IsEngine(target.GetType()))
				return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object v = f.GetValue(target);
				Type ft = f.FieldType;
				if (v == null && s_none.TryGetValue(target, out HashSet<FieldInfo> none) && none.Contains(f))
					continue;
				if (v == null)
				{
					v = Default(ft, f.Name, owner, depth, chain);
					if (v != null)
						f.SetValue(target, v);
				}
				else if (depth < MaxDepth && IsSerializableClass(ft) && !chain.Contains(ft) && !IsEngine(ft))
				{
					chain.Add(ft);
					Fill(v, owner, depth + 1, chain);
					chain.RemoveAt(chain.Count - 1);
					if (ft.IsValueType)
						f.SetValue(target, v);
				}
			}
		}

		static object Default(Type ft, string name, GameObject owner, int depth, List<Type> chain)
		{
			if (ft == typeof(string))
				return "";
			if (ft.IsArray)
				return Array.CreateInstance(ft.GetElementType(), 0);
			if (IsList(ft))
				return Activator.CreateInstance(ft);
			// A type already being filled further up the chain is left null here, while Unity
			// keeps nesting new instances until its depth limit.
			if (depth >= MaxDepth || chain.Contains(ft))
				return null;
			// A null GameObject or Component field gets a new child object named after the field,
			// with that component added and filled. Unity leaves such a field as None and creates
			// nothing. MaxCreated caps how many are made in one fill.
			if (typeof(Object).IsAssignableFrom(ft))
			{
				if (owner == null || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) || ft.IsAbstract || ++s_created > MaxCreated)
					return null;
				GameObject child = NewChild(owner, name);
				if (ft == typeof(GameObject))
					return child;
				if (typeof(Transform).IsAssignableFrom(ft))
				{
					if (ft == typeof(RectTransform) && !(child._transform is RectTransform))
						child.MakeRect();
					return child._transform;
				}
				Component comp = child.AddRaw(ft);
				if (comp == null)
					return null;
				chain.Add(ft);
				Fill(comp, child, depth + 1, chain);
				chain.RemoveAt(chain.Count - 1);
				return comp;
			}
			if (IsSerializableClass(ft) && !ft.IsValueType)
			{
				object inst = New(ft);
				chain.Add(ft);
				Fill(inst, owner, depth + 1, chain);
				chain.RemoveAt(chain.Count - 1);
				return inst;
			}
			return null;
		}

		internal static GameObject NewChild(GameObject owner, string name)
		{
			var go = new GameObject(name, owner._transform is RectTransform);
			go._transform.SetParentRaw(owner._transform, false);
			return go;
		}

		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var pairs = new List<(Component, Component)>();
			GameObject root = CloneNode(src, map, pairs);
			foreach (var (s, d) in pairs)
				CopyFields(s, d, map, 0);
			return root;
		}

		static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var dst = new GameObject(src.name, src._transform is RectTransform) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
			dst._activeSelf = src._activeSelf;
			map[src] = dst;
			map[src._transform] = dst._transform;
			dst._transform.CopyFrom(src._transform);
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b)
					((Behaviour)cc)._enabled = b._enabled;
				dst.Attach(cc);
				map[c] = cc;
				pairs.Add((c, cc));
			}
			foreach (Transform child in src._transform._children)
			{
				GameObject copy = CloneNode(child._gameObject, map, pairs);
				copy._transform._parent = dst._transform;
				dst._transform._children.Add(copy._transform);
			}
			return dst;
		}

		internal static Object CloneAsset(Object original)
		{
			if (original is Material m)
				return new Material(m);
			var copy = (Object)New(original.GetType());
			CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
			return copy;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				if (TryCopy(f.GetValue(src), map, depth, out object v))
					f.SetValue(dst, v);
		}

		static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			if (v == null || v is string)
				return true;
			Type t = v.GetType();
			if (v is Object o)
			{
				result = map.TryGetValue(o, out Object mapped) ? mapped : o;
				return true;
			}
			if (t.IsPrimitive || t.IsEnum)
				return true;
			if (IsDelegate(t) || depth > 10)
				return false;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					if (TryCopy(a.GetValue(i), map, depth + 1, out object e))
						copy.SetValue(e, i);
				result = copy;
				return true;
			}
			if (IsList(t))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					if (TryCopy(item, map, depth + 1, out object e))
						copy.Add(e);
				result = copy;
				return true;
			}
			if (t.IsValueType)
			{
				if (IsEngine(t) || !IsSerializableClassStruct(t))
					return true;
				object box = s_memberwiseClone.Invoke(v, null);
				CopyFields(v, box, map, depth + 1);
				result = box;
				return true;
			}
			if (!IsSerializableClass(t))
				return false;
			object inst = New(t);
			CopyFields(v, inst, map, depth + 1);
			result = inst;
			return true;
		}

		static bool IsSerializableClassStruct(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;

		internal static void Apply(object target, string json, GameObject owner)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, JsonOptions))
				Apply(target, doc.RootElement, owner);
		}

		internal static void Apply(object target, JsonElement obj, GameObject owner)
		{
			if (obj.ValueKind != JsonValueKind.Object)
				return;
			Type type = target.GetType();
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				if (p.Name == "$type")
					continue;
				FieldInfo f = FindField(type, p.Name);
				if (f != null)
				{
					f.SetValue(target, FromJson(p.Value, f.FieldType, f.GetValue(target), owner, p.Name));
					continue;
				}
				PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop != null && prop.CanWrite)
				{
					prop.SetValue(target, FromJson(p.Value, prop.PropertyType, prop.CanRead ? prop.GetValue(target) : null, owner, p.Name));
					continue;
				}
				Debug.LogWarning(type.Name + " has no field '" + p.Name + "'");
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.Name == name)
						return f;
					foreach (FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
						if (a.oldName == name)
							return f;
				}
			return null;
		}

		static object FromJson(JsonElement e, Type t, object current, GameObject owner, string name)
		{
			if (e.ValueKind == JsonValueKind.Null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			Type under = Nullable.GetUnderlyingType(t);
			if (under != null)
				t = under;
			if (t == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool))
				return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(char))
				return e.GetString()[0];
			if (t.IsPrimitive || t == typeof(decimal))
			{
				object n = e.ValueKind == JsonValueKind.String ? e.GetString()
					: t == typeof(float) || t == typeof(double) || t == typeof(decimal) ? e.GetDouble() : (object)e.GetInt64();
				return Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray || IsList(t))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var old = current as IList;
				var items = new List<object>();
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray())
				{
					items.Add(FromJson(item, et, old != null && i < old.Count ? old[i] : null, owner, name + i));
					i++;
				}
				IList result = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
				for (i = 0; i < items.Count; i++)
				{
					if (t.IsArray)
						result[i] = items[i];
					else
						result.Add(items[i]);
				}
				return result;
			}
			if (typeof(Object).IsAssignableFrom(t))
				return ObjectFromJson(e, t, current as Object, owner, name);
			object target = current ?? New(t);
			if (e.ValueKind == JsonValueKind.Array)
			{
				int i = 0;
				FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				foreach (JsonElement item in e.EnumerateArray())
				{
					if (i >= fs.Length)
						break;
					fs[i].SetValue(target, FromJson(item, fs[i].FieldType, fs[i].GetValue(target), owner, fs[i].Name));
					i++;
				}
			}
			else
				Apply(target, e, owner);
			return target;
		}

		static Object ObjectFromJson(JsonElement e, Type t, Object current, GameObject owner, string name)
		{
			if (e.ValueKind == JsonValueKind.String)
			{
				string path = e.GetString();
				if (path.StartsWith("./"))
					return Local(owner, path.Substring(2), t);
				if (typeof(Component).IsAssignableFrom(t))
					return (Resources.Load(path, typeof(GameObject)) as GameObject)?.GetComponent(t);
				return Resources.Load(path, t);
			}
			if (t == typeof(GameObject))
			{
				var go = current as GameObject ?? (owner != null ? NewChild(owner, name) : null);
				if (go != null)
					ApplyGameObject(go, e);
				return go;
			}
			if (typeof(Component).IsAssignableFrom(t))
			{
				var c = current as Component;
				if (c == null && owner != null && !t.IsAbstract)
				{
					c = (owner._transform.Find(name)?._gameObject ?? NewChild(owner, name)).AddRaw(t);
					if (c != null && !(c is Transform))
						Fill(c);
				}
				if (c != null)
					Apply(c, e, c._gameObject);
				return c;
			}
			Object asset = current ?? (t.IsAbstract ? null : typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)New(t));
			if (asset != null)
				Apply(asset, e, owner);
			return asset;
		}

		/// <summary>A "./path" value: the object at that path below the prefab's (or scene object's) root.</summary>
		static Object Local(GameObject owner, string path, Type t)
		{
			if (owner == null)
				return null;
			Transform root = owner._transform;
			while (root._parent != null)
				root = root._parent;
			Transform found = path.Length == 0 ? root : root.Find(path);
			if (found == null)
			{
				Debug.LogWarning("No object at ./" + path + " in " + root.name);
				return null;
			}
			if (t == typeof(GameObject) || t == typeof(Object))
				return found._gameObject;
			if (typeof(Transform).IsAssignableFrom(t))
				return t.IsInstanceOfType(found) ? found : null;
			return found.GetComponent(t);
		}

		/// <summary>Sets only the "./path" references of a prefab line's values, before the fill, so no child is made for them; a null reference is left empty (Unity's None).</summary>
		internal static void ApplyLocalReferences(object target, string json, GameObject owner)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, JsonOptions))
				ApplyLocalReferences(target, doc.RootElement, owner);
		}

		static void ApplyLocalReferences(object target, JsonElement obj, GameObject owner)
		{
			if (obj.ValueKind != JsonValueKind.Object)
				return;
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				FieldInfo f = FindField(target.GetType(), p.Name);
				if (f == null)
					continue;
				if (p.Value.ValueKind == JsonValueKind.Null && typeof(Object).IsAssignableFrom(f.FieldType))
					s_none.GetOrCreateValue(target).Add(f);
				else if (p.Value.ValueKind == JsonValueKind.String && p.Value.GetString().StartsWith("./") && typeof(Object).IsAssignableFrom(f.FieldType))
					f.SetValue(target, Local(owner, p.Value.GetString().Substring(2), f.FieldType));
				else if (p.Value.ValueKind == JsonValueKind.Object && IsSerializableClass(f.FieldType) && !f.FieldType.IsValueType)
				{
					object inner = f.GetValue(target) ?? New(f.FieldType);
					ApplyLocalReferences(inner, p.Value, owner);
					f.SetValue(target, inner);
				}
			}
		}

		internal static void ApplyGameObject(GameObject go, JsonElement e)
		{
			foreach (JsonProperty p in e.EnumerateObject())
				switch (p.Name)
				{
				case "name": go.name = p.Value.GetString(); break;
				case "tag": go.tag = p.Value.GetString(); break;
				case "layer": go.layer = p.Value.GetInt32(); break;
				case "active": go._activeSelf = p.Value.GetBoolean(); break;
				default:
					Type t = TypeResolver.Find(p.Name);
					if (t == null || !typeof(Component).IsAssignableFrom(t))
					{
						Debug.LogWarning("Unknown component type '" + p.Name + "'");
						break;
					}
					Component c = go.GetComponent(t);
					if (c == null)
					{
						c = go.AddRaw(t);
						if (c != null && !(c is Transform))
							Fill(c);
					}
					if (c != null)
						Apply(c, p.Value, go);
					break;
				}
		}
	}
}
