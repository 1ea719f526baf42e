/*
 * Shows one song mission's condition text, reward sprite and reward text, all read from the
 * MissionData passed to SetContent, which must be non-null and carry a non-null reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCSongMissionDetail : MUDialogContent
{
    [SerializeField]
    private Text   _condText;
    [SerializeField]
	private Image  _rewardIcon;
    [SerializeField]
    private Text   _rewardText;

    public static MUDCSongMissionDetail GetContent()
    {
        return MUDCSongMissionDetail.InstantiateAndGetComponent<MUDCSongMissionDetail>("Dialog/MUDCSongMissionDetail");
    }

    public void SetContent(MURepertoireMissionData.MissionData missionData)
    {
        _condText.text = missionData.GetConditionText();
        _rewardIcon.sprite = missionData.reward.sprite;
        _rewardText.text = missionData.reward.GetRewardText();
    }
}
