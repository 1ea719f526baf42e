/*
 * Shows a song's three mission rows and, once visible, plays the reveal animation for newly
 * achieved missions before opening the rewards dialog for them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUDCSongMissions : MUDialogContent
{
	[SerializeField]
	private List<MUDCSongMissionItems> _missions = null;

    [SerializeField]
    private MUAudioSE _audioSE;
    [SerializeField]
    private AudioClip _seReward;

    public static MUDCSongMissions GetContent()
    {
        return MUDCSongMissions.InstantiateAndGetComponent<MUDCSongMissions>("Dialog/MUDCSongMissions");
    }

    public void SetContent(MURepertoireMissionData.MissionSetData missionsData)
	{
        // Slots 0, 1 and 2 are score, combo and play count, so _missions needs at least three
        // rows.
        _missions[0].SetData(missionsData.maxScore, missionsData.scoreList);
		_missions[1].SetData(missionsData.maxCombo, missionsData.comboList);
		_missions[2].SetData(missionsData.playCount, missionsData.playList);
	}

    public override void OnDidShow()
    {
        base.OnDidShow();
        float delay = 0;
        var missionsData = new List<MURepertoireMissionData.MissionData>();
        var list = new List<UUUpdate>();
        foreach(var item in _missions)
        {
            item.AddNewGetAnimation(list, ref delay);
            item.GetNewGetRewardMissions(missionsData);
        }

        // With no animations there are no new missions either, so nothing happens. Otherwise UI
        // input stays locked until one second after the group's callback runs; then the sound
        // plays and the rewards dialog opens.
        if (list.Count > 0)
        {
            MUGameManager.instance.LockUI();
            this.Loop(UUUpdates.New(list, (b) => {
                this.DelayActionWithSeconds(() => {
                    MUGameManager.instance.UnlockUI();
                    _audioSE.PlayOneShot(_seReward, 1f);
                    MUDialogs.AddSongMissionRewards(missionsData);
                }, 1f);
            }), true);
        }
    }
}
