// Stand-in for the uTools tween library: uTweenColor tweens the color of the GameObject's Graphic.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class uTweenColor : uTweener
	{
		Color _from;
		Color _to;

		public Color colorValue { get; private set; }

		public static uTweenColor Begin(GameObject go, float duration, float delay, Color from, Color to)
		{
			var tween = Get<uTweenColor>(go);
			tween._from = from;
			tween._to = to;
			tween.Play(duration, delay);
			return tween;
		}

		protected override void OnUpdate(float factor, bool isFinished)
		{
			colorValue = isFinished ? _to : _from + (_to - _from) * factor;
			var graphic = GetComponent<Graphic>();
			if (graphic != null)
			{
				graphic.color = colorValue;
			}
		}
	}
}
