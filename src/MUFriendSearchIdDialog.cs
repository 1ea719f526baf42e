/*
 * Dialog for entering a numeric user id. It shows the local player's own id, builds a cancel
 * button and a search button, lays them out centred in a container and then plays the show
 * animation. The search button passes the parsed id to the caller's action.
 */
using UnityEngine;
using UnityEngine.UI;


public class MUFriendSearchIdDialog : MUDialog {
	[SerializeField] private RectTransform _buttonContainer;
	[SerializeField] private InputField _input;
	[SerializeField] private Text _myUserId;

	private MUDialogButton[] _buttons;

	/// <summary>
	/// int.Parse throws on empty, non-numeric or out-of-range input.
	/// </summary>
	public int inputUserId {
		get { return int.Parse(_input.text); }
	}

	public static MUFriendSearchIdDialog GetContentDialog(bool systemDialog = false) 
	{
		return MUDialog.LoadAndInstantiate<MUFriendSearchIdDialog>("MUFriendSearchIdDialog",
			systemDialog, true);
	}

	public void ShowWithButton(System.Action<int> changeAction = null, string changeText = null, System.Action closeAction = null, string closeText = null, System.Action completion = null) 
	{
		_myUserId.text = "自分のID:" + MUGameManager.instance.ownUserData.userId.ToString ();
		// TryParse means text that is not a valid int makes the search button do nothing, unlike
		// inputUserId, which throws.
		var changeButtonAction = new System.Action(() => {
			int userId;
			if (changeAction != null && int.TryParse(_input.text, out userId)) {
				changeAction(userId);
			}
		});
		// Whatever their names say, closeButtonInfo is the Ok/search button and changeButtonInfo
		// the Cancel one; the cancel button is listed first, so it is placed leftmost.
		ButtonInfo closeButtonInfo = new ButtonInfo(ButtonInfo.Type.Ok, changeText != null ? changeText : "検索", MUDialogButton.ColorType.Green, changeButtonAction);
		ButtonInfo changeButtonInfo = new ButtonInfo(ButtonInfo.Type.Cancel, closeText != null ? closeText : " 閉じる", MUDialogButton.ColorType.Red, closeAction);
		var buttonInfoList = new ButtonInfo[] {changeButtonInfo, closeButtonInfo};
		Show(buttonInfoList, completion);
	}

	public void Show(ButtonInfo[] buttonInfos, System.Action completion) {
		Reset ();
		
		_completion = completion;
		
		int buttonIndex = 0;
		// With null buttonInfos the building and layout are skipped, but the container is still
		// shown and the animation plays.
		if (buttonInfos != null) {
			// Sized to all infos; Close entries are skipped, so the array is trimmed to the buttons
			// actually added before the width loops below.
			_buttons = new MUDialogButton[buttonInfos.Length];
			
			foreach (ButtonInfo buttonInfo in buttonInfos) {
				if (buttonInfo.type == ButtonInfo.Type.Close) {
					continue;
				}
				
				var button = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");
				_buttons[buttonIndex] = button;
				++buttonIndex;

				SetupButton(button, buttonInfo);
				// Ids count from 1 because buttonIndex is incremented first, so the first shown
				// button becomes dialogButton1; system dialogs get an empty id.
				button.buttonId = (isSystemDialog) ? string.Empty : "dialogButton" + buttonIndex;
			}
			
			System.Array.Resize(ref _buttons, buttonIndex);
			const float BUTTON_MIN_SPACING = 75f;
			const float BUTTON_HEIGHT = 112f;
			// Total width is the button widths plus one gap per adjacent pair. For example, widths
			// 200 and 300 give 500 + 75 = 575, so xPos starts at -287.5, the first centre lands at
			// -187.5 and the second at 137.5, ending flush at +287.5.
			float totalWidth = ((_buttons.Length - 1) * BUTTON_MIN_SPACING);
			
			foreach (var button in _buttons) {
				totalWidth += button.width;
			}
			
			// センター詰め
			float xPos = -totalWidth * 0.5f;
			float halfW = 0.0f;
			
			foreach (var button in _buttons) {
				halfW = button.width * 0.5f;
				xPos += halfW;
				
				button.transform.localPosition = new Vector3(xPos, 0, 0);
				
				button.height = BUTTON_HEIGHT;
				
				xPos += halfW + BUTTON_MIN_SPACING;
			}
			
			_buttonContainer.SetWidth(totalWidth);
		}
		
		_buttonContainer.SetActive(true);
		PlayShow();
	}
}
