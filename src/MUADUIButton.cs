/*
 * Marks a pushed button as done across sessions. OnPush disables the button and stores its
 * interactable flag in PlayerPrefs under the GameObject name. SetNameAndText renames the object
 * before the key check, so a later button with the same name finds the key and gets an all-green
 * color block.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUADUIButton : MonoBehaviour {

	private Button _button;
	private InteractableColorBlockState _cb;

	/// <summary>
	/// Every state is green with multiplier 1, so the button looks the same whether enabled,
	/// highlighted, pressed or disabled.
	/// </summary>
	private class InteractableColorBlockState{
		public InteractableColorBlockState(){
			_colorBlock = new ColorBlock();
			_colorBlock.normalColor = Color.green;
			_colorBlock.disabledColor = Color.green;
			_colorBlock.highlightedColor = Color.green;
			_colorBlock.pressedColor = Color.green;
			_colorBlock.colorMultiplier = 1;
		}
		ColorBlock _colorBlock;
		public ColorBlock colorBlock{
			get{return _colorBlock;}
		}
	}

	void SetButtonState(string str){
		if (PlayerPrefs.HasKey (str)) {
			_cb = new InteractableColorBlockState ();

			_button = GetComponent<Button> ();
			_button.colors = _cb.colorBlock;
		} 
	}

	void ResetButtonState(string str){
		if (PlayerPrefs.HasKey (str)) {
			PlayerPrefs.DeleteKey (str);
		}
	}

	void SaveButtonValue(){
		_button = GetComponent<Button> ();

		PlayerPrefs.SetString (gameObject.name, _button.interactable.ToString ());
	}

	public void SetNameAndText(string name, string text){
		gameObject.name = name;
		SetButtonState (name);

		GetComponent<Button> ().transform.FindChild ("Text").GetComponent<Text> ().text = text;
	}

	public void SetNameAndText(string str){
		gameObject.name = str;
		SetButtonState (str);
		GetComponent<Button> ().transform.FindChild ("Text").GetComponent<Text> ().text = str;
	}

	public void OnPush(){
		_button = GetComponent<Button> ();
		_button.interactable = false;
		SaveButtonValue ();
	}
}
