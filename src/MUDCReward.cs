/*
 * Shows an achievement condition with its reward icon, name and count. A null reward sets only the
 * condition text and leaves the reward icon and label as they were. A reward named Gem with num 5
 * shows "Gem" and "5個" on two lines.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCReward : MUDialogContent
{
    [SerializeField]
    private Text _condText;
    [SerializeField]
    private Image _rewardIcon;
    [SerializeField]
    private Text _rewardText;

    public static MUDCReward GetContent()
    {
        return MUDCReward.InstantiateAndGetComponent<MUDCReward>("Dialog/MUDCReward");
    }

    public void SetContent(string achiContent, MUGeneralItemData reward)
    {
        _condText.text = achiContent;

        if (reward != null )
        {
            _rewardIcon.sprite = reward.sprite;
            _rewardText.text = string.Format("{0}\n{1}個", reward.name, reward.num);
        }
    }
}
