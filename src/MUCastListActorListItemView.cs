/*
 * Renders one actor entry in a cast list view and opens that actor's story when it is pressed.
 * UpdateStatus reads the ActorInfo attached to the item. A locked actor gets a disabled button, a
 * half-grey tint and a zero badge; an unlocked actor gets full colour, an enabled button and its
 * badge count. OnPush passes the actor id to the character story scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCastListActorListItemView : MUUIListItemView
{
    [SerializeField] private MUUIBadge _badge;
    [SerializeField] private Image _img;

    public class ActorInfo : MUUIListItemView.Info
    {
        private MUCastListTopMenu.Actor2DSpriteInfo _actorInfo;

        public ActorInfo(MUCastListTopMenu.Actor2DSpriteInfo data)
        {
            _actorInfo = data;
        }

        public MUCastListTopMenu.Actor2DSpriteInfo actorInfo { get { return _actorInfo; } }
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        // The item's info must be an ActorInfo; any other type makes this cast yield null.
        var info = this.info as ActorInfo;

        _img.sprite = info.actorInfo.sp;
        _button.enabled = true;
        _img.color = Color.white;

        if (!info.actorInfo.isunlock)
        {
            _button.enabled = false;
            _img.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            _badge.SetValueOnThick(0);
        }
        else
        {
            _button.enabled = true;
            _img.color = Color.white;
            _badge.SetValueOnThick(info.actorInfo.badgeNum);
        }
    }

    public void OnPush()
    {
        MUCharacterStoryManager.SetupData sceneData = new MUCharacterStoryManager.SetupData();

        var actorInfo = this.info as ActorInfo;

        sceneData.characterID = actorInfo.actorInfo.actorId;

        MUGame.ChangeScene(MUSceneID.CharacterStory, sceneData, MUSceneTransitionType.QuickStar);
    }
}
