/*
 * Dresses the gacha screen's actor in the given costumes, starts loading its assets, and controls
 * whether the actor is shown, touchable and where it stands.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 衣装作成 (ガチャ) 画面のアクター: 目玉衣装を着て立つ
/// </summary>
public class MUCreateCostumeCharacterManager : MUBaseCanvas
{
	[SerializeField] MUActorController _actor;

	/// <summary>
	/// 衣装のアクターにその衣装を着せる (マスターのキャッシュにある衣装のみ)
	/// </summary>
	public void ChangeActor(List<int> costumeIds)
	{
		var appearances = new MUActorAppearances();
		// Costume i fills appearance slot i. Ids beyond the slot count are dropped, and ids
		// missing from the master cache leave their slot at its default.
		for (int i = 0; i < costumeIds.Count && i < appearances.Length; i++)
		{
			var master = MUCostumeMasterData.cache.AtId(costumeIds[i]);
			if (master != null)
			{
				var elements = new MUActorAppearance.Elements(master.appearanceId);
				elements.chara = master.actorId;
				appearances[i] = elements;
			}
		}
		_actor.appearances = appearances;
		// Starts loading the actor's assets; the completion callback does nothing.
		UUResources.RequestGroup.LoadGroup(new UUResources.IRequest[] { _actor.GetLoadRequests() }, r => { });
	}

	public void EnableSetting(bool isActive, bool isTouchable, Vector2 position)
	{
		_actor.gameObject.SetActive(isActive);
		group.blocksRaycasts = isTouchable;
		_actor.transform.localPosition = position;
	}
}
