/*
 * Lists every reward in a set of missions: SetContent turns each MissionData into a RewardInfo
 * holding its condition text, reward sprite and reward text, in list order, and hands them to the
 * list view.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUDCSongMissionRewards : MUDialogContent
{
    [SerializeField]
    private MUUIListViewController _listView;

    public static MUDCSongMissionRewards GetContent()
    {
        return MUDCSongMissionRewards.InstantiateAndGetComponent<MUDCSongMissionRewards>("Dialog/MUDCSongMissionRewards");
    }

    public void SetContent(List<MURepertoireMissionData.MissionData> missionsData)
    {
        var infos = new List<MUUIListItemView.Info>();
        foreach (var missionData in missionsData)
        {
            infos.Add(new MUDCSongMissionRewardItemView.RewardInfo(missionData.GetConditionText(), missionData.reward.sprite, missionData.reward.GetRewardText()));
        }
        _listView.SetItemInfos(infos);
    }
}
