/*
 * Holds one entry of the required-material list: an item icon button with owned and needed counts
 * shown as text. Pressing it opens a detail dialog for the owned item whose id is stored in
 * itemid.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUMakeCostumeNeedItem : MonoBehaviour
{
    [SerializeField]
    MUUIButton _button;
    [SerializeField]
    Text _have;
    [SerializeField]
    Text _need;
    [SerializeField]
    Text _haveNeed;

    int _itemId;

    public Sprite icon
    {
        get { return _button.image.sprite; }
        set { _button.image.sprite = value; }
    }

    public string have { get { return _have.text; } set { _have.text = value; } }
    public string need { get { return _need.text; } set { _need.text = value; } }
    public string haveNeed { get { return _haveNeed.text; } set { _haveNeed.text = value; } }

    public int itemid { get { return _itemId; } set { _itemId = value; } }

    /// <summary>
    /// Prefixes the needed count with "/". For example, ("3", "5") shows "3" and "/5". The icon
    /// changes only when a sprite is passed.
    /// </summary>
    public void SetInfo(string haveItem, string needItem, Sprite sp = null)
    {
        have = haveItem;
        need = "/" + needItem;
        if (sp != null)
        {
            _button.image.sprite = sp;
        }
    }

    /// <summary>
    /// Writes the needed count first. For example, ("3", "5") shows "5/3".
    /// </summary>
    public void SetHaveNeed(string haveItem, string needItem)
    {
        _haveNeed.text = needItem + "/" + haveItem;
    }

    public void OnPushButton()
    {
        // Looks up itemid among the user's items. If no item is found, no dialog opens.
        MUItemData item = MUGameManager.instance.ownUserData.items.AtId(this.itemid);
        if (item != null)
        {
            MUCommonItemInfoDialogContent content = MUCommonItemInfoDialogContent.GetContent();
            content.SetContent(item, true);
            MUContentDialog.GetContentDialog(false, true)
                .ShowWithButton("素材詳細", content, () => { }, "閉じる");
        }
    }
}
