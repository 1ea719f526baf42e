// Stand-in for the uTools tween library: the tweens of a Vector3 (position, rotation, scale).
using UnityEngine;

namespace uTools
{
	public abstract class uTweenVector3<T> : uTweener where T : uTweenVector3<T>
	{
		Vector3 _from;
		Vector3 _to;

		public static T Begin(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f)
		{
			var tween = Get<T>(go);
			tween._from = from;
			tween._to = to;
			tween.Play(duration, delay);
			return tween;
		}

		protected override void OnUpdate(float factor, bool isFinished)
		{
			Apply(isFinished ? _to : _from + (_to - _from) * factor);
		}

		protected abstract void Apply(Vector3 value);
	}
}
