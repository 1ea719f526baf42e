/*
 * Holds one actor portrait button in the cast list. Init stores the id, sets the sprite at native
 * size and the badge count, and caches the badge's CanvasGroup. Update then keeps the badge's
 * alpha equal to the button image's alpha on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCastListActorImageInfo : MonoBehaviour
{
    [SerializeField] private MUUIButton _button;
    [SerializeField] private MUUIBadge _badge;

    private int _actorId;
    private CanvasGroup _badgeGroup;

    public int actorId
    {
        get { return _actorId; }
    }

    public Image image
    {
        get { return _button.image; }
    }

    public void Init(int id, Sprite sp, int badgeNum)
    {
        _actorId = id;
        _button.image.sprite = sp;
        _button.image.SetNativeSize();
        _badge.SetValueOnThick(badgeNum);
        _badgeGroup = _badge.GetComponent<CanvasGroup>();
    }

    public void UpdateButtonEnable(bool isActive)
    {
        _button.enabled = isActive;
    }

    private void Update()
    {
        // Nothing happens until Init has cached the group.
        if (_badgeGroup == null)
        {
            return;
        }
        _badgeGroup.alpha = _button.image.color.a;
    }
}
