/*
 * Shows a titled dialog with a cancel button and a confirm button, each with a default label when
 * no text is given. ShowWithButton sets the title, adds the finish callback and calls Show with
 * the cancel button first. Show creates a button for every entry that is not of the Close type,
 * lays them out in a centered row and plays the show animation with the finish callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUCastSelectDialog : MUDialog {
	//単発プレイ終了時コールバック用
	private Action _finishPlayShowAction;
	[SerializeField] RectTransform _buttonContainer;
	[SerializeField] Text _title;
	private MUDialogButton[] _buttons;
	public static MUCastSelectDialog GetContentDialog (bool systemDialog = false) {
		// Loads and instantiates the "MUCastSelectDialog" prefab through the base class helper.
		return LoadAndInstantiate<MUCastSelectDialog> ("MUCastSelectDialog", systemDialog, true);
	}

	public void ShowWithButton(string title, Action finishPlayShowAction = null, 
		Action changeAction = null, string changeText = null,
		Action closeAction = null, string closeText = null, Action completion = null)
	{
		
		SetupDialog(title, finishPlayShowAction);
		
		ButtonInfo changeButton = new ButtonInfo(ButtonInfo.Type.Ok, changeText != null ? changeText : "決定", MUDialogButton.ColorType.Green, changeAction);
		ButtonInfo closeButton = new ButtonInfo(ButtonInfo.Type.Cancel, closeText != null ? closeText : "戻る ", MUDialogButton.ColorType.Red, closeAction);

		// The cancel button comes first, so it is placed on the left.
		var buttonInfos = new ButtonInfo[] {closeButton, changeButton};
		Show(buttonInfos, completion);

	}

	private void SetupDialog(string title, Action finishPlayShowAction = null)
	{
		_title.text = title;
		// Uses += so finish callbacks from earlier calls on the same dialog stay attached.
		_finishPlayShowAction += finishPlayShowAction;

	}

	public void Show (ButtonInfo[] buttonInfos , Action completion) 
	{
		Reset ();
		_completion = completion;


		int buttonIdx = 0;

		bool hasCloseType = false;
		if (buttonInfos != null) {
			// Close-type entries create no button, so the array is trimmed to the buttons made
			// once they are all added.
			_buttons = new MUDialogButton[buttonInfos.Length];

			foreach(ButtonInfo buttonInfo in buttonInfos)
			{
				if (buttonInfo.type == ButtonInfo.Type.Close) 
				{
					hasCloseType = true;
				} else {
					MUDialogButton dialogButton = UUExt.AddChild<MUDialogButton> (_buttonContainer, "Dialog/MUDialogButton");

					_buttons [buttonIdx] = dialogButton;
					buttonIdx++;
					SetupButton (dialogButton, buttonInfo);
					// Ids count from 1 because buttonIdx is already incremented, and system
					// dialogs get an empty id.
					dialogButton.buttonId = isSystemDialog ? string.Empty : "dialogButton" + buttonIdx.ToString();

					if (buttonInfo.type == ButtonInfo.Type.Cancel) {
						hasCloseType = true;
					}
				}
			}

			Array.Resize(ref _buttons, buttonIdx);
			float buttonMargin = 75f;
			// The row width is the button widths plus 75 between neighbours. For widths 300 and
			// 200, the total is 575 and step starts at -287.5. The first center is -137.5 and the
			// second is 187.5, so the row is centered on 0.
			float totalWidth = (_buttons.Length - 1) * buttonMargin;
			foreach (MUDialogButton button in _buttons) 
			{
				totalWidth += button.width;
			}

			float step = -totalWidth * 0.5f;
			foreach (MUDialogButton button in _buttons) 
			{
				float hw = button.width * 0.5f;
				step += hw;

				button.transform.localPosition = new Vector3 (step, 0, 0);
				// Every button is set to a fixed height of 112.
				button.height = 112f;
				step += hw + buttonMargin;
			}

			UUExt.SetWidth (_buttonContainer, totalWidth);
		}

		UUExt.SetActive (_buttonContainer, true);

		// Starts the show animation and passes the finish callbacks that SetupDialog gathered.
		PlayShow(_finishPlayShowAction);
	}
}
