/*
 * Shows old and new rank in one label, e.g. SetContent(3, 4) writes "3 → 4".
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCRankUp : MUDialogContent
{
    [SerializeField]
    private Text _rankText;

    public static MUDCRankUp GetContent()
    {
        return MUDCRankUp.InstantiateAndGetComponent<MUDCRankUp>("Dialog/MUDCRankUp");
    }

    public void SetContent(int rank, int newRank)
    {
        _rankText.text = string.Format("{0} → {1}", rank, newRank);
    }
}
