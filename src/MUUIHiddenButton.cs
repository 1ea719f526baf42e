/*
 * Button that is shown or hidden through its active state and CanvasGroup alpha, either at once
 * via isShown or with a 0.3-second linear fade via Show.
 */
using System;
using UnityEngine;

/// <summary>
/// フェードで出したり隠したりできるボタン.
/// </summary>
public class MUUIHiddenButton : MUUIButton
{
	private UUUpdate _showUpdate;

	private CanvasGroup canvasGroup
	{
		get { return gameObject.ForceGetComponent<CanvasGroup>(); }
	}

	public bool isShown
	{
		get { return gameObject.activeSelf; }
		set
		{
			// Stops any running fade, so it cannot overwrite the snapped state.
			UUUpdate.Stop(ref _showUpdate);
			canvasGroup.alpha = value ? 1f : 0f;
			gameObject.SetActive(value);
		}
	}

	public void Show(bool value, bool animation, Action<bool> completion)
	{
		if (!animation)
		{
			isShown = value;
			if (completion != null)
				completion(true);
			return;
		}
		UUUpdate.Stop(ref _showUpdate);
		gameObject.SetActive(true);
		// Fades from the current alpha, so reversing mid-fade continues smoothly; only a finished
		// fade-out deactivates, and the object was activated first so a fade-in is visible.
		_showUpdate = UUStandardAnimation.GetLinear(0.3f, canvasGroup.alpha, value ? 1f : 0f, alpha => canvasGroup.alpha = alpha, finished => {
			if (finished && !value)
				gameObject.SetActive(false);
			if (completion != null)
				completion(finished);
		});
		this.Loop(_showUpdate, true);
	}
}
