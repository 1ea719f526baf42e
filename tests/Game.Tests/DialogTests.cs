// Tests of the dialogs and widgets: the content dialog's button row, the message dialog's actions, the name entry, the list view and the progress dialog, driven by taps.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class DialogTests : GameRun
{
	/// <summary>
	/// Each test gets a Canvas for the dialogs to open under.
	/// </summary>
	public DialogTests() => new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();

	static MUUIButton Button(string id) => (MUUIButton)MUUIButton.GetButton(id);

	static string Label(MUUIButton button) => button.GetComponentInChildren<Text>().text;

	static void TapButton(string id) => EventSystem.Tap(Button(id).gameObject);

	/// <summary>
	/// Finds an active Text whose text matches exactly, or null if there is none.
	/// </summary>
	static Text Showing(string text) => Array.Find(Object.FindObjectsOfType<Text>(), t => t.text == text && t.gameObject.activeInHierarchy);

	[Fact]
	public void ContentDialogButtonRowFollowsTheArguments()
	{
		var dialog = MUContentDialog.GetContentDialog();
		// With only one callback and no labels, the content dialog has a single OK button.
		dialog.ShowWithButton("タイトル", MUDCLabel.GetContent(), () => { });
		Host.RunFrame();
		Assert.Equal("OK", Label(Button("dialogButton1")));
		Assert.Null(MUUIButton.GetButton("dialogButton2"));

		MUDialogs.Show("タイトル", "本文", () => { }, null, null, "いいえ");
		Host.RunSeconds(1f);
		// Opening the message dialog destroys the content dialog.
		Assert.True(dialog == null);
		Assert.Equal("いいえ", Label(Button("dialogButton1")));
		Assert.Equal("OK", Label(Button("dialogButton2")));
		var cancel = Button("dialogButton1").GetComponentInParent<MUDialogButton>();
		var ok = Button("dialogButton2").GetComponentInParent<MUDialogButton>();
		Assert.Equal(MUDialogButton.ColorType.Red, cancel.colorType);
		Assert.Equal(MUDialogButton.ColorType.Green, ok.colorType);
		Assert.Equal(cancel.width, ok.width);
		Assert.True(ok.width >= 240f);
		// With a cancel label, cancel comes first in red and OK second in green. Both buttons have
		// the same width of at least 240, placed mirror-wise around the centre.
		Assert.Equal(-cancel.transform.localPosition.x, ok.transform.localPosition.x, 3);

		MUDialogs.ShowSystem("通信エラー", () => { }, "リトライ", () => { }, "タイトルヘ");
		Host.RunFrame();
		var system = MUGameManager.instance.systemDialogRoot.GetComponentsInChildren<MUDialogButton>();
		// The system dialog's buttons have empty ids, so dialogButton2 still finds the message
		// dialog's OK.
		Assert.Equal(new[] { "", "" }, Array.ConvertAll(system, b => b.buttonId));
		Assert.Equal("リトライ", system[1].text);
		Assert.Equal("OK", Label(Button("dialogButton2")));
	}

	[Fact]
	public void MessageDialogRunsTheTappedButtonsActionThenCloses()
	{
		var calls = new List<string>();
		MUDialogs.Show("確認", "よろしいですか？", () => calls.Add("ok"), "はい", () => calls.Add("cancel"), "いいえ", () => calls.Add("done"));
		Host.RunSeconds(0.5f);
		Assert.NotNull(Showing("よろしいですか？"));

		Host.Tap("はい");
		Host.Tap("はい");
		Host.RunSeconds(1f);
		// The second tap on はい finds the dialog already closing. ok runs once, then the close
		// callback.
		Assert.Equal(new[] { "ok", "done" }, calls);
		Assert.Null(Showing("はい"));

		calls.Clear();
		MUDialogs.Show("確認", "よろしいですか？", () => calls.Add("ok"), "はい", () => calls.Add("cancel"), "いいえ");
		Host.RunSeconds(0.5f);
		TapButton("dialogButton1");
		Host.RunSeconds(1f);
		// The cancel button runs only its own action. No close callback was passed here.
		Assert.Equal(new[] { "cancel" }, calls);
		Assert.Null(MUUIButton.GetButton("dialogButton1"));
	}

	[Fact]
	public void NameEntryKeepsDecideDisabledWhileTheNameIsEmpty()
	{
		string entered = null;
		MUDialogs.ShowCreateUserName("", name => entered = name);
		Host.RunSeconds(0.5f);
		var decide = Button("dialogButton1");
		Assert.Equal("決定", Label(decide));
		Assert.False(decide.interactable);

		Host.Tap("決定");
		// An empty starting name leaves 決定 disabled, so tapping it does nothing.
		Assert.Null(entered);

		Host.Type("NameInput", "あいり");
		Assert.True(decide.interactable);
		Host.Type("NameInput", "");
		// Clearing the name disables 決定 again.
		Assert.False(decide.interactable);
		Host.Type("NameInput", "あいり");
		Host.Tap("決定");
		Assert.Equal("あいり", entered);
	}

	[Fact]
	public void ListViewSelectsTheTappedRowAndRaisesItsEvents()
	{
		int picked = -1;
		MUUIListItemView.Info pickedInfo = null;
		MUDialogs.ShowList("選択", new[] { "赤", "青", "緑" }, 1, (index, info) => { picked = index; pickedInfo = info; });
		Host.RunSeconds(0.5f);
		var list = Object.FindObjectOfType<MUDCList>();
		var controller = list.GetComponentInChildren<MUUIListViewController>();
		// Index 1 is selected at the start, and its text fills the Selected label.
		Assert.Equal(1, list.selectedIndex);
		Assert.Equal("青", Host.Find("Selected").GetComponent<Text>().text);

		var clicks = new List<int>();
		int selections = 0;
		controller.onClickItem.AddListener(clicks.Add);
		controller.onSelectedItem.AddListener(() => selections++);
		Host.Tap("緑");
		Assert.Equal(new[] { 2 }, clicks);
		// A tap raises onClickItem with the row index and onSelectedItem once, and it updates the
		// Selected label.
		Assert.Equal(1, selections);
		Assert.Equal("緑", list.selectedItem.text);
		Assert.Equal("緑", Host.Find("Selected").GetComponent<Text>().text);

		controller.AddItemInfo(new MUUIListItemView.Info("白"));
		// An added item raises the count to 4 and is shown at once.
		Assert.Equal(4, controller.itemInfosCount);
		Assert.NotNull(Showing("白"));

		TapButton("dialogButton1");
		Assert.Equal(2, picked);
		// OK hands the selected index and its info to the callback.
		Assert.Equal("緑", pickedInfo.text);
	}

	[Fact]
	public void ProgressDialogShowsThePercentAndCancelsOnlyWhenAsked()
	{
		Action<float> setProgress;
		Action<string> setMessage;
		var dialog = MUDialogs.ShowProgress("ダウンロード", "ダウンロード中です...", out setProgress, out setMessage);
		Host.RunSeconds(0.5f);
		// Without a cancel callback the progress dialog has no button.
		Assert.Null(MUUIButton.GetButton("dialogButton1"));
		setProgress(0.5f);
		// The fraction is shown as a whole percent, with a smaller % sign. For example, 0.5 gives
		// 50 and 1 gives 100.
		Assert.Equal("50<size=30>%</size>", Host.Find("Percent").GetComponent<Text>().text);
		setProgress(1f);
		Assert.Equal("100<size=30>%</size>", Host.Find("Percent").GetComponent<Text>().text);
		setMessage("完了しました");
		Assert.NotNull(Showing("完了しました"));
		dialog.Hide();
		Host.RunSeconds(1f);

		bool cancelled = false;
		MUDialogs.ShowProgress("ダウンロード", "ダウンロード中です...", out setProgress, () => cancelled = true);
		Host.RunSeconds(0.5f);
		// With a cancel callback the dialog gets a キャンセル button, whose tap runs that callback.
		Assert.Equal("キャンセル", Label(Button("dialogButton1")));
		TapButton("dialogButton1");
		Assert.True(cancelled);
	}
}
