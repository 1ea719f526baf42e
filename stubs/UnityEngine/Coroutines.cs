// Stand-in for the Unity engine: yield instructions, Coroutine and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum WaitKind { NextFrame, Seconds, EndOfFrame, Fixed, Other }

		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _root;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		internal WaitKind _wait;
		internal int _yieldFrame;
		internal bool _yieldInEnd;
		internal double _until;
		internal object _waitOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			_owner = owner;
			_root = root;
			_stack.Push(root);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		Action<AsyncOperation> _completed;
		bool _isDone;

		public bool isDone => _isDone;
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;

		/// <summary>
		/// The base operation completes on its first step, while in Unity loading spreads over
		/// frames and progress rises gradually.
		/// </summary>
		internal virtual bool Step()
		{
			Finish();
			return true;
		}

		internal void Finish()
		{
			if (_isDone)
				return;
			progress = 1f;
			_isDone = true;
			_completed?.Invoke(this);
		}
	}
}
