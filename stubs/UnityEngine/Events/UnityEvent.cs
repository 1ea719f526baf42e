// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates, UnityEvent with runtime listeners; no persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		List<Delegate> _calls;
		Delegate[] _snapshot;

		protected void AddCall(Delegate call)
		{
			if (call == null) return;
			(_calls ??= new List<Delegate>()).Add(call);
			_snapshot = null;
		}
		protected void RemoveCall(Delegate call)
		{
			if (call == null) return;
			if (_calls != null && _calls.RemoveAll(d => d.Target == call.Target && d.Method == call.Method) > 0) _snapshot = null;
		}
		protected Delegate[] PrepareInvoke() => _snapshot ??= _calls?.ToArray() ?? Array.Empty<Delegate>();

		public void RemoveAllListeners()
		{
			_calls?.Clear();
			_snapshot = null;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void RemoveListener(UnityAction call) => RemoveCall(call);
		public void Invoke()
		{
			foreach (Delegate d in PrepareInvoke()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		/// <summary>
		/// Unlike Unity's UnityEvent&lt;T0&gt;, this stub has no RemoveListener, so a listener
		/// added here leaves only through RemoveAllListeners.
		/// </summary>
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
