/*
 * Wraps a caller-supplied content object in a modal dialog with an optional title and a row of
 * buttons. ShowWithButton turns OK and Cancel callbacks into ButtonInfo entries and hands them to
 * Show. Show parents the content, grows the content size to fit the title and the button row,
 * centres the buttons, sizes the dialog and then plays the show animation. The animation and
 * will-hide overrides forward to the content set by Show, so Show must run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// コンテンツダイアログ.
/// ボタン付き
/// </summary>
public class MUContentDialog : MUDialog {
	private const int MIN_CONTENT_WIDT_WITH_CLOSE_BUTTON = 540;
	private const int MIN_CONTENT_WIDTH = 460;

	[SerializeField] private Image _base;

	[SerializeField] private RectTransform _title;
	[SerializeField] private Text _titleLabel;

	[SerializeField] private RectTransform _contentContainer;

	[SerializeField] private RectTransform _buttonContainer;
	[SerializeField] private bool _adjustButtons;

	private MUDialogButton[] _buttons = null;
	private MUDialogContent _content;

	public static MUContentDialog GetContentDialog(bool systemDialog=false, bool only=true) {
		return (LoadAndInstantiate<MUContentDialog>("MUContentDialog", systemDialog, only));
	}
	public void ShowWithButton(string title, MUDialogContent content, System.Action okAction=null, string okText=null, System.Action cancelAction=null, string cancelText=null, System.Action completion=null) {
		// A Cancel button exists only when a cancel action or cancel text is given. Each button
		// first calls the content's OnCancel or OnOk and then the caller's action.
		var cancelButtonInfo = (cancelAction != null || cancelText != null) ? new ButtonInfo(ButtonInfo.Type.Cancel, cancelText != null ? cancelText : "Cancel", MUDialogButton.ColorType.Red, () => { content.OnCancel(); if (cancelAction != null) { cancelAction(); } }) : null;
		// The OK button is green when a Cancel button sits beside it and red when it stands alone.
		var okButtonInfo = new ButtonInfo(ButtonInfo.Type.Ok, okText != null ? okText : "OK", (cancelButtonInfo != null) ? MUDialogButton.ColorType.Green : MUDialogButton.ColorType.Red, () => { content.OnOk(); if (okAction != null) { okAction(); } });

		// With two buttons, Cancel comes first, so it is laid out to the left of OK.
		Show(title, content, (cancelButtonInfo != null) ? new[] { cancelButtonInfo, okButtonInfo } : new[] { okButtonInfo }, completion);
	}

	protected override void UpdateShowAnimation(float value) {
		_content.UpdateShowAnimation(value);
	}

	protected override void UpdateHideAnimation(float value) {
		_content.UpdateHideAnimation(value);
	}

	protected override void OnWillHide(bool ok) {
		_content.OnWillHide();
		base.OnWillHide(ok);
	}

	public void Show(string title, MUDialogContent content, ButtonInfo[] buttonInfos, System.Action completion=null) {
		this.Reset();

		_content = content;
		_completion = completion;

		// Passing false keeps the content's local position and scale, so its layout is not
		// distorted by the container's transform.
		content.transform.SetParent(_contentContainer.transform, false);

		int buttonCount = 0;
		bool containCancelButton = false;

		var contentSize = _content.size;

		if (_title != null) {
			if (string.IsNullOrEmpty(title)) {
				_title.SetActive(false);
				// With no title, the title bar is hidden and the base's top offset is fixed at 80.
				_base.rectTransform.SetOffsetMaxY(80);
			} else {
				_title.SetActive(true);
				if (_titleLabel != null) {
					_titleLabel.text = title;
					var titleSize = _titleLabel.CalcSetSize(MUDialogContent.contentMaxSize);
					// Content narrower than the title is widened to the title width plus a 40
					// margin: content 300 and title 400 give 440.
					if (contentSize.x < titleSize.x) {
						contentSize.x = titleSize.x + 40;
					}
				}
			}
		}

		if (buttonInfos != null) {
			// The array is sized for every entry, but Close entries get no visible button, so it
			// is trimmed after the loop.
			_buttons = new MUDialogButton[buttonInfos.Length];
			foreach (ButtonInfo info in buttonInfos) {
				if (info.type == ButtonInfo.Type.Close) {
					// closeはボタン無し
					containCancelButton = true;
					continue;
				}

				var button = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");
				_buttons[buttonCount] = button;
				buttonCount++;
				SetupButton(button, info);
				// Ids are numbered from 1 in creation order (dialogButton1, dialogButton2). System
				// dialogs get an empty id.
				button.buttonId = isSystemDialog ? string.Empty : ("dialogButton" + buttonCount.ToString());

				if (info.type == ButtonInfo.Type.Cancel) {
					containCancelButton = true;
				}
		
			}
			if (buttonCount < _buttons.Length) {
				Array.Resize(ref _buttons, buttonCount);
			}

			// Every button takes the widest button's width, with a floor of 240. A lone button
			// also gets at least 40% of the content width, so one 200-wide button in 700-wide
			// content becomes 280.
			if (_adjustButtons) {
				float maxWidth = 0;
				foreach (var button in _buttons) {
					if (button.width > maxWidth) {
						maxWidth = button.width;
					}
				}

				if (_buttons.Length == 1 && maxWidth < contentSize.x * 0.4f) {
					maxWidth = contentSize.x * 0.4f;
				}

				if (maxWidth < 240) {
					maxWidth = 240;
				}

				foreach (var button in _buttons) {
					// Size fitting is turned off so the shared width set on the next line is kept.
					button.adjustSizeX = false;
					button.width = maxWidth;
				}
			}

			// ボタンの配置
			float buttonMargin = 24;
			// Total width is all button widths plus 24 between each pair. Two 240 buttons give
			// 504, so buttonLeft starts at -252 and the centres land at -132 and 132. Each button
			// sits at half the container's height.
			float totalButtonWith = (_buttons.Length - 1) * buttonMargin;
			foreach (var button in _buttons) {
				totalButtonWith += button.width;
			}
			float buttonLeft = - totalButtonWith * 0.5f;
			foreach (var button in _buttons) {
				float half = button.width * 0.5f;
				buttonLeft += half;
				button.transform.localPosition = new Vector3(buttonLeft, _buttonContainer.sizeDelta.y * 0.5f, 0.0f);
				buttonLeft += half + buttonMargin;
			}

			_buttonContainer.SetWidth(totalButtonWith);
			// The content is widened if the button row is wider, so the row never overhangs the
			// dialog.
			if (contentSize.x < totalButtonWith) {
				contentSize.x = totalButtonWith;
			}
		}

		// The dialog frame and the content get the same final size.
		_dialog.size = contentSize;
		_content.size = contentSize;

		// The button container is hidden when only Close entries, or no entries, were given.
		if (buttonCount > 0) {
			_buttonContainer.SetActive(true);
		} else {
			_buttonContainer.SetActive(false);
		}
		// 表示位置調整
		_dialog.SetLocalPositionY(-_base.transform.localPosition.y);

		// The content's OnDidShow runs after the show animation has finished.
		PlayShow(() => {
			_content.OnDidShow();
		});
	}

	/// <summary>
	/// The index is into the trimmed button array, so Close entries are not counted.
	/// </summary>
	public void SetButton(int index, bool active, MUDialogButton.ColorType color) {
		var button = _buttons[index];
		button.colorType = color;
		button.buttonActive = active;
	}

	public void SetCost(int index, int value) {
	}
}
