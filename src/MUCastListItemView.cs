/*
 * Holds a cast list button. Init fetches its MUUIButton, shows the sprite at native size and
 * stores the actor id.
 */
using UnityEngine;

public class MUCastListItemView : MonoBehaviour
{
    int _actorId;
    private MUUIButton _button;

    public int actorId
    {
        get { return _actorId; }
    }

    public void Init(Sprite sp, int id)
    {
        _button = GetComponent<MUUIButton>();
        _button.image.sprite = sp;
        _button.image.SetNativeSize();

        _actorId = id;
    }
}
