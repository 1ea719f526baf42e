// Stand-in for the uTools tween library: EaseType, the easing curves a tween can follow.
using UnityEngine;

namespace uTools
{
	/// <summary>
	/// Only ten of uTools' easing curves are here; any unmatched type moves linearly in Evaluate.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeInQuart,
		easeOutQuart,
		easeOutExpo,
		easeInOutBack,
		easeInBounce,
	}

	static class Ease
	{
		public static float Evaluate(EaseType type, float t)
		{
			switch (type)
			{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutBack: return InOutBack(t);
			case EaseType.easeInBounce: return 1f - OutBounce(1f - t);
			default: return t;
			}
		}

		static float InOutBack(float t)
		{
			const float s = 1.70158f * 1.525f;
			float u = 2f * t;
			if (u < 1f) return u * u * ((s + 1f) * u - s) / 2f;
			u -= 2f;
			return (u * u * ((s + 1f) * u + s) + 2f) / 2f;
		}

		static float OutBounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
