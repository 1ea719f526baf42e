/*
 * Builds and shows the data transfer dialogs: the settings top, code entry, code issue and issue
 * result. Each method takes a content object from its GetContent, fills it, and hands it to a
 * content dialog from MUContentDialog.GetContentDialog(false, true) together with its buttons. In
 * the entry and issue dialogs the OK button starts with the active state the content reports and
 * is set again on every onTextChanged event, so the button follows what the user types. The class
 * keeps no state of its own; everything a dialog needs lives in its content object and in the
 * closures given to the buttons.
 */
using UnityEngine;

/// <summary>
/// データ引き継ぎのダイアログ群. 引き継ぎ設定、コード発行、発行結果、引き継ぎコード入力.
/// </summary>
public class MUInheritingDataDialog
{
    /// <summary>
    /// 引き継ぎ設定
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="buttonText">発行ボタンのテキスト</param>
    /// <param name="closeAction">閉じるボタンのアクション</param>
    /// <param name="onIssue">発行ボタンのアクション</param>
    public static void ShowInheritingDataDialog(string title, string buttonText, System.Action closeAction, System.Action onIssue)
    {
        MUDCInheritingDataTop content = MUDCInheritingDataTop.GetContent();
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // The call takes actions and labels in pairs: onIssue goes with buttonText and closeAction
        // with the close label, so the issue action runs only from the issue button.
        contentDialog.ShowWithButton(title, content, onIssue, buttonText, closeAction, "閉じる");
    }

    /// <summary>
    /// 引き継ぎコード入力. コードとパスワードが条件を満たすまで決定ボタンは押せない.
    /// </summary>
    public static void ShowInheritingDataDialogTakeDataInput(string title, string code = null, string pass = null)
    {
        MUDCInheritingData content = MUDCInheritingData.GetContent();
        // code and pass default to null, so the same dialog can open empty or already filled in
        // with a known code and password.
        content.SetContent(code, pass);
        MUDialog.ButtonInfo cancelButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel,
                                                                        "閉じる",
                                                                        MUDialogButton.ColorType.Red, () => {
                                                                            content.OnCancel();
                                                                        });
        MUDialog.ButtonInfo okButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok,
                                                                    "決定",
                                                                    MUDialogButton.ColorType.Green, () => {
                                                                        content.OnOk();
                                                                        content.Decide();
                                                                    });
        // The button's state is set once before the dialog is shown. Without this line it would
        // keep its default state until the first text change, which could leave OK pressable on
        // empty input.
        okButtonInfo.SetActive(content.decidebuttonActive());
        // The handler captures this okButtonInfo, so every text change after Show updates the same
        // button that the dialog is holding.
        content.onTextChanged += () => {
            okButtonInfo.SetActive(content.decidebuttonActive());
        };
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        contentDialog.Show(title, content, new MUDialog.ButtonInfo[] { cancelButtonInfo, okButtonInfo });
    }

    /// <summary>
    /// コード発行. パスワードが条件を満たすまで設定ボタンは押せない.
    /// </summary>
    public static void ShowInheritingDataDialogCreate(string title, string code)
    {
        MUDCInheritingDataCreate content = MUDCInheritingDataCreate.GetContent();
        // Only the code is passed here; the password is typed in the dialog, and onTextChanged
        // below keeps the 設定 button disabled until decidebuttonActive accepts it.
        content.SetContent(code);
        MUDialog.ButtonInfo cancelButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel,
                                                                        "閉じる",
                                                                        MUDialogButton.ColorType.Red, () => {
                                                                            content.OnCancel();
                                                                        });
        MUDialog.ButtonInfo okButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok,
                                                                    "設定",
                                                                    MUDialogButton.ColorType.Green, () => {
                                                                        content.OnOk();
                                                                        content.TestCall();
                                                                    });
        // Same gating as the entry dialog: set once here, then again on every onTextChanged event.
        okButtonInfo.SetActive(content.decidebuttonActive());
        content.onTextChanged += () => {
            okButtonInfo.SetActive(content.decidebuttonActive());
        };
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        contentDialog.Show(title, content, new MUDialog.ButtonInfo[] { cancelButtonInfo, okButtonInfo });
    }

    /// <summary>
    /// 発行結果. 発行したコードとパスワードを見せる.
    /// </summary>
    public static void ShowInheritingDataDialogCreateSucces(string id, string pass)
    {
        MUDCInheritingDataCreateResult content = MUDCInheritingDataCreateResult.GetContent();
        // The issued id and password go into the content so the user can see them and write them
        // down.
        content.SetContent(id, pass);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // The only button carries a null action, so this dialog reports nothing back to its
        // caller.
        contentDialog.ShowWithButton("引き継ぎコード発行", content, null, "閉じる");
    }
}
