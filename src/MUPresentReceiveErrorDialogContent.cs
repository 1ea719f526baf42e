/*
 * Fills an error dialog for presents that could not be received, choosing between a fixed general
 * message and one naming a specific item.
 */
using UnityEngine;
using UnityEngine.UI;


public class MUPresentReceiveErrorDialogContent : MUDialogContent 
{

    [SerializeField]
    Text _text;

    public static MUPresentReceiveErrorDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUPresentReceiveErrorDialogContent>("Dialog/MUPresentReceiveErrorDialogContent");
    }

    /// <summary>
    /// A null or omitted info selects the general message; otherwise the item's name starts the
    /// text.
    /// </summary>
    public void SetContent( MUPresentBoxListView.ItemInfo info = null)
    {
        if(info == null)
        {
            _text.text = "一括受け取りの対象外\nもしくは、所持上限のため\n受け取れるプレゼントが\nありませんでした\n";
        }
        else
        {
            _text.text = info.data.name + "は\n所持上限に達しているため\nこれ以上受け取ることが出来ません。";
        }
    }
}
