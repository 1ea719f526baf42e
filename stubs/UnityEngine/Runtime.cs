// Stand-in for the Unity engine: the player loop (lifecycle messages by reflection, coroutines, Invoke, deferred Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal const double FrameSeconds = 1.0 / 60.0;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static int s_frame;
		internal static double s_time, s_unscaledTime;
		internal static bool s_inEndOfFrame;

		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Component> s_ticking = new List<Component>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<(Object obj, double due)> s_delayedDestroy = new List<(Object, double)>();
		static readonly Dictionary<Type, Messages> s_messages = new Dictionary<Type, Messages>();

		sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause, OnApplicationFocus;
		}

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public float rate;
			public int frame;
		}

		internal static void Reset()
		{
			s_behaviours.Clear();
			s_ticking.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_operations.Clear();
			s_destroyQueue.Clear();
			s_delayedDestroy.Clear();
			s_frame = 0;
			Input.s_pressFrame = -1;
			s_time = s_unscaledTime = 0;
			s_inEndOfFrame = false;
			Time.timeScale = 1f;
		}

		static Messages MessagesOf(Type type)
		{
			if (s_messages.TryGetValue(type, out Messages m))
				return m;
			m = new Messages
			{
				Awake = Message(type, "Awake"),
				OnEnable = Message(type, "OnEnable"),
				Start = Message(type, "Start"),
				Update = Message(type, "Update"),
				LateUpdate = Message(type, "LateUpdate"),
				FixedUpdate = Message(type, "FixedUpdate"),
				OnDisable = Message(type, "OnDisable"),
				OnDestroy = Message(type, "OnDestroy"),
				OnApplicationQuit = Message(type, "OnApplicationQuit"),
				OnApplicationPause = Message(type, "OnApplicationPause", typeof(bool)),
				OnApplicationFocus = Message(type, "OnApplicationFocus", typeof(bool)),
			};
			s_messages[type] = m;
			return m;
		}

		static MethodInfo Message(Type type, string name, params Type[] args)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, Declared, null, args, null);
				if (m != null)
					return m;
			}
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			MethodInfo none = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg))
						return m;
					if (ps.Length == 0 && none == null)
						none = m;
				}
			return none;
		}

		internal static object Call(object target, MethodInfo method, params object[] args)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void Refresh(GameObject go)
		{
			if (go._destroyed)
				return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go._components.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (!active && mb._hasCoroutines)
						StopCoroutines(mb, co => true);
					Sync(mb);
				}
			foreach (Transform child in go._transform._children.ToArray())
				Refresh(child._gameObject);
		}

		internal static void Sync(MonoBehaviour mb)
		{
			if (mb._destroyed || mb._gameObject == null)
				return;
			bool active = mb._gameObject.activeInHierarchy;
			if (active && !mb._awoken)
			{
				mb._awoken = true;
				s_behaviours.Add(mb);
				Call(mb, MessagesOf(mb.GetType()).Awake);
				if (mb._destroyed)
					return;
				active = mb._gameObject.activeInHierarchy;
			}
			bool want = active && mb._enabled;
			if (want && !mb._onEnabled)
			{
				mb._onEnabled = true;
				Call(mb, MessagesOf(mb.GetType()).OnEnable);
			}
			else if (!want && mb._onEnabled)
			{
				mb._onEnabled = false;
				Call(mb, MessagesOf(mb.GetType()).OnDisable);
			}
		}

		internal static void AddTicking(Component c) => s_ticking.Add(c);
		internal static void AddOperation(AsyncOperation op) => s_operations.Add(op);

		internal static void QueueDestroy(Object obj, float t)
		{
			if (t > 0f)
				s_delayedDestroy.Add((obj, s_time + t));
			else if (!s_destroyQueue.Contains(obj))
				s_destroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			for (int i = s_delayedDestroy.Count - 1; i >= 0; i--)
				if (s_delayedDestroy[i].due <= s_time + 1e-9)
				{
					s_destroyQueue.Add(s_delayedDestroy[i].obj);
					s_delayedDestroy.RemoveAt(i);
				}
			while (s_destroyQueue.Count > 0)
			{
				Object[] batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in batch)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed)
				return;
			switch (obj)
			{
			case GameObject go:
				DestroyGameObject(go);
				break;
			case Transform _:
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				break;
			case Component c:
				if (c is MonoBehaviour mb)
					Ending(mb);
				c._gameObject._components.Remove(c);
				c._destroyed = true;
				break;
			default:
				obj._destroyed = true;
				break;
			}
		}

		static void Ending(MonoBehaviour mb)
		{
			if (mb._onEnabled)
			{
				mb._onEnabled = false;
				Call(mb, MessagesOf(mb.GetType()).OnDisable);
			}
			if (mb._awoken && !mb._destroyed)
			{
				mb._awoken = false;
				Call(mb, MessagesOf(mb.GetType()).OnDestroy);
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			var all = new List<Transform>(go._transform.Walk());
			foreach (Transform t in all)
				t._gameObject._destroyed = true;
			foreach (Transform t in all)
				foreach (Component c in t._gameObject._components.ToArray())
					if (c is MonoBehaviour mb)
						Ending(mb);
			Transform tr = go._transform;
			if (tr._parent != null)
				tr._parent._children.Remove(tr);
			else
				go._scene?.roots.Remove(go);
			foreach (Transform t in all)
				foreach (Component c in t._gameObject._components)
					c._destroyed = true;
		}

		internal static int SendMessage(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy)
				return 0;
			int n = 0;
			foreach (Component c in go._components.ToArray())
			{
				if (!(c is MonoBehaviour) || c._destroyed)
					continue;
				MethodInfo m = FindMethod(c.GetType(), name, value);
				if (m == null)
					continue;
				n++;
				if (m.GetParameters().Length == 0)
					Call(c, m);
				else
					Call(c, m, value);
			}
			return n;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (owner._gameObject == null || !owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			owner._hasCoroutines = true;
			s_coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_coroutines)
				if (c._owner == owner && !c._done && match(c))
					c._done = true;
		}

		static void Resume(Coroutine c)
		{
			while (!c._done)
			{
				if (c._stack.Count == 0)
				{
					c._done = true;
					foreach (Coroutine waiter in s_coroutines.ToArray())
						if (waiter._waitOn == c && !waiter._done && !waiter._owner._destroyed && waiter._owner._gameObject.activeInHierarchy)
							Resume(waiter);
					return;
				}
				IEnumerator top = c._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c._done = true;
					return;
				}
				if (c._done)
					return;
				if (!moved)
				{
					c._stack.Pop();
					continue;
				}
				if (Wait(c, top.Current))
					return;
			}
		}

		static bool Wait(Coroutine c, object y)
		{
			c._yieldFrame = s_frame;
			c._yieldInEnd = s_inEndOfFrame;
			c._waitOn = null;
			switch (y)
			{
			case WaitForSeconds w:
				c._wait = Coroutine.WaitKind.Seconds;
				c._until = s_time + w._seconds;
				return true;
			case WaitForEndOfFrame _:
				c._wait = Coroutine.WaitKind.EndOfFrame;
				return true;
			case WaitForFixedUpdate _:
				c._wait = Coroutine.WaitKind.Fixed;
				return true;
			case Coroutine other:
				if (other._done)
					return false;
				c._wait = Coroutine.WaitKind.Other;
				c._waitOn = other;
				return true;
			case AsyncOperation op:
				if (op.isDone)
					return false;
				c._wait = Coroutine.WaitKind.Other;
				c._waitOn = op;
				return true;
			case IEnumerator nested:
				c._stack.Push(nested);
				return false;
			default:
				c._wait = Coroutine.WaitKind.NextFrame;
				return true;
			}
		}

		static bool Ready(Coroutine c, Coroutine.WaitKind phase)
		{
			switch (c._wait)
			{
			case Coroutine.WaitKind.NextFrame:
				return phase == Coroutine.WaitKind.NextFrame && s_frame > c._yieldFrame;
			case Coroutine.WaitKind.Seconds:
				return phase == Coroutine.WaitKind.NextFrame && s_frame > c._yieldFrame && s_time >= c._until - 1e-9;
			case Coroutine.WaitKind.EndOfFrame:
				return phase == Coroutine.WaitKind.EndOfFrame && (s_frame > c._yieldFrame || !c._yieldInEnd);
			case Coroutine.WaitKind.Fixed:
				return phase == Coroutine.WaitKind.Fixed && s_frame > c._yieldFrame;
			default:
				return phase == Coroutine.WaitKind.NextFrame && (c._waitOn is Coroutine o ? o._done : ((AsyncOperation)c._waitOn).isDone);
			}
		}

		static void ResumePhase(Coroutine.WaitKind phase)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c._done)
					continue;
				if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy)
				{
					c._done = true;
					continue;
				}
				if (Ready(c, phase))
					Resume(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_invokes.Add(new Invocation { owner = owner, method = method, due = s_time + time, rate = rate, frame = s_frame });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method) => s_invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

		static void RunInvokes()
		{
			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (inv.owner._destroyed)
				{
					s_invokes.Remove(inv);
					continue;
				}
				if (s_frame <= inv.frame || s_time < inv.due - 1e-9 || !s_invokes.Contains(inv))
					continue;
				if (inv.rate > 0f)
					inv.due += inv.rate;
				else
					s_invokes.Remove(inv);
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, null);
				if (m == null || m.GetParameters().Length != 0)
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else
					Call(inv.owner, m);
			}
		}

		static void Each(Func<Messages, MethodInfo> pick, Func<MonoBehaviour, bool> when)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb._destroyed || !mb._onEnabled || !when(mb))
					continue;
				MethodInfo m = pick(MessagesOf(mb.GetType()));
				if (m != null)
					Call(mb, m);
			}
		}

		static void StartPhase()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb._destroyed || !mb._onEnabled || mb._started)
					continue;
				mb._started = true;
				MethodInfo start = MessagesOf(mb.GetType()).Start;
				if (Call(mb, start) is IEnumerator routine && !mb._destroyed)
					StartCoroutine(mb, routine);
			}
		}

		internal static void RunFrame()
		{
			s_frame++;
			// Every frame advances time by exactly 1/60 s, scaled by Time.timeScale, however much
			// real time has passed; Unity measures real elapsed time.
			s_unscaledTime += FrameSeconds;
			s_time += FrameSeconds * Time.timeScale;
			Networking.UnityWebRequest.CompletePending();
			WWW.CompletePending();
			SceneManager.ProcessPending();
			foreach (AsyncOperation op in s_operations.ToArray())
				if (op.Step())
					s_operations.Remove(op);
			StartPhase();
			// FixedUpdate runs exactly once per frame here, on the same 1/60 s step as Update;
			// Unity runs it on its own fixed timestep, zero or more times a frame.
			Each(m => m.FixedUpdate, mb => mb._started);
			ResumePhase(Coroutine.WaitKind.Fixed);
			StartPhase();
			Each(m => m.Update, mb => mb._started);
			ResumePhase(Coroutine.WaitKind.NextFrame);
			RunInvokes();
			float dt = Time.deltaTime;
			foreach (Component c in s_ticking.ToArray())
				if (!c._destroyed && c._gameObject != null && c._gameObject.activeInHierarchy && (!(c is Behaviour b) || b._enabled))
					c.OnTick(dt);
			Each(m => m.LateUpdate, mb => mb._started);
			Canvas.SendWillRenderCanvases();
			ProcessDestroys();
			s_inEndOfFrame = true;
			ResumePhase(Coroutine.WaitKind.EndOfFrame);
			s_inEndOfFrame = false;
			ProcessDestroys();
			s_behaviours.RemoveAll(mb => mb._destroyed);
			s_ticking.RemoveAll(c => c._destroyed);
			s_coroutines.RemoveAll(c => c._done);
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb._destroyed || !mb._gameObject.activeInHierarchy)
					continue;
				Messages ms = MessagesOf(mb.GetType());
				MethodInfo m = message == "OnApplicationQuit" ? ms.OnApplicationQuit : message == "OnApplicationPause" ? ms.OnApplicationPause : ms.OnApplicationFocus;
				if (m != null)
					Call(mb, m, m.GetParameters().Length == 0 ? Array.Empty<object>() : new[] { arg });
			}
		}

		internal static IEnumerable<Object> AllObjects(Type type, bool includeInactive)
		{
			foreach (GameObject root in SceneManager.AllRoots(false))
				foreach (Transform t in root._transform.Walk())
				{
					GameObject go = t._gameObject;
					if (!includeInactive && !go.activeInHierarchy)
						continue;
					if (type.IsInstanceOfType(go))
						yield return go;
					foreach (Component c in go._components.ToArray())
						if (type.IsInstanceOfType(c) && !c._destroyed)
							yield return c;
				}
		}
	}
}
