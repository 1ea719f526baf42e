/*
 * Shows the player's total, free and paid Tacarat balances, each formatted with
 * MUTacarat.GetDisplayString from ownUserData as read when SetContent is called, so later changes
 * need another call.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MUDCTacaratInfo : MUDialogContent
{
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field names linked to the renamed
    /// fields.
    /// </summary>
    [FormerlySerializedAs("alltakaratto")]
    [SerializeField]
    private Text _tacaratText;
    [FormerlySerializedAs("freetakaratto")]
    [SerializeField]
    private Text _freeTacaratText;
    [FormerlySerializedAs("paidtakaratto")]
    [SerializeField]
    private Text _paidTacaratText;

    public static MUDCTacaratInfo GetContent()
    {
        return MUDCTacaratInfo.InstantiateAndGetComponent<MUDCTacaratInfo>("Dialog/MUDCTacaratInfo");
    }

    public void SetContent()
    {
        var userdata = MUGameManager.instance.ownUserData;

        _tacaratText.text = MUTacarat.GetDisplayString(userdata.tacarat);
        _freeTacaratText.text = MUTacarat.GetDisplayString(userdata.freeTacarat);
        _paidTacaratText.text = MUTacarat.GetDisplayString(userdata.paidTacarat);
    }

}
