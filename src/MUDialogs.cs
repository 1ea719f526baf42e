/*
 * Static helpers that build a dialog's content object, fill it and show it in a dialog fetched
 * from MUContentDialog or MURankUpDialog. Most methods follow one order: get the content, call
 * SetContent, call GetContentDialog with a system flag and an only flag, then either
 * ShowWithButton with actions and labels or Show with a hand-built ButtonInfo array. The System
 * variants pass true as the first flag, and the Add methods pass false as the second flag and
 * return the dialog. The web view and policy dialogs first call the server API and build content
 * only inside its callback, when the response code is 0. Where this class builds its own buttons,
 * each callback notifies the content (OnOk or OnCancel) before invoking the caller's optional
 * action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MUDialogs
{
    static System.Action btx;
    /// <summary>
    /// Delegates to MUDialog.HideOnlyDialog; HideSystemDialog is the matching call for the system
    /// side.
    /// </summary>
    public static void Hide()
    {
        MUDialog.HideOnlyDialog();
    }
    /// <summary>
    /// Counterpart of Hide that delegates to MUDialog.HideOnlySystemDialog.
    /// </summary>
    public static void HideSystemDialog()
    {
        MUDialog.HideOnlySystemDialog();
    }

    /// <summary>
    /// テキストダイアログ表示
    /// </summary>
    /// <param name="title">title</param>
    /// <param name="message">message</param>
    /// <param name="okAction">OKボタン押下時のアクション
    /// nullならOKボタンを追加しない
    /// </param>
    /// <param name="okText">OKボタンのテキスト</param>
    /// <param name="cancelAction">Cancelボタン</param>
    /// <param name="cancelText">Cancelボタンのテキスト</param>
    public static void Show(string title,
                            string message,
                            System.Action okAction = null,
                            string okText = null,
                            System.Action cancelAction = null,
                            string cancelText = null,
                            System.Action completion = null)
    {
        // The label content is filled before the dialog is fetched, so the dialog receives content
        // that already holds the message; the second SetContent argument is always null in these
        // label helpers.
        MUDCLabel content = MUDCLabel.GetContent();
        content.SetContent(message, null);
        // The first flag false selects a non-system dialog and the second flag true is the only
        // flag, the pair most non-system helpers here use.
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // Every argument is passed through unchanged, including a null okAction or null labels.
        contentDialog.ShowWithButton(title, content, okAction, okText, cancelAction, cancelText, completion);
    }
    /// <summary>
    /// Same flow as the titled overload, but ShowWithButton receives a null title.
    /// </summary>
    public static void Show(string message,
                            System.Action okAction = null,
                            string okText = null,
                            System.Action cancelAction = null,
                            string cancelText = null,
                            System.Action completion = null)
    {
        MUDCLabel content = MUDCLabel.GetContent();
        content.SetContent(message, null);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        contentDialog.ShowWithButton(null, content, okAction, okText, cancelAction, cancelText, completion);
    }
    /// <summary>
    /// Untitled system variant: identical to the untitled Show except that GetContentDialog
    /// receives true as its first flag.
    /// </summary>
    public static void ShowSystem(string message,
                            System.Action okAction = null,
                            string okText = null,
                            System.Action cancelAction = null,
                            string cancelText = null,
                            System.Action completion = null)
    {
        MUDCLabel content = MUDCLabel.GetContent();
        content.SetContent(message, null);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(true, true);
        contentDialog.ShowWithButton(null, content, okAction, okText, cancelAction, cancelText, completion);
    }
    /// <summary>
    /// Titled system variant, combining the title of the first Show with the system flag of the
    /// overload above.
    /// </summary>
    public static void ShowSystem(string title,
                            string message,
                            System.Action okAction = null,
                            string okText = null,
                            System.Action cancelAction = null,
                            string cancelText = null,
                            System.Action completion = null)
    {
        MUDCLabel content = MUDCLabel.GetContent();
        content.SetContent(message, null);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(true, true);
        contentDialog.ShowWithButton(title, content, okAction, okText, cancelAction, cancelText, completion);
    }

    /// <summary>
    /// テキストダイアログ表示(スクロール表示)
    /// </summary>
    /// <param name="title">title</param>
    /// <param name="message">message</param>
    /// <param name="okAction">OKボタン押下時のアクション
    /// nullならOKボタンを追加しない
    /// </param>
    /// <param name="okText">OKボタンのテキスト</param>
    /// <param name="cancelAction">Cancelボタン</param>
    /// <param name="cancelText">Cancelボタンのテキスト</param>
    public static void ShowScrollText(string title,
                            string message,
                            System.Action okAction = null,
                            string okText = null,
                            System.Action cancelAction = null,
                            string cancelText = null,
                            System.Action completion = null)
    {
        // Uses scroll-text content instead of a label; the rest of the flow matches the titled
        // Show, including the non-system flag pair.
        MUDCScrollText content = MUDCScrollText.GetContent();
        content.SetContent(message, null);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        contentDialog.ShowWithButton(title, content, okAction, okText, cancelAction, cancelText, completion);
    }
    /// <summary>
    /// System-flag twin of ShowScrollText; only the first GetContentDialog argument differs.
    /// </summary>
    public static void ShowSystemScrollText(string title,
                            string message,
                            System.Action okAction = null,
                            string okText = null,
                            System.Action cancelAction = null,
                            string cancelText = null,
                            System.Action completion = null)
    {
        MUDCScrollText content = MUDCScrollText.GetContent();
        content.SetContent(message, null);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(true, true);
        contentDialog.ShowWithButton(title, content, okAction, okText, cancelAction, cancelText, completion);
    }

    /// <summary>
    /// リストダイアログ表示
    /// </summary>
    /// <param name="title">ダイアログタイトル</param>
    /// <param name="items">アイテムリスト</param>
    public static void ShowList(string title,
                                string[] items,
                                int selectedIndex = 0,
                                System.Action<int, MUUIListItemView.Info> okAction = null,
                                string okText = null,
                                System.Action cancelAction = null,
                                string cancelText = null,
                                System.Action completion = null)
    {
        // selectedIndex defaults to 0, the first entry of items, and is handed to the content
        // together with the array.
        MUDCList content = MUDCList.GetContent();
        content.SetContent(items, selectedIndex);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // The wrapper reads content.selectedIndex and content.selectedItem when OK is pressed, not
        // when the dialog opens, so the caller receives the final choice; since the wrapper itself
        // is never null, ShowWithButton always gets an OK action even when okAction is null.
        contentDialog.ShowWithButton(title, content, () => {
            if (okAction != null) {
                okAction(content.selectedIndex, content.selectedItem);
            }
        }, okText, cancelAction, cancelText, completion);
    }

    /// <summary>
    /// プログレスダイアログ表示
    /// </summary>
    /// <param name="title">ダイアログタイトル</param>
    /// <param name="message">ダイアログメッセージ</param>
    /// <param name="setProgress">状態を設定するaction</param>
    /// <param name="cancelAction">Cancelボタンのアクション
    /// nullなら追加しない
    /// </param>
    /// <param name="cancelText">Cancelボタンのテキスト</param>
    /// <returns>表示したダイアログ</returns>
    public static MUContentDialog ShowProgress(string title,
                                               string message,
                                               out System.Action<float> setProgress,
                                               System.Action cancelAction = null,
                                               string cancelText = null,
                                               System.Action completion = null,
        bool only = true,
                                               bool system = false)
    {
        // The message setter is produced by the full overload but discarded here, so callers of
        // this overload can only update the progress value.
        System.Action<string> setMsg;
        return ShowProgress(title, message, out setProgress, out setMsg, cancelAction, cancelText, completion, only, system);
    }
    public static MUContentDialog ShowProgress(string title,
                                               string message,
                                               out System.Action<float> setProgress,
                                               out System.Action<string> setMessage,
                                               System.Action cancelAction = null,
                                               string cancelText = null,
                                               System.Action completion = null,
        bool only = true,
                                               bool system = false)
    {
        // Progress content starts with the given message; later changes go through the setters
        // built below.
        MUDCProgress content = MUDCProgress.GetContent();
        content.SetContent(message);

        // Both setters capture this content object, so calling them after the dialog is open
        // writes straight into it; for example setProgress(0.5f) sets content.progress to 0.5 and
        // setMessage("x") sets content.text to "x".
        setProgress = (float pv) => {
            content.progress = pv;
        };
        setMessage = (string msg) => {
            content.text = msg;
        };

        // Unlike most helpers here, both flags come from the caller, with defaults system=false
        // and only=true.
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(system, only);
        // With a cancel action a single red Cancel button is built; without one the dialog is
        // shown with a null button array.
        if (cancelAction != null) {
            // cancelText falls back to a fixed label through ?? when it is null.
            MUDialog.ButtonInfo cancelButtonInfo = new MUDialog.ButtonInfo(
                MUDialog.ButtonInfo.Type.Cancel,
                cancelText ?? "キャンセル",
                MUDialogButton.ColorType.Red, () => {
                    // The content is told of the cancel before the caller's action runs.
                    content.OnCancel();
                    if (cancelAction != null) {
                        cancelAction();
                    }
                });
            contentDialog.Show(title, content, new MUDialog.ButtonInfo[] { cancelButtonInfo }, completion);
        } else {
            contentDialog.Show(title, content, null, completion);
        }
        // Returned so the caller holds the dialog alongside the two setters.
        return contentDialog;
    }

    /// <summary>
    /// 再確認ダイアログを表示する
    /// </summary>
    /// <param name="message">ダイアログメッセージ</param>
    /// <param name="detail">ダイアログ詳細メッセージ</param>
    /// <param name="okAction">OK 時のアクション</param>
    /// <param name="okText">OKボタンテキスト</param>
    /// <param name="cancelAction">Cancel 時のアクション</param>
    /// <param name="cancelText">次回から表示しないボタンのテキスト</param>
    /// <param name="completion">開く操作がしやすいようにダイアログの影響がなくなった後の処理操作やダイアログ呼び出し元を判定するための処理</param>
    public static void ShowDetailedConfirmation(string message,
                                                string detail,
                                                System.Action okAction = null,
                                                string okText = null,
                                                System.Action cancelAction = null,
                                                string cancelText = null,
                                                System.Action completion = null)
    {
        // This overload passes string.Empty as the title, and systemDialog and only keep their
        // defaults of false and true.
        ShowDetailedConfirmation(string.Empty, message, detail, okAction, okText, cancelAction, cancelText, completion);
    }
    public static void ShowDetailedConfirmation(string title,
                                                string message,
                                                string detail,
                                                System.Action okAction = null,
                                                string okText = null,
                                                System.Action cancelAction = null,
                                                string cancelText = null,
                                                System.Action completion = null,
                                                bool systemDialog = false,
                                                bool only = true)
    {
        MUDCDetailedConfirmation content = MUDCDetailedConfirmation.GetContent();
        // The content size is fixed at 640 by 520 whatever the message or detail length.
        content.SetContent(message, detail, new Vector2(640, 520));
        // systemDialog and only are passed straight through, which lets ShowNetworkError request a
        // system dialog.
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(systemDialog, only);
        // As in ShowList, a non-null wrapper is passed as the OK action, so the null check on
        // okAction happens at click time.
        contentDialog.ShowWithButton(title, content, () => {
            if (okAction != null) {
                okAction();
            }
        }, okText, cancelAction, cancelText, completion);
    }

    public static void ShowNetworkError(int code, string message, System.Action retryAction)
    {
        // Worked example: code 503 gives the base title followed by " (503)"; code 0 leaves the
        // base title unchanged.
        string title = "通信エラー";
        if (code != 0) {
            title += string.Format(" ({0})", code);
        }
        // The OK button runs retryAction with a retry label, the cancel button returns to the
        // title scene, and the trailing null, true, true mean no completion, a system dialog and
        // the only flag.
        ShowDetailedConfirmation(title, message, "通信環境の良い場所で再度お試しください",
                                 retryAction, "リトライ", () => {
                                     // Forces a change to MUSceneID.Title with a fade transition,
                                     // regardless of the scene currently open.
                                     MUGameManager.instance.ForcedChangeScene(MUSceneID.Title, null, MUSceneTransitionType.Fade, true);
                                 }, "タイトルヘ戻る", null, true, true);
    }

    /// <summary>
    /// ソングミッション表示
    /// </summary>
    /// <param name="missionDataList"></param>
    /// <param name="okAction"></param>
    /// <param name="completion"></param>
    public static void ShowSongMissions(MURepertoireMissionData.MissionSetData missionDataList,
                                        System.Action okAction = null,
                                        System.Action completion = null)
    {
        // Mission list with a fixed title and close label; cancel action and cancel text are both
        // null.
        MUDCSongMissions content = MUDCSongMissions.GetContent();
        content.SetContent(missionDataList);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        contentDialog.ShowWithButton("楽曲課題一覧", content, okAction, "閉じる", null, null, completion);
    }

    public static void ShowSongMissionDetail(MURepertoireMissionData.MissionType missionType,
                                             MURepertoireMissionData.MissionData missionData,
                                             System.Action okAction = null,
                                             System.Action completion = null)
    {
        // Only missionData is given to the content.
        MUDCSongMissionDetail content = MUDCSongMissionDetail.GetContent();
        content.SetContent(missionData);
        // Fetched with the only flag set, like the other Show helpers.
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        contentDialog.ShowWithButton("楽曲課題詳細", content, okAction, "閉じる", null, null, completion);
    }

    /// <summary>
    /// Same content as ShowSongMissionDetail, but the dialog is fetched with only set to false and
    /// handed back to the caller.
    /// </summary>
    public static MUContentDialog AddSongMissionDetail(MURepertoireMissionData.MissionData missionData,
                                                       System.Action okAction = null,
                                                       System.Action completion = null)
    {
        MUDCSongMissionDetail content = MUDCSongMissionDetail.GetContent();
        content.SetContent(missionData);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, false);
        contentDialog.ShowWithButton("楽曲課題詳細", content, okAction, "閉じる", null, null, completion);
        return contentDialog;
    }
    /// <summary>
    /// Reward list for several missions; like AddSongMissionDetail it passes only=false and returns
    /// the dialog.
    /// </summary>
    public static MUContentDialog AddSongMissionRewards(List<MURepertoireMissionData.MissionData> missionsData,
                                                        System.Action okAction = null,
                                                        System.Action completion = null)
    {
        MUDCSongMissionRewards content = MUDCSongMissionRewards.GetContent();
        content.SetContent(missionsData);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, false);
        contentDialog.ShowWithButton("達成報酬獲得", content, okAction, "閉じる", null, null, completion);
        return contentDialog;
    }

    public static void ShowConfig()
    {
        // No SetContent call here: the config content is shown as fetched.
        MUDCConfig content = MUDCConfig.GetContent();
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // No OK action is supplied even though okText is set, and the close label is passed as
        // cancelText with no cancel action and no completion.
        contentDialog.ShowWithButton("設定", content, null, "設定", null, "閉じる");
    }

    public static void ShowRankUp(int rank, int newRank, System.Action okAction = null, System.Action completion = null)
    {
        // Rank-up uses its own dialog type, MURankUpDialog, fetched with false.
        MUDCRankUp content = MUDCRankUp.GetContent();
        content.SetContent(rank, newRank);
        MURankUpDialog rankUpDialog = MURankUpDialog.GetRankUpDialog(false);
        // The new rank as text goes where other helpers pass a title; for example newRank 12 gives
        // the title "12", while rank only reaches the content.
        rankUpDialog.ShowWithButton(newRank.ToString(), content, okAction, "閉じる", null, null, completion);
    }

    #region 《報酬獲得ダイアログ》
    /// <summary>
    /// 報酬受け取りダイアログを表示する
    /// </summary>
    /// <param name="title">タイトルのテキスト</param>
    /// <param name="achiContent">項目に対する説明のテキスト</param>
    /// <param name="reward">報酬情報</param>
    /// <param name="okAction">OK ボタン押下時のアクション</param>
    /// <param name="completion">もう一つ開くダイアログの順番保障用など</param>
    public static void ShowReward(string title,
                                  string achiContent,
                                  MUGeneralItemData reward,
                                  System.Action okAction = null,
                                  System.Action completion = null)
    {
        // The reward content takes both the descriptive text and the reward data.
        MUDCReward content = MUDCReward.GetContent();
        content.SetContent(achiContent, reward);
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // The OK label is fixed to "OK" and no cancel action or label is given.
        contentDialog.ShowWithButton(title, content, okAction, "OK", null, null, completion);
    }
    #endregion

    #region《WebView》
    /// <summary>
    /// WebViewを表示する
    /// </summary>
    /// <param name="name">ページ識別名</param>
    /// <param name="title">タイトルのテキスト</param>
    public static void ShowWebView(string name,
                                   string title = null,
                                   System.Action okAction = null,
                                   string okText = null,
                                   System.Action cancelAction = null,
                                   string cancelText = null,
                                   System.Action completion = null)
    {
        // The dialog is built only inside the API callback: the page name is sent to the server,
        // and the response data's "url" entry, with string.Empty as the fallback, is loaded into
        // the web view content.
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Page(name, (UUServerApi.IApi api, UUServerApi.Response result) => {
                // A non-zero response code leaves this callback without showing anything, so
                // okAction, cancelAction and completion are then never handed to a dialog.
                if (result.code == 0) {
                    MUDCWebView content = MUDCWebView.GetContent();
                    content.SetContent(PRITALIX.SafeValue.GetString(result.data as IDictionary, "url", string.Empty));
                    MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
                    contentDialog.ShowWithButton(title, content, okAction, okText, cancelAction, cancelText, completion);
                }
            }), null, 0);
    }

    /// <summary>
    /// ガチャのWebViewを表示する
    /// </summary>
    /// <param name="name">ガチャ識別名</param>
    /// <param name="title">タイトルのテキスト</param>
    public static void ShowGachaWebView(string name,
                                   string title = null,
                                   System.Action okAction = null,
                                   string okText = null,
                                   System.Action cancelAction = null,
                                   string cancelText = null,
                                   System.Action completion = null)
    {
        // Same flow as ShowWebView, but the request goes through the gacha page API with the gacha
        // name.
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.CostumeGacha.GachaPage(name, (UUServerApi.IApi api, UUServerApi.Response result) => {
                if (result.code == 0) {
                    MUDCWebView content = MUDCWebView.GetContent();
                    content.SetContent(PRITALIX.SafeValue.GetString(result.data as IDictionary, "url", string.Empty));
                    MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
                    contentDialog.ShowWithButton(title, content, okAction, okText, cancelAction, cancelText, completion);
                }
            }), null, 0);
    }
    #endregion

    #region 《名前入力ダイアログ》
    public static void ShowCreateUserName(string defaultName,
                                System.Action<string> okAction = null,
                                System.Action completion = null)
    {
        // The name content is shown with one hand-built yellow decide button instead of through
        // ShowWithButton.
        MUDCEditUserName content = MUDCEditUserName.GetContent();
        MUDialog.ButtonInfo okButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok,
                                                                    "決定",
                                                                    MUDialogButton.ColorType.Yellow, () => {
                                                                        // OnOk runs before okAction, which then receives the
                                                                        // content's editName as it stands when the button is
                                                                        // pressed.
                                                                        content.OnOk();
                                                                        if (okAction != null) {
                                                                            okAction(content.editName);
                                                                        }
                                                                    });
        // Starts enabled only when a non-empty default name is given; later text changes update
        // it through the handler below.
        okButtonInfo.SetActive(!string.IsNullOrEmpty(defaultName));
        // Seeds the field with the default name after the button's initial state has already been
        // set.
        content.editName = defaultName;
        // Keeps the decide button active only while the edited name is non-empty; for example
        // clearing the field to "" deactivates it and typing one character reactivates it.
        content.onTextChanged += () => {
            if (string.IsNullOrEmpty(content.editName)) {
                okButtonInfo.SetActive(false);
            } else {
                okButtonInfo.SetActive(true);
            }
        };

        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // Only the decide button is passed in the array, so no cancel callback is wired for this
        // dialog.
        contentDialog.Show("プレイヤー名入力", content, new MUDialog.ButtonInfo[] { okButtonInfo }, completion);
    }

    public static void ShowEditUserName(string name,
                                System.Action<string> okAction = null,
                                System.Action cancelAction = null,
                                System.Action completion = null)
    {
        MUDCEditUserName content = MUDCEditUserName.GetContent();
        // Cancel runs content.OnCancel before the optional cancelAction.
        MUDialog.ButtonInfo cancelButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel,
                                                                        "いいえ",
                                                                        MUDialogButton.ColorType.Red, () => {
                                                                            content.OnCancel();
                                                                            if (cancelAction != null) {
                                                                                cancelAction();
                                                                            }
                                                                        });
        MUDialog.ButtonInfo okButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok,
                                                                    "変更する",
                                                                    MUDialogButton.ColorType.Green, () => {
                                                                        // OnOk runs first, then okAction receives the edited
                                                                        // name.
                                                                        content.OnOk();
                                                                        if (okAction != null) {
                                                                            okAction(content.editName);
                                                                        }
                                                                    });
        // The handler is attached before editName is assigned, and this method makes no explicit
        // initial SetActive call, unlike ShowCreateUserName.
        content.onTextChanged += () => {

            if (string.IsNullOrEmpty(content.editName)) {
                okButtonInfo.SetActive(false);
            } else {
                okButtonInfo.SetActive(true);
            }
        };

        // The current name is placed in the field only after both buttons and the handler exist.
        content.editName = name;
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // Buttons are passed cancel first, then OK.
        contentDialog.Show("名前変更", content, new MUDialog.ButtonInfo[] { cancelButtonInfo, okButtonInfo }, completion);
    }
    #endregion

    #region 《ポリシー》
    public static void ShowUserPolicy(System.Action okAction = null,
                                      System.Action cancelAction = null,
                                      System.Action completion = null)
    {
        // Fetches the policy page's URL from the server with the fixed name "policy", then shows
        // agree and disagree buttons mapped to okAction and cancelAction; nothing is shown when
        // the response code is non-zero.
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Page("policy", (UUServerApi.IApi api, UUServerApi.Response result) => {
                if (result.code == 0) {
                    MUDCUserPolicy content = MUDCUserPolicy.GetContent();
                    content.SetContent(PRITALIX.SafeValue.GetString(result.data as IDictionary, "url", string.Empty));
                    MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
                    contentDialog.ShowWithButton("利用規約", content, okAction, "同意する", cancelAction, "同意しない", completion);
                }
            }), null, 0);
    }

    #endregion

    #region《フレンドボーナス》
    /// <summary>
    /// フレンドボーナスのダイアログを表示する処理
    /// </summary>
    /// <param name="res">初回起動情報</param>
    /// <param name="okAction">閉じるボタン押下時のアクション</param>
    /// <param name="cancelAction">キャンセル時にAPI送信するアクション</param>
    public static void ShowFriendBonus(MULoginBonusJWData.HomeSetupData res,
                                       System.Action okAction = null,
                                       System.Action cancelAction = null,
                                       System.Action completion = null)
    {
        // Fills the content from the setup data's arr and iteminfo fields; res must be non-null
        // because its fields are read directly.
        MUDCFriendBonus content = MUDCFriendBonus.GetContent();
        content.SetContent(res.arr, res.iteminfo);

        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // completion is passed on to the dialog.
        contentDialog.ShowWithButton("フレンドボーナス", content, okAction, "閉じる", cancelAction, null, completion);
    }

    #endregion

    /// <summary>
    /// サポートメニューを表示する
    /// </summary>
    /// <param name="userExists">ユーザーデータがあるか</param>
    /// <param name="selectBatchDownload">一括ダウンロードした時の処理</param>
    public static void ShowSupport(bool userExists, System.Action selectBatchDownload)
    {
        // The download and cache-clear buttons are both interactable only when user data exists.
        MUDCSupportMenu content = MUDCSupportMenu.GetContent();
        content.downloadButtonInteractable = userExists;
        content.clearCacheButtonInteractable = userExists;
        // selectBatchDownload is added with +=, so it runs in addition to any handlers already
        // attached to onDownload.
        content.onDownload += selectBatchDownload;
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // Only a close label is supplied: no OK or cancel actions and no completion.
        contentDialog.ShowWithButton("サポート", content, null, "閉じる", null, null, null);
    }

    /// <summary>
    /// AppStoreレビューを促すダイアログを表示する
    /// </summary>
    /// <param name="okAction">OK 時のアクション</param>
    /// <param name="laterAction">あとで、の時のアクション</param>
    /// <param name="cancelAction">Cancel 時のアクション</param>
    public static void ShowAppRevire(System.Action okAction, System.Action laterAction, System.Action cancelAction, System.Action completion)
    {
        string title = "レビュー";
        string message = "プレイしていただきありがとうございます。\n\nこのアプリを気に入っていただけたら\nぜひレビューしてください。\n";
        // Label content holding the fixed review message.
        MUDCLabel content = MUDCLabel.GetContent();
        content.SetContent(message, null);
        // Three buttons are built by hand; each notifies the content before calling its optional
        // action, so a null action only skips the second step.
        MUDialog.ButtonInfo cancelButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel,
                                                                        "評価しない",
                                                                        MUDialogButton.ColorType.Red, () => {
                                                                            content.OnCancel();
                                                                            if (cancelAction != null) {
                                                                                cancelAction();
                                                                            }
                                                                        });
        // The later button shares Type.Ok and OnOk with the rate button and differs only in its
        // yellow color, label and laterAction.
        MUDialog.ButtonInfo laterButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok,
                                                                       "またあとで",
                                                                       MUDialogButton.ColorType.Yellow, () => {
                                                                           content.OnOk();
                                                                           if (laterAction != null) {
                                                                               laterAction();
                                                                           }
                                                                       });
        MUDialog.ButtonInfo okButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok,
                                                                    "評価する",
                                                                    MUDialogButton.ColorType.Green, () => {
                                                                        content.OnOk();
                                                                        if (okAction != null) {
                                                                            okAction();
                                                                        }
                                                                    });
        MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true);
        // Array order is cancel, later, OK.
        MUDialog.ButtonInfo[] buttonInfos = { cancelButtonInfo, laterButtonInfo, okButtonInfo };

        // Show is used with the explicit array because ShowWithButton takes only an OK and a
        // cancel action.
        contentDialog.Show(title, content, buttonInfos, completion);
    }
}
