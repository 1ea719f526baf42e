// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines and Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject?._transform;
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		public bool CompareTag(string tag) => _gameObject.tag == tag;

		internal override string GetName() => _gameObject != null ? _gameObject.name : base.GetName();
		internal override void SetName(string value)
		{
			if (_gameObject != null)
				_gameObject.name = value;
			else
				base.SetName(value);
		}

		internal virtual void OnAttached() { }
		internal virtual void OnTick(float dt) { }

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public Component GetComponent(string type) => _gameObject.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
		public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type t) => _gameObject.GetComponentInChildren(t);
		public Component GetComponentInChildren(Type t, bool includeInactive) => _gameObject.GetComponentInChildren(t, includeInactive);
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(List<T> results) => _gameObject.GetComponentsInChildren(results);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
		public Component[] GetComponentsInChildren(Type t) => _gameObject.GetComponentsInChildren(t);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) => _gameObject.GetComponentsInChildren(t, includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
		public T GetComponentInParent<T>(bool includeInactive) => _gameObject.GetComponentInParent<T>(includeInactive);
		public Component GetComponentInParent(Type t) => _gameObject.GetComponentInParent(t);
		public T[] GetComponentsInParent<T>() => _gameObject.GetComponentsInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive) => _gameObject.GetComponentsInParent<T>(includeInactive);

		public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => _gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => _gameObject.SendMessage(methodName, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.SendMessageUpwards(methodName, value, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.BroadcastMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => _gameObject.BroadcastMessage(methodName, options);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour mb && _gameObject != null)
					Runtime.Sync(mb);
			}
		}

		public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _onEnabled;
		internal bool _started;
		internal bool _hasCoroutines;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Runtime.FindMethod(GetType(), methodName, value);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
			return routine == null ? null : Runtime.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) => Runtime.StopCoroutines(this, c => c._root == routine);
		public void StopCoroutine(Coroutine routine) => Runtime.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => Runtime.StopCoroutines(this, c => c._methodName == methodName);

		public void Invoke(string methodName, float time) => Runtime.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Runtime.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Runtime.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Runtime.CancelInvoke(this, methodName);
		public bool IsInvoking() => Runtime.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Runtime.IsInvoking(this, methodName);
	}
}
