/*
 * Cast selection for an event show, adding a boost item button and a status window that includes
 * event specials.
 */
using UnityEngine;
using PRITALIX;

/// <summary>
/// イベントのキャスト選択. シンガーはNPCで、特効衣装の分もステータスに入る
/// </summary>
public class MUStoryEventSelectCast : MUStoryRegularSelectCast
{
	[SerializeField] private GameObject _boostItemButton;

	/// <summary>
	/// ブーストアイテムはランキングのあるイベントだけ
	/// </summary>
	public void BoostItemActive(int isRanking)
	{
		// isRanking is an int flag; only the value 1 shows the button.
		_boostItemButton.SetActive(isRanking == 1);
	}

	public void UpdateStatusWindow(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr, JWDataList<MUSelectPerformanceJWData.EventSpecialData> eventSpecials, MUSelectPerformanceJWData.PlayNPCSingerData npc)
	{
		// Unlike the detail dialog, this status includes eventSpecials, and the NPC's owner name
		// is passed as the singer's name.
		ShowStatus(performerId, MUSelectPerformanceStatusDetailDialogContent.GetStatus(performerId, seriesList, attr, eventSpecials), npc.singerOwnerName);
	}
}
