/*
 * Compares an actor's current status with the status in a simulated outfit, and lets the player
 * apply the outfit. SetInfo fills both status views and disables the change button until
 * ActiveButton is called. The change button then hides the window and passes the stored item to
 * the parent MUCostumeSettingScene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 衣装のプレビュー: 今の衣装と選んだ衣装のステータスを比べ、変更ボタンで着替える
/// </summary>
public class MUCostumeComparisonStatusWindow : MonoBehaviour
{
	[SerializeField] Text _costumeName;
	[SerializeField] Text _setBonus;
	[SerializeField] MUCostumeSettingActorStatusWindow.StatusView _before;
	[SerializeField] MUCostumeSettingActorStatusWindow.StatusView _after;
	[SerializeField] MUUIButton _changeButton;
	[SerializeField] MUUIButton _closeButton;

	MUCostumeWindowInfo.CostumeWindowInfo _item;

	void Awake()
	{
		_changeButton.onClick.AddListener(() =>
		{
			gameObject.SetActive(false);
			// The scene is looked up among the parents on every click, so the window must sit
			// under an MUCostumeSettingScene.
			GetComponentInParent<MUCostumeSettingScene>().CostumeChange(_item);
		});
		_closeButton.onClick.AddListener(() => gameObject.SetActive(false));
	}

	public void SetInfo(MUCostumeSettingScene.CostumeSettingActorInfo info, MUCostumeSettingScene.CostumeSettingActorInfo siminfo, MUCostumeWindowInfo.CostumeWindowInfo item, MUCostumeWindowInfo.CostumeType tab, MUCostumeSettingJWData.CostumeSettingSeriesList series)
	{
		_item = item;
		_changeButton.interactable = false;
		_costumeName.text = item.basedata.name;
		var bonus = GetSetBonus(siminfo, series);
		_setBonus.text = bonus != null ? "セットボーナス " + bonus.name : string.Empty;
		var before = new MUOutputStatus.Status(info.actordata, info.GetCostumeidList(), GetSetBonus(info, series), MUStarAttr.None);
		_before.Set(before);
		// Passing before makes each after value show its difference; for example, rhythm 120
		// against 100 reads 120(+20).
		_after.Set(new MUOutputStatus.Status(siminfo.actordata, siminfo.GetCostumeidList(), bonus, MUStarAttr.None), before);
	}

	static MUCostumeSettingJWData.CostumeSettingSeriesListInfo GetSetBonus(MUCostumeSettingScene.CostumeSettingActorInfo info, MUCostumeSettingJWData.CostumeSettingSeriesList series)
	{
		// The bonus series comes from the first current costume, so currentcostumesdata must be
		// non-empty whenever issetbonus is true.
		return info.issetbonus && series != null ? series.GetSeries(info.currentcostumesdata[0].seriesid) : null;
	}

	public void ActiveButton()
	{
		_changeButton.interactable = true;
	}
}
