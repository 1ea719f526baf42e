/*
 * Builds a login bonus screen's day badge and row of reward icons. Init runs the base setup and
 * shows the day sprite for the 1-based index. InitItem creates one icon group per item at fixed
 * zigzag slots, puts the current day's group in the front container and the rest in the back one,
 * and remembers it. OnStartResult spotlights that remembered group, so InitItem must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class MULoginBonusAnimationManager : MULoginBonusAnimationManagerBase
{
    public GameObject iconContainer_f;
    public GameObject iconContainer_b;
    public Image dayImage;

    public Sprite[] daySprites;

    /// <summary>
    /// index is 1-based: index 1 shows daySprites[0], so it must lie between 1 and
    /// daySprites.Length.
    /// </summary>
    public override void Init(MULoginBonusJWData.LoginBonusData data, int index, string period, string message, AudioClip voice)
    {
        base.Init(data, index, period, message, voice);

        SetDaySprite(index - 1);
    }

    void SetDaySprite(int day)
    {
        dayImage.sprite = daySprites[day];
    }

    public override void InitItem()
    {
        // Fixed slots alternating between y 140 and -230 while stepping right; there are seven, so
        // _items.Count must not exceed 7.
        Vector3[] pos = {
                            new Vector3(-260, 140, 0),
                            new Vector3(-108, -230, 0),
                            new Vector3(59, 140, 0),
                            new Vector3(220, -230, 0),
                            new Vector3(378, 140, 0),
                            new Vector3(547, -230, 0),
                            new Vector3(695, 140, 0)
                        };

        for (int i = 0; i < _items.Count; i++)
        {
            var newIconGroup = Instantiate(_itemIconGroupPrefab);
            newIconGroup.GetComponent<MULoginBonusItemIconGroup>().Init(_items[i]);

            // Only the group for _index, converted to 0-based, goes in front and is kept for the
            // spotlight.
            if (i == _index - 1)
            {
                newIconGroup.transform.parent = iconContainer_f.transform;
                _itemIconGroup = newIconGroup;
            }
            else
            {
                newIconGroup.transform.parent = iconContainer_b.transform;
            }

            // Set after parenting so the position is relative to the chosen container.
            newIconGroup.transform.localPosition = pos[i];
        }
    }

    public override void OnStartResult()
    {
        _itemIconGroup.GetComponent<MULoginBonusItemIconGroup>().Spotlight();
    }
}
