// Stand-in for the Unity engine: UnityEngine.Object, the base of engine objects, with Unity's null rule, Destroy and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		DontSave = 52,
	}

	public class Object
	{
		static int s_nextId;

		internal bool _destroyed;
		string _name = "";
		readonly int _id = --s_nextId;

		public string name { get => GetName(); set => SetName(value); }
		public HideFlags hideFlags { get; set; }

		internal virtual string GetName() => _name;
		internal virtual void SetName(string value) { _name = value ?? ""; }

		public int GetInstanceID() => _id;
		public override int GetHashCode() => _id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
				return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object exists) => !IsNull(exists);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Runtime.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

		/// <summary>
		/// allowDestroyingAssets is ignored, so assets are destroyed as well; Unity refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj))
				return;
			Runtime.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go))
				return;
			if (go._transform._parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, (position, rotation));

		static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = Serializer.CloneAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = Serializer.CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			if (parent != null)
				clone._transform.SetParentRaw(parent, worldStays);
			else
				SceneManagement.SceneManager.AddRoot(clone);
			if (pose.HasValue)
			{
				clone._transform.position = pose.Value.Item1;
				clone._transform.rotation = pose.Value.Item2;
			}
			foreach (var pair in map)
				if (pair.Key is Component && Serializer.s_none.TryGetValue(pair.Key, out HashSet<System.Reflection.FieldInfo> none))
					Serializer.s_none.AddOrUpdate(pair.Value, none);
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform))
					Serializer.Fill(c);
			Runtime.Refresh(clone);
			return map[original];
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);

		public static Object FindObjectOfType(Type type, bool includeInactive)
		{
			foreach (Object o in Runtime.AllObjects(type, includeInactive))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			var list = new List<T>();
			foreach (Object o in Runtime.AllObjects(typeof(T), includeInactive))
				list.Add((T)o);
			return list.ToArray();
		}
	}
}
