// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates, UnityEvent with runtime listeners; no persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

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
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0>)d)(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
		{
			foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
		}
	}
}
