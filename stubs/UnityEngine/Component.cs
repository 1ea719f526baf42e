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
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.SendMessageUpwards(methodName, value, options);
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

		public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);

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
			return routine == null ? null : Runtime.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine) => Runtime.StopCoroutines(this, c => c._root == routine);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Runtime.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Runtime.CancelInvoke(this, null);
	}
}
