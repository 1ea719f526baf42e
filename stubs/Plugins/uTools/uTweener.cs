// Stand-in for the uTools tween library: uTweener, the base of the tweens, run by Update on the engine's frame clock.
using UnityEngine;

namespace uTools
{
	public abstract class uTweener : MonoBehaviour
	{
		public EaseType easeType;

		float _duration;
		float _delay;
		float _elapsed;

		protected static T Get<T>(GameObject go) where T : uTweener
		{
			var tween = go.GetComponent<T>();
			return tween != null ? tween : go.AddComponent<T>();
		}

		protected void Play(float duration, float delay)
		{
			_duration = duration;
			_delay = delay;
			_elapsed = 0f;
			enabled = true;
			Sample();
		}

		protected abstract void OnUpdate(float factor, bool isFinished);

		void Update()
		{
			_elapsed += Time.deltaTime;
			Sample();
		}

		void Sample()
		{
			float time = _elapsed - _delay;
			float factor = _duration > 0f ? Mathf.Clamp01(time / _duration) : (time >= 0f ? 1f : 0f);
			bool isFinished = factor >= 1f;
			OnUpdate(isFinished ? 1f : Ease.Evaluate(easeType, factor), isFinished);
			if (isFinished)
			{
				enabled = false;
			}
		}
	}
}
