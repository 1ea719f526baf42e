// Stand-in for the uTools tween library: uTweenAlpha tweens the alpha of the GameObject's Graphic.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class uTweenAlpha : uTweener
	{
		float _from;
		float _to;

		public float alpha { get; private set; }

		public static uTweenAlpha Begin(GameObject go, float duration, float delay, float from, float to)
		{
			var tween = Get<uTweenAlpha>(go);
			tween._from = from;
			tween._to = to;
			tween.Play(duration, delay);
			return tween;
		}

		protected override void OnUpdate(float factor, bool isFinished)
		{
			alpha = isFinished ? _to : _from + (_to - _from) * factor;
			var graphic = GetComponent<Graphic>();
			if (graphic != null)
			{
				var color = graphic.color;
				color.a = alpha;
				graphic.color = color;
			}
		}
	}
}
