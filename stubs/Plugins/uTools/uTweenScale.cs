// Stand-in for the uTools tween library: uTweenScale tweens the GameObject's local scale.
using UnityEngine;

namespace uTools
{
	public class uTweenScale : uTweener
	{
		Vector3 _from;
		Vector3 _to;

		public static uTweenScale Begin(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f)
		{
			var tween = Get<uTweenScale>(go);
			tween._from = from;
			tween._to = to;
			tween.Play(duration, delay);
			return tween;
		}

		protected override void OnUpdate(float factor, bool isFinished)
		{
			var value = isFinished ? _to : _from + (_to - _from) * factor;
			transform.localScale = value;
		}
	}
}
