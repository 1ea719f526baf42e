/*
 * Offers links to the legal and policy pages. Each button opens a web view or shop dialog whose
 * close callback runs BackList. BackList builds a fresh instance of this list and shows it again
 * in a content dialog, so the player returns to the list after each page.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オールタカラッタの確認ボタンでの各種表記一覧
/// </summary>
public class MUDCVariousList : MUDialogContent
{

    public static MUDCVariousList GetContent()
    {
        return MUDCVariousList.InstantiateAndGetComponent<MUDCVariousList>("Dialog/MUDCVariousList");
    }

    #region ボタンアクション

    /// <summary>
    /// Creates a new instance rather than reusing this one, with the same dialog title and close
    /// button as MUDCMenuDialog.OnVariousList.
    /// </summary>
    private void BackList()
    {
        var content = MUDCVariousList.GetContent();
        MUContentDialog.GetContentDialog().ShowWithButton("各種表記", content, null, "閉じる");
    }


    /// <summary>
    /// 利用規約ボタン
    /// </summary>
    public void OnPolicy()
    {
        MUDialogs.ShowWebView("policy", "利用規約", () => { BackList(); });
    }

    /// <summary>
    /// クレジットボタン
    /// </summary>
    public void OnCredit()
    {
        MUDialogs.ShowWebView("fixed/credit", "クレジット", () => { BackList(); });
    }
    
    /// <summary>
    /// ライセンスボタン
    /// </summary>
    public void OnLicense()
    {
        MUDialogs.ShowWebView("fixed/license", "ライセンス", () => { BackList(); });
    }

    /// <summary>
    /// プライバシーボタン
    /// </summary>
    public void OnPrivacy()
    {
        MUDialogs.ShowWebView("fixed/privacy", "プライバシーポリシー", () => {
            BackList();
        });
    }

    /// <summary>
    /// 特定商取引法
    /// </summary>
    public void OnPressSCPButton()
    {
        MUShopDialog.ShowSCPDialog("特定商取引法", () => { BackList(); });
    }

    /// <summary>
    /// 資金決済法
    /// </summary>
    public void OnPressSettlementButton()
    {
        MUShopDialog.ShowSettlementDialog("資金決済法", () => { BackList(); });
    }

    #endregion ボタンアクション
}
