/*
 * Swaps the balloon's main button for a stop button while a lesson runs; the stop button's active
 * state is the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUHomeBalloonLessonButton : MUHomeBalloonButton {
	[SerializeField]
	private MUUIButton		_stopButton;

	public bool isDuringLesson
	{
		set 
		{
			_stopButton.SetActive(value);
			_button.SetActive(!value);
		}
		get
		{
			return _stopButton.gameObject.activeSelf;
		}
	}
}
