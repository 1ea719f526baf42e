// Stand-in for the Unity engine: GameObject, its active state, tag, layer and components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal SceneData _scene;
		internal bool _activeSelf = true;
		string _name;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			SceneManager.AddRoot(this);
			foreach (Type t in components)
				if (t != typeof(Transform) && t != typeof(RectTransform))
					AddComponent(t);
		}

		internal GameObject(string name, bool rect)
		{
			_name = name ?? "";
			_transform = rect ? new RectTransform() : new Transform();
			Attach(_transform);
		}

		internal override string GetName() => _name;
		internal override void SetName(string value) { _name = value ?? ""; }

		public Transform transform => _transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored here, where Unity accepts only layers 0 to 31 and reports an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public bool activeSelf => _activeSelf;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
				{
					GameObject go = t._gameObject;
					if (!go._activeSelf)
						return false;
					if (t._parent == null)
						return go._scene != null && go._scene.isLoaded;
				}
				return false;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed)
				return;
			_activeSelf = value;
			Runtime.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c._gameObject = this;
			_components.Add(c);
			c.OnAttached();
		}

		internal Component AddRaw(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(_transform is RectTransform))
					MakeRect();
				return _transform;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent asking for invalid type " + type.Name);
				return null;
			}
			if (Attribute.IsDefined(type, typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
			{
				Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
					AddRaw(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		internal void MakeRect()
		{
			Transform old = _transform;
			var rt = new RectTransform();
			rt._gameObject = this;
			rt._parent = old._parent;
			rt._children.AddRange(old._children);
			foreach (Transform child in rt._children)
				child._parent = rt;
			if (old._parent != null)
				old._parent._children[old._parent._children.IndexOf(old)] = rt;
			rt._localPosition = old._localPosition;
			rt._localRotation = old._localRotation;
			rt._localScale = old._localScale;
			_components[_components.IndexOf(old)] = rt;
			_transform = rt;
			old._destroyed = true;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			Component c = AddRaw(componentType);
			if (c == null || c is Transform)
				return c;
			Serializer.Fill(c);
			Runtime.Refresh(this);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), false, true, 0));

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive) => First(Collect(type, includeInactive, false, 1));

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(Collect(typeof(T), includeInactive, false, 1));

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
		public Component GetComponentInParent(Type type, bool includeInactive) => First(Collect(type, includeInactive, false, -1));

		static Component First(List<Component> list) => list.Count > 0 ? list[0] : null;

		static T[] Cast<T>(List<Component> list)
		{
			var a = new T[list.Count];
			for (int i = 0; i < a.Length; i++)
				a[i] = (T)(object)list[i];
			return a;
		}

		List<Component> Collect(Type type, bool includeInactive, bool selfOnly, int direction)
		{
			var list = new List<Component>();
			if (direction < 0)
			{
				for (Transform t = _transform; t != null; t = t._parent)
					if (includeInactive || t._gameObject.activeInHierarchy)
						AddOf(t._gameObject, type, list);
			}
			else
				CollectDown(this, type, includeInactive || selfOnly, selfOnly, list);
			return list;
		}

		static void CollectDown(GameObject go, Type type, bool includeInactive, bool selfOnly, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			AddOf(go, type, list);
			if (selfOnly)
				return;
			foreach (Transform child in go._transform._children)
				CollectDown(child._gameObject, type, includeInactive, false, list);
		}

		static void AddOf(GameObject go, Type type, List<Component> list)
		{
			foreach (Component c in go._components)
				if (type.IsInstanceOfType(c))
					list.Add(c);
		}

		/// <summary>
		/// Only the three-argument overload exists here; Unity also offers SendMessage with just a
		/// name, with a name and value, and with a name and options.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (Runtime.SendMessage(this, methodName, value) == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			int n = 0;
			for (Transform t = _transform; t != null; t = t._parent)
				n += Runtime.SendMessage(t._gameObject, methodName, value);
			if (n == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (GameObject root in SceneManager.AllRoots(true))
			{
				if (!root.activeInHierarchy)
					continue;
				if (slash >= 0)
				{
					if (root.name != path.Substring(0, slash))
						continue;
					Transform t = root._transform.Find(path.Substring(slash + 1));
					if (t != null && t._gameObject.activeInHierarchy)
						return t._gameObject;
				}
				else if (name.StartsWith("/"))
				{
					if (root.name == path)
						return root;
				}
				else
				{
					GameObject found = FindActive(root, path);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		internal static GameObject FindActive(GameObject go, string name, Func<GameObject, bool> hit = null)
		{
			if (!go.activeInHierarchy)
				return null;
			if (go.name == name && (hit == null || hit(go)))
				return go;
			foreach (Transform child in go._transform._children)
			{
				GameObject found = FindActive(child._gameObject, name, hit);
				if (found != null)
					return found;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that was never defined gives an empty array here, and null from
		/// FindGameObjectWithTag and FindWithTag, where Unity throws a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject root in SceneManager.AllRoots(false))
				foreach (Transform t in root._transform.Walk())
					if (t._gameObject.tag == tag && t._gameObject.activeInHierarchy)
						list.Add(t._gameObject);
			return list.ToArray();
		}
	}
}
