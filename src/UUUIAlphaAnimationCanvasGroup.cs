/*
 * Fades a CanvasGroup's alpha linearly, with one fade running at a time: a new fade or setting
 * isShown stops the previous one first. Here "shown" means only that alpha is above 0.
 */
using System;
using UnityEngine;

/// <summary>
/// CanvasGroupの透過度をアニメーションさせる.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class UUUIAlphaAnimationCanvasGroup : MonoBehaviour
{
	private CanvasGroup _canvasGroup;
	private UUUpdate _fadeUpdate;

	public CanvasGroup canvasGroup
	{
		get
		{
			if (_canvasGroup == null)
			{
				_canvasGroup = gameObject.ForceGetComponent<CanvasGroup>();
			}
			return _canvasGroup;
		}
	}

	public float alpha
	{
		get { return canvasGroup.alpha; }
		set { canvasGroup.alpha = value; }
	}

	/// <summary>
	/// 表示中か. 設定するとアニメーションなしで切り替える.
	/// </summary>
	public bool isShown
	{
		get { return alpha > 0f; }
		set
		{
			UUUpdate.Stop(ref _fadeUpdate);
			alpha = value ? 1f : 0f;
		}
	}

	public void Fade(float alpha, float time, Action<bool> completion = null)
	{
		// This object runs its own fade, so the fade pauses while the object is inactive; pass
		// another runner to keep it going.
		Fade(this, alpha, time, completion);
	}

	/// <summary>
	/// runnerの上で毎フレーム更新しながら、透過度をalphaまでtime秒で変える.
	/// </summary>
	public void Fade(MonoBehaviour runner, float alpha, float time, Action<bool> completion)
	{
		UUUpdate.Stop(ref _fadeUpdate);
		var update = UUStandardAnimation.GetLinear(time, this.alpha, alpha, value => this.alpha = value, completion);
		_fadeUpdate = update;
		runner.Loop(update, true);
	}
}
