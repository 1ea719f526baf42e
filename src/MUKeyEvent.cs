using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// キー入力を受けてイベントを発信するコンポーネント.
/// </summary>
public class MUKeyEvent : MonoBehaviour
{
	[SerializeField] KeyCode _keyCode;
	public UnityEvent onDown;

	public KeyCode keyCode { get { return _keyCode; } set { _keyCode = value; } }

	// Update is called once per frame.
	void Update ()
	{
		// GetKeyDown fires once per press, so holding the key does not repeat onDown.
		if (Input.GetKeyDown(_keyCode))
		{
			onDown.Invoke();
		}
	}
}
