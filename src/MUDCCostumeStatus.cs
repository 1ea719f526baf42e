/*
 * Compares two costumes in a dialog. GetContent instantiates the content from its dialog prefab.
 * SetContent fills the before window, then fills the after window and also passes it the before
 * data for comparison.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// 衣装強化の衣装情報部分の表示
public class MUDCCostumeStatus : MUDialogContent
{
    [SerializeField]
    private MUCostumeWindowInfo.CostumeWindow _before;

    [SerializeField]
    private MUCostumeWindowInfo.CostumeWindow _after;

    public static MUDCCostumeStatus GetContent()
    {
        //ダイアログ取得
        var dialog = UUMonoBehaviour.InstantiateAndGetComponent<MUDCCostumeStatus>("Dialog/MUDCCostumeStatus");

        return dialog;
    }

    public void SetContent(MUCostumeData before, MUCostumeData after)
    {
        _before.SetInfo(before);
        _after.SetInfo(after, before);
    }
}
