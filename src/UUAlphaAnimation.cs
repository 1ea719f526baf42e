/*
 * Fades a GameObject through its CanvasGroup alpha. The object is activated when a fade starts and
 * deactivated only when a fade to zero or below ends normally. Setting isShown cancels any running
 * fade.
 */
using System;
using UnityEngine;

/// <summary>
/// 透過度をアニメーションさせて表示・非表示を切り替える. 非表示になるとGameObjectも止まるので、
/// アニメーションは呼び出し側のMonoBehaviourで回す.
/// </summary>
public class UUAlphaAnimation : MonoBehaviour
{
	private UUUpdate _fadeUpdate;

	public float alpha
	{
		get { return gameObject.ForceGetComponent<CanvasGroup>().alpha; }
		set { gameObject.ForceGetComponent<CanvasGroup>().alpha = value; }
	}

	public bool isShown
	{
		get { return gameObject.activeSelf; }
		set
		{
			UUUpdate.Stop(ref _fadeUpdate);
			alpha = value ? 1f : 0f;
			gameObject.SetActive(value);
		}
	}

	public void Fade(MonoBehaviour runner, float alpha, float time, Action<bool> completion = null)
	{
		UUUpdate.Stop(ref _fadeUpdate);
		gameObject.SetActive(true);
		_fadeUpdate = UUStandardAnimation.GetLinear(time, this.alpha, alpha, value => this.alpha = value, finished => {
			// A fade that is stopped (finished is false) leaves the object active.
			if (finished && alpha <= 0f)
				gameObject.SetActive(false);
			if (completion != null)
				completion(finished);
		});
		runner.Loop(_fadeUpdate, true);
	}
}
