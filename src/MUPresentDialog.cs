/*
 * Present box flow. The list is fetched, every icon is loaded, and then a dialog offers close,
 * receive all and receive. After a receive, the result dialog's OK calls ShowPresentListDialog
 * again, which fetches a fresh list. completion is passed along each time and runs only from the
 * close button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PRITALIX;

/// <summary>
/// プレゼントボックス. 一覧から一つずつ、またはまとめて受け取る.
/// </summary>
public static class MUPresentDialog
{
    public static void ShowPresentListDialog(Action completion)
    {
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Present.List((api, response) =>
        {
            // On a non-zero code no dialog is shown and completion is not called.
            if (response.code != 0)
                return;
            var presents = JWData.Create<JWDataList<MUPresentJWData.PresentListResponceData>>(response.data, "list");
            var itemInfos = new List<MUUIListItemView.Info>();
            var requests = new List<UUResources.IRequest>();
            foreach (var present in presents)
            {
                var info = new MUPresentBoxListView.ItemInfo();
                info.data = present;
                info.text = present.name;
                info.addItem = () => { };
                itemInfos.Add(info);
                // foreach makes a new info for each present, so each callback sets the icon of its
                // own row.
                requests.Add(new UUResources.Request<Texture2D>(Path.Combine("icon", present.resourceId), result => { info.image = result.asset.ToSprite(); }));
            }
            UUResources.RequestGroup.LoadGroup(requests.ToArray(), result =>
            {
                var content = MUPresentBoxDCList.GetContent();
                content.SetContent(itemInfos);
                MUPresentBoxContentDialog.GetContentDialog().Show("プレゼントボックス", content, new MUDialog.ButtonInfo[]
                {
                    new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel, "閉じる", MUDialogButton.ColorType.Yellow, completion),
                    new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok, "一括受け取り", MUDialogButton.ColorType.Green, () => ReceiveAll(completion)),
                    new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok, "受け取る", MUDialogButton.ColorType.Green, () => Receive(content.selectedItem as MUPresentBoxListView.ItemInfo, completion)),
                }, null);
            });
        }));
    }

    private static void Receive(MUPresentBoxListView.ItemInfo info, Action completion)
    {
        // With nothing selected, the list is fetched and shown again.
        if (info == null)
        {
            ShowPresentListDialog(completion);
            return;
        }
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Present.Receive(info.data.presentId, (api, response) =>
        {
            if (response.code == 0)
            {
                var content = MUPresentReceiveDialogContent.GetContent();
                content.SetContent(JWData.Create<MUPresentJWData.PresentItemData>(response.data, "item"));
                MUContentDialog.GetContentDialog().ShowWithButton("受け取り完了", content, () => ShowPresentListDialog(completion), "OK");
            }
            else if (response.code == MUServerApi.ResponseCode.ITEM_LIMIT)
            {
                var content = MUPresentReceiveErrorDialogContent.GetContent();
                content.SetContent(info);
                MUContentDialog.GetContentDialog().ShowWithButton("受け取り失敗", content, () => ShowPresentListDialog(completion), "OK");
            }
        }));
    }

    private static void ReceiveAll(Action completion)
    {
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Present.ReceiveAll((api, response) =>
        {
            if (response.code != 0)
                return;
            // count is 0 when the key is missing or when data is not a dictionary.
            int count = SafeValue.GetInt(response.data as System.Collections.IDictionary, "count", 0);
            // The user data is read again before the result is shown, so balances changed by the
            // receive take effect.
            MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.GeneralInfo((api2, response2) =>
            {
                MUGameManager.instance.ownUserData.ReadJsonObject(response2.data, null);
                MUDialogContent content;
                // Zero received presents shows the error content with no item set.
                if (count == 0)
                {
                    var errorContent = MUPresentReceiveErrorDialogContent.GetContent();
                    errorContent.SetContent();
                    content = errorContent;
                }
                else
                {
                    content = MUPresentBulkReceiveDialogContent.GetContent();
                }
                MUContentDialog.GetContentDialog().ShowWithButton("一括受け取り", content, () => ShowPresentListDialog(completion), "OK");
            }));
        }));
    }
}
