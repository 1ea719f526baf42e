/*
 * Static helpers that build the two trade dialogs. ShowTradeConfirmDialog fills confirmation
 * content and creates cancel and OK buttons that call the content's handler before the optional
 * callback. It also subscribes to oncountChanged so OK turns off while the selection is 0.
 * ShowTradeFinishDialog shows the completion content with a single close action. The confirmation
 * content's OnOk opens the finish dialog once the buy call finishes.
 */
using UnityEngine;
using Weltavan.ServerApi.SApis.LoginBonus;
using UnityEngine.UI;
using System;

public class MUTradeDialog : MUDialogs
{
    public static void ShowTradeConfirmDialog(
      MUTradeData.DialogSetUpData data,
      System.Action okAction = null,
      System.Action cancelAction = null,
      System.Action completion = null)
    {
        var dialogcontentBase = MUDCTradeConfirmation.GetContent();

        // SetContent runs before the handler below is attached and does not raise oncountChanged,
        // so the OK state is first adjusted on the first UpdateCount.
        dialogcontentBase.SetContent(data);

        var cancelButtonInfo = new MUDialog.ButtonInfo(
            MUDialog.ButtonInfo.Type.Cancel, "いいえ", MUDialogButton.ColorType.Red,
            () =>
            {
                dialogcontentBase.OnCancel();
                if (cancelAction != null)
                    cancelAction();
            });


        var okButtonInfo = new MUDialog.ButtonInfo(
            MUDialog.ButtonInfo.Type.Ok,
            "交換する", MUDialogButton.ColorType.Green,
            () =>
            {
                // The content's OnOk starts the buy call; okAction runs right after, without
                // waiting for the server.
                dialogcontentBase.OnOk();
                if (okAction != null)
                    okAction();
            });

        // The handler captures okButtonInfo so each count change can enable or disable that same
        // button.
        dialogcontentBase.oncountChanged += () =>
        {
            if (dialogcontentBase.currentselect == 0)
            {
                okButtonInfo.SetActive(false);
            }
            else
            {
                okButtonInfo.SetActive(true);
            }
        };

        var dialog = MUContentDialog.GetContentDialog(false, true);
        dialog.Show("アイテム交換確認",
            dialogcontentBase,
            new MUDialog.ButtonInfo[]
            {
                cancelButtonInfo,
                okButtonInfo
            },
            completion);
    }

    public static void ShowTradeFinishDialog(
      MUTradeData.DialogSetUpData data,
      System.Action okAction = null,
      System.Action completion = null)
    {
        var dialogcontentBase = MUDCTradeFinsh.GetContent();
        dialogcontentBase.SetContent(data);
        var dialog = MUContentDialog.GetContentDialog(false, true);
        // okAction is attached to the close button; the second button's action and label are
        // passed as null.
        dialog.ShowWithButton("交換完了", dialogcontentBase, okAction, "閉じる", null, null, completion);
    }
}
