/*
 * Fills one reward icon with an item's name, sprite and owned count, shown as "×" plus the count,
 * and fades in its spotlight image on request.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class MULoginBonusItemIconGroup : MonoBehaviour
{
    public MUItemIcon itemIcon;
    public Text nameText;
    public Image spotlight;

    public void Init(MUItemData item)
    {
        nameText.text = item.name;
        itemIcon.mainImage = item.iconSprite;
        itemIcon.value = "×" + item.have;
    }

    public void Spotlight()
    {
        //スポット開始
        uTweenAlpha.Begin(spotlight.gameObject, 1f, 0f, 0f, 0.5f);
    }
}
