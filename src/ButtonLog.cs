/*
 * Tracks a single press of the attached Button: OnPush makes it non-interactable for good, and
 * other scripts poll that state through GetInteractable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonLog : MonoBehaviour
{
	Button _button;

	public bool GetInteractable()
	{
		return _button.interactable;
	}

	#region MonoBehaviour
	void Start()
	{
		_button = GetComponent<Button>();
	}

	public void OnPush()
	{
		_button.interactable = false;
	}
	#endregion
}
