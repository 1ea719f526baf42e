// Stand-in for the uTools tween library: uTweenRotation tweens the GameObject's local rotation, in Euler angles.
using UnityEngine;

namespace uTools
{
	public class uTweenRotation : uTweener
	{
		Vector3 _from;
		Vector3 _to;

		public static uTweenRotation Begin(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f)
		{
			var tween = Get<uTweenRotation>(go);
			tween._from = from;
			tween._to = to;
			tween.Play(duration, delay);
			return tween;
		}

		protected override void OnUpdate(float factor, bool isFinished)
		{
			var value = isFinished ? _to : _from + (_to - _from) * factor;
			transform.localRotation = Quaternion.Euler(value);
		}
	}
}
