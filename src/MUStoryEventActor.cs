/*
 * Controls the 3D actors on the event show screen: one performer taken from the player's own data
 * and up to three singer slots dressed from costume master data. Costumes and motions are applied
 * per slot; motions load asynchronously and are set when they arrive. SetShowActorMode turns the
 * camera and slots on or off, moving each slot between the default layer and the layer below it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// イベント公演の演者とNPCシンガーの表示. シンガーはNPCの衣装の数(1〜3人)だけ出す
/// </summary>
public class MUStoryEventActor : MUBaseCanvas
{
	/// <summary>
	/// 値は表示するシンガーの人数
	/// </summary>
	public enum ShowMode
	{
		NONE = 0,
		SELECT_CAST = 1,
		SELECT_CAST_TWO = 2,
		SELECT_CAST_THREE = 3,
	}

	[SerializeField] private MUSelectPerformanceActorController _performer;
	[SerializeField] private List<MUSelectPerformanceActorController> _singerList;
	[SerializeField] private Camera _camera;

	private int _defaultLayer;

	void Start()
	{
		// The default layer is taken from the performer in Start, so SetShowActorMode relies on
		// Start having run.
		_defaultLayer = _performer.gameObject.layer;
	}

	public int GetPerformerId()
	{
		return _performer.GetId();
	}

	public int GetSingerId()
	{
		// Only the first singer slot's id is reported.
		return _singerList[0].GetId();
	}

	/// <summary>
	/// 前回の公演が無ければお気に入りの演者
	/// </summary>
	public void SetPerformer(MUSelectPerformanceJWData.PlayLastLogData logData)
	{
		// A repertoireId of 0 means there was no previous show, so the player's favourite actor is
		// used.
		SetPerformer(logData.repertoireId != 0 ? logData.performerId : (int)MUGameManager.instance.ownUserData.favoriteActorId);
	}

	public void SetPerformerAppearance(MUActorAppearance appearance)
	{
		SetPerformer(appearance.chara);
	}

	/// <summary>
	/// 演者がシンガーと同じキャラならuseIdから選び直す
	/// </summary>
	public void SetPerformerAppearance(List<int> useId)
	{
		foreach (var singer in _singerList)
		{
			if (singer.GetId() == _performer.GetId())
			{
				// Random.Range with int bounds excludes the upper bound, so any entry of useId can
				// be picked; the method returns after the first clash.
				SetPerformer(useId[UnityEngine.Random.Range(0, useId.Count)]);
				return;
			}
		}
	}

	/// <summary>
	/// NPCの衣装を先に読み込んでおく
	/// </summary>
	public void EarlyDrawActor(int costumeId)
	{
		SetSingerCostume(costumeId, _singerList[0]);
	}

	public void SetEvent3Singer(List<int> costumes)
	{
		// Fills slots pairwise up to the shorter of the two lists; extra costumes or slots are
		// left as they are.
		for (int i = 0; i < costumes.Count && i < _singerList.Count; i++)
		{
			SetSingerCostume(costumes[i], _singerList[i]);
		}
	}

	public void SetShowActorMode(ShowMode mode, Action completion)
	{
		_camera.gameObject.SetActive(mode != ShowMode.NONE);
		_performer.SetUnitActive(mode != ShowMode.NONE ? _defaultLayer : _defaultLayer - 1, mode != ShowMode.NONE);
		for (int i = 0; i < _singerList.Count; i++)
		{
			// A slot is shown when its index is below the mode value. With SELECT_CAST_TWO, slots
			// 0 and 1 show and slot 2 hides; NONE hides every slot along with the performer and
			// the camera.
			_singerList[i].SetUnitActive(i < (int)mode ? _defaultLayer : _defaultLayer - 1, i < (int)mode);
		}
		if (completion != null)
		{
			completion();
		}
	}

	void SetPerformer(int id)
	{
		var userData = MUGameManager.instance.ownUserData;
		_performer.SetAppearances(userData.GetActorData((MUChara.ID)id).GetActorAppearances(userData.costumes));
		MUActor.GetMotions(id, result => { _performer.GetActor().actor.SetOverrideMotions(result); });
	}

	void SetSingerCostume(int costumeId, MUSelectPerformanceActorController singer)
	{
		MUCostumeMasterData master = MUCostumeMasterData.cache.AtId(costumeId);
		// A costume id missing from the master cache leaves the slot unchanged.
		if (master == null)
		{
			return;
		}
		MUActorAppearance.Elements appearance = new MUActorAppearance.Elements(master.appearanceId);
		appearance.chara = master.actorId;
		singer.SetAppearance(appearance);
		// Motions arrive later through the callback and are applied to the slot's actor at that
		// point.
		MUActor.GetMotions(master.actorId, result => { singer.GetActor().actor.SetOverrideMotions(result); });
	}
}
