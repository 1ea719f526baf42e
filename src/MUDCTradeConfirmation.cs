/*
 * Dialog content for choosing how many of one trade item to exchange for medals. SetContent stores
 * the setup data and sets the ceiling to remaining stock, item count minus bought count. It then
 * starts the selection at 1. UpdateCount moves the selection by the step it is given and raises
 * oncountChanged so MUTradeDialog can toggle its OK button. SetText refreshes the plus and minus
 * buttons, the cost text and the remaining medals. OnOk sends a buy request; once the call
 * completes it deducts the cost locally and opens the finish dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Weltavan;
using Weltavan.ServerApi;
using Weltavan.ServerApi.SApis;
using System;

public class MUDCTradeConfirmation : MUDialogContent
{
    [SerializeField]
    private MUUIButton _plus;

    [SerializeField]
    private MUUIButton _minus;

    [SerializeField]
    private Image _itemicon;

    [SerializeField]
    private Text _itemname;
    [SerializeField]
    private Text _itemdetail;
    [SerializeField]
    private Text _medalnotice;
    [SerializeField]
    private Text _medalbefore;
    [SerializeField]
    private Text _medalafter;

    private MUTradeData.DialogSetUpData _data;
    /// <summary>
    /// Public so the oncountChanged handler in MUTradeDialog can read it.
    /// </summary>
    public int currentselect = 0;
    /// <summary>
    /// Remaining purchasable count, set in SetContent.
    /// </summary>
    private int limititemcount;

    public event Action oncountChanged;
    public event Action onOk;

    [SerializeField]
    private Text _maxSelect;
    [SerializeField]
    private Text _currentSelect;

    public static MUDCTradeConfirmation GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUDCTradeConfirmation>("Dialog/MUDCTradeConfirmation");
    }


    public override void OnOk()
    {
        var buysenddata = new MUTradeData.BuySendData();
        buysenddata.itemid = _data.selectiteminfo.itemid;
        buysenddata.count = currentselect;

        MUTradeData.BuyResponse response;

        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
        {
            new Weltavan.ServerApi.SApis.Trade.Buy(buysenddata, (api, res) => { response = PRITALIX.JWData.Create<MUTradeData.BuyResponse>(res.data); })
        }, () =>
        {
            // Deducts price times quantity from the owned item with id 4, for example 30 × 2 = 60,
            // after the server call completes.
            MUGameManager.instance.ownUserData.items.AtId(4).have -= _data.selectiteminfo.itemvalue * currentselect;
            MUTradeDialog.ShowTradeFinishDialog(_data);
        });

    }

    public void UpdateCount(int count)
    {
        // With steps of ±1 these two guards keep the selection between 0 and limititemcount.
        if (count == -1 && currentselect == 0)
        {
            return;
        }
        if (limititemcount == currentselect &&
            count == 1)
        {
            return;
        }

        currentselect += count;
        // Raised before the text is refreshed; MUTradeDialog uses it to disable OK at 0.
        oncountChanged();
        SetText();
    }

    public void SetContent(MUTradeData.DialogSetUpData data)
    {
        _data = data;
        currentselect = 0;

        limititemcount = data.selectiteminfo.itemcount - data.selectiteminfo.buycount;

        _itemicon.sprite = data.selectiteminfo.itemicon;
        _itemname.text = data.selectiteminfo.itemname;
        _itemdetail.text = data.selectiteminfo.itemdetail;

        _maxSelect.text = limititemcount.ToString();
        // Placeholder only; SetText below replaces it with the cost of the starting quantity.
        _medalnotice.text = "メダルを<color=#FFBA27>0</color>枚消費して\nアイテムを交換しますか？";
        _medalbefore.text = data.currentmedal.ToString();
        _medalafter.text = data.currentmedal.ToString();

        // Selection starts at 1, not 0, so the dialog opens with one item chosen.
        currentselect++;
        SetText();
    }

    private void SetText()
    {
        // Plus is disabled only when the selection equals the limit exactly.
        if (limititemcount == currentselect)
        {
            _plus.interactable = false;
        }
        else
        {
            _plus.interactable = true;
        }
        if (currentselect == 0)
        {
            _minus.interactable = false;
        }
        else
        {
            _minus.interactable = true;
        }

        _currentSelect.text = currentselect.ToString();
        _medalnotice.text = "メダルを<color=#FFBA27>" + (_data.selectiteminfo.itemvalue * currentselect) + "</color>枚消費して\nアイテムを交換しますか？";
        // For example, 100 medals, price 30 and quantity 2 show 40 remaining.
        _medalafter.text = (_data.currentmedal - (_data.selectiteminfo.itemvalue * currentselect)).ToString();
    }
}
