/*
 * Computes a performer's show status from their worn costumes and shows it in a detail dialog.
 * GetStatus is static and takes event specials as a parameter. SetContent calls it without them,
 * then fills in the performer name, the costume names and the four stat values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PRITALIX;

/// <summary>
/// ステータス詳細ダイアログの中身. 演者の出演時ステータスと着ている衣装
/// </summary>
public class MUSelectPerformanceStatusDetailDialogContent : MUDialogContent
{
	[SerializeField] private Text _performerName;
	[SerializeField] private Text _costumes;
	[SerializeField] private Text _rhythm;
	[SerializeField] private Text _technique;
	[SerializeField] private Text _physical;
	[SerializeField] private Text _charisma;

	public static MUSelectPerformanceStatusDetailDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUSelectPerformanceStatusDetailDialogContent>("Dialog/MUSelectPerformanceStatusDetailDialogContent");
	}

	/// <summary>
	/// シリーズボーナスは着ている2着が同じシリーズのときだけ
	/// </summary>
	public static MUOutputStatus.Status GetStatus(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr, JWDataList<MUSelectPerformanceJWData.EventSpecialData> eventSpecials)
	{
		var userData = MUGameManager.instance.ownUserData;
		MUActorData actor = userData.GetActorData((MUChara.ID)performerId);
		var costumes = new List<MUCostumeData>();
		// Looks up each worn costume id in the user's costumes; an id that is not found adds a
		// null entry.
		foreach (int id in actor.costumes)
		{
			costumes.Add(userData.costumes.AtId(id));
		}
		MUCostumeSettingJWData.CostumeSettingSeriesListInfo series = null;
		// The series bonus needs a series list and exactly two found costumes with the same
		// seriesid. With one or three costumes, a missing one, or two different series, series
		// stays null.
		if (seriesList != null && costumes.Count == 2 && costumes[0] != null && costumes[1] != null && costumes[0].seriesid == costumes[1].seriesid)
		{
			series = seriesList.GetSeries(costumes[0].seriesid);
		}
		// Passes the actor's costume ids, not the looked-up list, together with the chosen series.
		return new MUOutputStatus.Status(actor, actor.costumes, series, attr, eventSpecials);
	}

	public void SetContent(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr)
	{
		// Passes no event specials, so this dialog's status is computed without event special
		// data.
		var status = GetStatus(performerId, seriesList, attr, null);
		var userData = MUGameManager.instance.ownUserData;
		var names = new List<string>();
		foreach (int id in userData.GetActorData((MUChara.ID)performerId).costumes)
		{
			MUCostumeData costume = userData.costumes.AtId(id);
			// A costume missing from the user's data shows as its id.
			names.Add(costume != null ? costume.name : id.ToString());
		}
		_performerName.text = MUChara.Infos.GetName(performerId);
		_costumes.text = string.Join(" / ", names);
		_rhythm.text = status.rhythm.ToString();
		_technique.text = status.technique.ToString();
		_physical.text = status.physical.ToString();
		_charisma.text = status.charisma.ToString();
	}
}
