/*
 * Shows the chosen actor in costume with its name, set bonus series and status. The status
 * combines actor data, worn costume ids and the set bonus found in the series master, so
 * SetSeriesMaster must run before any bonus can appear. InitWindowInfo assigns appearances without
 * loading, while CastChange and PreLoadResource reload the 3D actor from the new info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 衣装設定のアクター表示: 3Dアクターと、着ている衣装込みのステータス
/// </summary>
public class MUCostumeSettingActorStatusWindow : MonoBehaviour
{
	/// <summary>
	/// ステータス4項目の表示: before を渡すと差分を添える
	/// </summary>
	[Serializable]
	public class StatusView
	{
		[SerializeField] Text _rhythm;
		[SerializeField] Text _technique;
		[SerializeField] Text _physical;
		[SerializeField] Text _charisma;

		public void Set(MUOutputStatus.Status status, MUOutputStatus.Status before = null)
		{
			// Without before, each value is compared with itself and so shows no difference.
			_rhythm.text = Format(status.rhythm, before != null ? before.rhythm : status.rhythm);
			_technique.text = Format(status.technique, before != null ? before.technique : status.technique);
			_physical.text = Format(status.physical, before != null ? before.physical : status.physical);
			_charisma.text = Format(status.charisma, before != null ? before.charisma : status.charisma);
		}

		static string Format(int value, int before)
		{
			// The difference gets a plus sign only when higher: 100 against 90 gives 100(+10), 80
			// against 90 gives 80(-10), and equal values show the number alone.
			return value == before ? value.ToString() : value + "(" + (value > before ? "+" : "") + (value - before) + ")";
		}
	}

	[SerializeField] MUActorController _actor;
	[SerializeField] Text _actorName;
	[SerializeField] Text _seriesName;
	[SerializeField] StatusView _status;

	MUCostumeSettingJWData.CostumeSettingSeriesList _seriesmaster;

	public MUCostumeSettingJWData.CostumeSettingSeriesList seriesmaster
	{
		get { return _seriesmaster; }
	}

	public void SetSeriesMaster(MUCostumeSettingJWData.CostumeSettingSeriesList series)
	{
		_seriesmaster = series;
	}

	/// <summary>
	/// セットボーナスが付くときはそのシリーズ
	/// </summary>
	MUCostumeSettingJWData.CostumeSettingSeriesListInfo GetSetBonus(MUCostumeSettingScene.CostumeSettingActorInfo info)
	{
		// No set bonus or no series master gives null; otherwise the series id comes from the
		// first current costume.
		return info.issetbonus && _seriesmaster != null ? _seriesmaster.GetSeries(info.currentcostumesdata[0].seriesid) : null;
	}

	MUOutputStatus.Status GetStatus(MUCostumeSettingScene.CostumeSettingActorInfo info)
	{
		return new MUOutputStatus.Status(info.actordata, info.GetCostumeidList(), GetSetBonus(info), MUStarAttr.None);
	}

	public void AddActorResourcesRequests(List<UUResources.IRequest> requests)
	{
		requests.Add(_actor.GetLoadRequests());
	}

	public void InitWindowInfo(MUCostumeSettingScene.CostumeSettingActorInfo info)
	{
		_actor.appearances = info.currentappearances;
		UpdateWindowInfo(info);
	}

	public void CastChange(MUCostumeSettingScene.CostumeSettingActorInfo info)
	{
		// The reload is started without waiting, so the texts update before the model finishes
		// loading.
		PreLoadResource(info, null);
		UpdateWindowInfo(info);
	}

	public void UpdateWindowInfo(MUCostumeSettingScene.CostumeSettingActorInfo info)
	{
		string actorName;
		PRIVITRACharacterID.characterID.TryGetValue(info.actorid, out actorName);
		_actorName.text = actorName;
		var bonus = GetSetBonus(info);
		_seriesName.text = bonus != null ? bonus.name : string.Empty;
		_status.Set(GetStatus(info));
	}

	/// <summary>
	/// info の衣装で3Dアクターを読み込み直す
	/// </summary>
	public void PreLoadResource(MUCostumeSettingScene.CostumeSettingActorInfo info, Action completion)
	{
		_actor.appearances = info.currentappearances;
		// The completion runs once the group finishes, whatever its result, because the result is
		// ignored.
		UUResources.RequestGroup.LoadGroup(new UUResources.IRequest[] { _actor.GetLoadRequests() }, r =>
		{
			if (completion != null)
			{
				completion();
			}
		});
	}
}
