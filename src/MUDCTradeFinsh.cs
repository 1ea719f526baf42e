/*
 * Completion dialog content that shows the exchanged item's icon, name and detail, plus a fixed
 * note. On OK it finds the trade scene and asks it to refresh its list content.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCTradeFinsh : MUDialogContent
{
    const string infotext = "※交換したボイスや楽曲は\n「控え室」で聴くことができます";

    [SerializeField]
    private Image _itemicon;

    [SerializeField]
    private Text _itemname;

    [SerializeField]
    private Text _itemdetail;
    [SerializeField]
    private Text _info;

    public static MUDCTradeFinsh GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUDCTradeFinsh>("Dialog/MUDCTradeFinsh");
    }

    public void SetContent(MUTradeData.DialogSetUpData data)
    {
        _itemicon.sprite = data.selectiteminfo.itemicon;
        _itemname.text = data.selectiteminfo.itemname;
        _itemdetail.text = data.selectiteminfo.itemdetail;
        _info.text = infotext;

    }
    public override void OnOk()
    {
        // Takes the first MUTradeScene found among loaded objects; a trade scene must be present
        // when OK is pressed.
        FindObjectOfType<MUTradeScene>().UpdateListContent();
    }
}
