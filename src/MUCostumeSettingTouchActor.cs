/*
 * An actor touch handler for the costume setting screen that ignores clicks and drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//衣装設定画面
public class MUCostumeSettingTouchActor : MUTouchActor
{
    public override void OnPointerClick(PointerEventData eventData)
    { }

    public override void OnEndDrag(PointerEventData eventData)
    { }
}
