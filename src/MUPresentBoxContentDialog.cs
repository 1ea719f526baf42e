/*
 * Present-box dialog wrapper. GetContentDialog loads the prefab, and ShowWithButton turns OK and
 * optional Cancel settings into button infos for Show. Show parents the content, creates and
 * centres a button for each non-Close info, widens the dialog to fit, and plays the show
 * animation. Show and hide animation steps are passed on to the content. When there are no buttons
 * and no close entry, the dialog hides itself once the touch or left mouse button is released.
 */
using UnityEngine;

using PRITALIX;
using System;

/// <summary>
/// <para>プレゼント用ダイアログコンテントのラップ</para>
/// </summary>
public class MUPresentBoxContentDialog : MUDialog
{
    private const int MIN_CONTENT_WIDT_WITH_CLOSE_BUTTON = 540;
    private const int MIN_CONTENT_WIDTH = 460;

    /// <summary>
    /// 部品を制御する為のバック
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image _base;
    /// <summary>
    /// コンテンツ領域
    /// </summary>
    [SerializeField]
    private RectTransform _contentContainer;
    /// <summary>
    /// ボタン領域
    /// </summary>
    [SerializeField]
    private RectTransform _buttonContainer;

    /// <summary>
    /// ボタン部品群
    /// </summary>
    private MUDialogButton[] _buttons;
    /// <summary>
    /// ダイアログコンテント
    /// </summary>
    private MUDialogContent _content;

    /// <summary>
    /// ゲットコンテントダイアログ
    /// </summary>
    public static MUPresentBoxContentDialog GetContentDialog(bool systemDialog = false)
    {
        return MUPresentBoxContentDialog.LoadAndInstantiate<MUPresentBoxContentDialog>("MUPresentBoxContentDialog", systemDialog);
    }




    /// <summary>
    /// ボタン付きダイアログの表示
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="content">コンテント</param>
    /// <param name="okAction">OK押下時の処理</param>
    /// <param name="okText">OKボタンに表示するテキスト、nullの場合はデフォルト値が表示される</param>
    /// <param name="cancelAction">Cancel押下時の処理、nullの場合はボタンが表示されない</param>
    /// <param name="cancelText">Cancelボタいんに表示するテキスト、nullの場合はデフォルト値が表示される。cancelActionがnull且つtextがnullでない場合はボタンが表示される</param>
    /// <param name="completion">表示開始時に呼ばれる処理</param>
    public void ShowWithButton(string title, MUDialogContent content, System.Action okAction = null, string okText = null, System.Action cancelAction = null, string cancelText = null, System.Action completion = null)
    {
        // OK is always created, with the label "OK" when okText is null.
        MUDialog.ButtonInfo okButtonInfo = new ButtonInfo(MUDialog.ButtonInfo.Type.Ok, okText != null ? okText : "OK", MUDialogButton.ColorType.Green, okAction);
        // Cancel appears if either its action or its text is given. For example, a cancelText with
        // a null action still shows a Cancel button that runs nothing.
        MUDialog.ButtonInfo cancelButtonInfo = (cancelAction != null || cancelText != null) ?
                    new ButtonInfo(MUDialog.ButtonInfo.Type.Cancel, cancelText != null ? cancelText : "Cancel", MUDialogButton.ColorType.Yellow, cancelAction) :
                    null;

        // OK comes first, so it takes index 0 in SetButton.
        MUDialog.ButtonInfo[] buttonInfos = cancelButtonInfo != null ? new MUDialog.ButtonInfo[] { okButtonInfo, cancelButtonInfo } : new ButtonInfo[] { okButtonInfo };

        this.Show(title, content, buttonInfos, completion);
    }

    /// <summary>
    /// ダイアログのアニメーション
    /// </summary>
    protected override void UpdateShowAnimation(float value)
    {
        // Relies on Show having set _content before PlayShow.
        _content.UpdateShowAnimation(value);
    }

    /// <summary>
    /// ダイアログのアニメーション
    /// </summary>
    protected override void UpdateHideAnimation(float value)
    {
        _content.UpdateHideAnimation(value);
    }


    /// <summary>
    /// ダイアログ表示本体
    /// </summary>
    public void Show(string title, MUDialogContent content, MUDialog.ButtonInfo[] buttonInfos, System.Action completion)
    {
        Reset();
        _content = content;
        _completion = completion;
        // Passing false keeps the content's local layout rather than its world position.
        content.transform.SetParent(_contentContainer.transform, false);
        int buttonNo = 0;
        bool includeCloseButton = false;

        Vector2 dialogSize = _content.size;


        if (buttonInfos != null)
        {
            // Sized for every info, then trimmed by Resize, because Close infos get no button.
            // [Ok, Close, Cancel] ends with 2 buttons.
            _buttons = new MUDialogButton[buttonInfos.Length];

            foreach (MUDialog.ButtonInfo bi in buttonInfos)
            {
                if (bi.type == MUDialog.ButtonInfo.Type.Close)
                {
                    includeCloseButton = true;
                    continue;
                }
                MUDialogButton b = this._buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");

                _buttons[buttonNo] = b;
                ++buttonNo;
                SetupButton(b, bi);

                // IDs count from 1 because buttonNo was already incremented; system dialogs get an
                // empty ID.
                b.buttonId = isSystemDialog ? string.Empty : "dialogButton" + buttonNo;
                if (bi.type == ButtonInfo.Type.Cancel)
                {
                    includeCloseButton = true;
                }
            }

            System.Array.Resize(ref _buttons, buttonNo);

            // Total width is the sum of button widths plus 20 between each pair. With widths 200
            // and 160 the total is 380, posX starts at -190, and the centres land at -90 and 110.
            float space = 20.0f;
            float buttonContainerWidth = (_buttons.Length - 1) * space;

            foreach (MUDialogButton b in _buttons)
                buttonContainerWidth += b.width;

            float posX = -buttonContainerWidth * 0.5f;
            foreach (MUDialogButton b in _buttons)
            {
                float w = b.width * 0.5f;
                posX += w;
                // Buttons are placed vertically at half the container's height.
                b.transform.localPosition = new Vector3(posX, _buttonContainer.sizeDelta.y * 0.5f);
                posX += w + space;
            }

            _buttonContainer.SetWidth(buttonContainerWidth);

            // The dialog is widened so it is never narrower than its button row.
            if (dialogSize.x < buttonContainerWidth)
            {
                dialogSize.x = buttonContainerWidth;
            }
        }


        _dialog.size = dialogSize;


        //ボタンが１つも無い場合か、
        if (buttonNo <= 0)
        {
            _buttonContainer.SetActive(false);
        }
        else
        {
            _buttonContainer.SetActive(true);
        }


        //格納したボタンが０かつ閉じるボタンが無い場合
        if (buttonNo == 0 && !includeCloseButton)
        {
            // Checked every frame; once no touch and no left mouse button is held, the dialog
            // hides and the loop stops.
            UUExtEventDelegator.Loop(this, () =>
            {
                if (UnityEngine.Input.touchCount == 0 && !Input.GetMouseButton(0))
                {
                    this.Hide();
                    return false;
                }
                return true;
            }, true);
        }

        PlayShow();
    }



    /// <summary>
    /// ボタンのアクティブ切替
    /// </summary>
    public void SetButton(int index, bool active, MUDialogButton.ColorType color)
    {
        // The index counts only created buttons, so Close entries are not counted.
        MUDialogButton button = _buttons[index];
        button.colorType = color;
        button.buttonActive = active;
    }

    public void SetCost(int index, int value)
    {
    }
}
