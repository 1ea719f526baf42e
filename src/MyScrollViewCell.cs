/*
 * Scroll view cell that shows an item's cellName as text and its sprite as the image on each
 * update.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyScrollViewCell : FancyScrollViewCell<MyCellDto>
{
    [SerializeField] Text message = default;
    [SerializeField] Image image = default;

    public override void UpdateContent(MyCellDto itemData)
    {
        message.text = itemData.cellName;
        image.sprite = itemData.sp;
    }
}
