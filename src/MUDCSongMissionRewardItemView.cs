/*
 * Displays one reward row in the song mission rewards list. RewardInfo passes the condition text
 * to the base Info and keeps the reward sprite and text. UpdateStatus copies these into the row's
 * image and label after the base update.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCSongMissionRewardItemView : MUUIListItemView
{
    [SerializeField]
    private Image _rewardIcon;
    [SerializeField]
    private Text _rewardText;

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        // Expects info to be a RewardInfo; any other type makes the cast yield null.
        var rewardInfo = info as RewardInfo;
        _rewardText.text = rewardInfo.rewardText;
        _rewardIcon.sprite = rewardInfo.rewardIcon;
    }

    public class RewardInfo : MUUIListItemView.Info
    {
        private Sprite _rewardIcon;
        private string _rewardText;

        public RewardInfo(string conditionText_, Sprite rewardIcon_, string rewardText_) : base(conditionText_)
        {
            _rewardIcon = rewardIcon_;
            _rewardText = rewardText_;
        }

        public Sprite rewardIcon
        {
            get { return _rewardIcon; }
        }

        public string rewardText
        {
            get { return _rewardText; }
        }
    }
}
