/*
 * Builds the confirm dialog for starting a show from a music unit's current repertoire and stage.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公演確認ダイアログの中身. 楽曲、難易度と消費チケット
/// </summary>
public class MUSelectPerformanceShowStartDialogContent : MUDialogContent
{
	[SerializeField] private Text _title;
	[SerializeField] private Text _difficulty;
	[SerializeField] private Text _ticket;

	public static MUSelectPerformanceShowStartDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUSelectPerformanceShowStartDialogContent>("Dialog/MUSelectPerformanceShowStartDialogContent");
	}

	public void SetContent(MUSelectPerformanceMusicUnit unit)
	{
		_title.text = unit.repertoire.music.title;
		_difficulty.text = MUStageDifficulty.Infos.GetName(unit.currentStage.difficulty);
		// Shows tickets before and after paying the stage cost, each through
		// MUTicket.GetDisplayString; for example, 5 tickets and a cost of 2 give 5 and 3. The
		// unit's stage must already be set by SetStage.
		_ticket.text = "チケット " + MUTicket.GetDisplayString(MUGameManager.instance.ownUserData.ticket) + " → " + MUTicket.GetDisplayString(MUGameManager.instance.ownUserData.ticket - unit.currentStage.cost);
	}
}
