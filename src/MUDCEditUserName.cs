/*
 * Name entry dialog content that exposes the input text as editName and passes each text change on
 * to onTextChanged subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(名前入力版).
/// </summary>
public class MUDCEditUserName : MUDialogContent {
	[SerializeField] private InputField _inputField;

	/// <summary>
	/// 入力された文字が変わった時.
	/// </summary>
	public event System.Action onTextChanged = null;

	public static MUDCEditUserName GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCEditUserName>("Dialog/MUDCEditUserName"));
	}

	public string editName {
		get { return _inputField.text; }
		set { _inputField.text = value; }
	}

	void Awake() {
		_inputField.onValueChanged.AddListener(OnValueChanged);
	}

	/// <summary>
	/// The text argument is not forwarded; listeners read editName to get the current value.
	/// </summary>
	private void OnValueChanged(string text) {
		if (onTextChanged != null) {
			onTextChanged();
		}
	}
}
