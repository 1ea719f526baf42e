/*
 * Shows the pressed look for a given time after each tap, and restarts the timer when taps repeat.
 */
using UnityEngine;

/// <summary>
/// アクションボタンの見た目. 押された状態を一定時間表示する.
/// </summary>
public class MUACUIActionButton : MonoBehaviour
{
	[SerializeField]
	private GameObject _pressed;

	private UULoopHandle _release;

	void Awake()
	{
		_pressed.SetActive(false);
	}

	public void InvokeTap(float duration)
	{
		// Without this cancel, an earlier tap's timer would hide the pressed look too early.
		UULoopHandle.Remove(ref _release);
		_pressed.SetActive(true);
		_release = this.DelayActionWithSeconds(() => {
			_release = null;
			_pressed.SetActive(false);
		}, duration);
	}
}
