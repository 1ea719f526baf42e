/*
 * Runs the shop: fetches the item list for one shop kind, shows it in a list dialog, and buys the
 * picked item. Items paid with Takaratto go straight to the server. Billing items first go through
 * the platform purchase, and its receipt is then sent to the server. On success the server's reply
 * is read into the player's own data. Two further entry points open fixed web pages in a web view.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ショップのダイアログ. 商品一覧からの購入と、法令表記のページ.
/// </summary>
public static class MUShopDialog
{
    public static void ShowSCPDialog(string title, Action closeAction)
    {
        MUDialogs.ShowWebView("fixed/scp", title, closeAction, "閉じる");
    }

    public static void ShowSettlementDialog(string title, Action closeAction)
    {
        MUDialogs.ShowWebView("fixed/settlement", title, closeAction, "閉じる");
    }

    /// <summary>
    /// 商品一覧を表示する. 選んだ商品を「購入」で買い、okText(既定「閉じる」)のボタンで閉じる.
    /// </summary>
    public static void ShowShopItemListDialog(MUShopJWData.DisplayType displayType,
                                              Action okAction = null,
                                              string okText = null,
                                              Action cancelAction = null,
                                              string cancelText = null,
                                              Action completion = null)
    {
        // The shop kind goes to the server as its lower-case enum name; for example, Ticket
        // becomes ticket.
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Shop.List(displayType.ToString().ToLower(), (api, response) =>
        {
            // On any non-zero code nothing is shown and no callback given here runs.
            if (response.code != 0)
                return;
            var items = PRITALIX.JWData.Create<PRITALIX.JWDataList<MUShopJWData.ShopItemData>>(response.data, "list");
            var texts = new List<string>();
            foreach (var item in items)
                texts.Add(item.name + "  " + (item.isBilling ? "¥" + item.price : "タカラット×" + item.price));
            MUDialogs.ShowList(GetTitle(displayType), texts.ToArray(), 0, (index, info) =>
            {
                // Rows follow the item order, so the row index picks the same item from the list.
                Buy(items.At(index));
            }, "購入", okAction, okText != null ? okText : "閉じる", completion);
        }));
    }

    private static string GetTitle(MUShopJWData.DisplayType displayType)
    {
        switch (displayType)
        {
            case MUShopJWData.DisplayType.Ennu: return "エンヌショップ";
            case MUShopJWData.DisplayType.Ticket: return "チケットショップ";
            // Takaratto is the default branch, so it covers any kind not named above.
            default: return "タカラットショップ";
        }
    }

    private static void Buy(MUShopJWData.ShopItemData item)
    {
        if (!item.isBilling)
        {
            // Non-billing items are bought with a null receipt.
            InvokeBuy(item, null);
            return;
        }
        UnityPurchaseLib.Billing.Purchase(item.productId, (paid, receipt) =>
        {
            // Only a paid purchase reaches the server; otherwise the player only sees a message.
            if (paid)
                InvokeBuy(item, receipt);
            else
                MUDialogs.Show("ショップ", "購入が完了しませんでした");
        });
    }

    private static void InvokeBuy(MUShopJWData.ShopItemData item, string receipt)
    {
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Shop.Buy(item.shopItemId, receipt, (api, response) =>
        {
            switch (response.code)
            {
                case 0:
                    // Merges the response into the player's own data before showing the success
                    // message.
                    MUGameManager.instance.ownUserData.ReadJsonObject(response.data, null);
                    MUDialogs.Show("ショップ", item.name + "を購入しました");
                    break;
                case MUServerApi.ResponseCode.GEM_LACK:
                    MUDialogs.Show("ショップ", "タカラットが足りません");
                    break;
                case MUServerApi.ResponseCode.SHOP_TICKET_MAX:
                    MUDialogs.Show("ショップ", "チケットはこれ以上持てません");
                    break;
                default:
                    MUDialogs.Show("ショップ", "購入できませんでした");
                    break;
            }
        }));
    }
}
