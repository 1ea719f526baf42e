/*
 * Holds the performer and singer actor controllers and rebuilds their appearances from the user's
 * own actor data, from costume master records or from the last play log. Each setter first assigns
 * new appearance data to a controller and then requests that character's override motions
 * asynchronously. The motions are applied to the controller's actor in the callback, so they can
 * arrive after the appearance has already changed. The scene manager calls these setters as the
 * user moves between the top menu and cast selection. It reads character ids and appearances back
 * when it builds game start data.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUStoryRegularActor : MUBaseCanvas
{
	[SerializeField]
	MUActorController _performer;

	[SerializeField]
	MUActorController _singer;

	[SerializeField]
	Camera _camera;
	
	/// <summary>
	/// The id comes from the controller's current appearance, so it reflects whichever setter ran
	/// last.
	/// </summary>
	public int GetPerformerId()
	{
		return _performer.appearance.chara;
	}

	public int GetSingerId()
	{
		return _singer.appearance.chara;
	}

	public MUActorAppearance GetPerformerApparance()
	{
		return _performer.appearance;
	}

	public MUActorAppearance GetSingerApparance()
	{
		return _singer.appearance;
	}

	public MUActorAppearances GetPerformerApparances()
	{
		return _performer.appearances;
	}

	public MUActorAppearances GetSingerApparances()
	{
		return _singer.appearances;
	}

	/// <summary>
	/// Resets the performer to the user's favourite appearances, then loads motions for the
	/// character those appearances resolve to.
	/// </summary>
	public void Init()
	{
		_performer.appearances = MUGameManager.instance.ownUserData.favoriteActorAppearances;
		MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)_performer.appearance.chara);
		int charaId = _performer.appearance.chara;
		MUActor.GetMotions(charaId, (MUActor.OverrideMotionDictionary result) => {
			_performer.actor.SetOverrideMotions(result);
		});
	}

	/// <summary>
	/// Uses the user's own data for this character; when there is none, the singer stays as it was
	/// and no motions load.
	/// </summary>
	public void SetSingerAppearance(int id)
	{
		MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)id);
		if (actorData != null)
		{
			_singer.appearances = actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
			
			MUActor.GetMotions(id, (MUActor.OverrideMotionDictionary result) => {
				_singer.actor.SetOverrideMotions(result);
			});
		}
	}

	/// <summary>
	/// Builds the singer from server costume ids rather than the user's wardrobe. A single id
	/// becomes one full appearance; any other count reads the first two ids as tops and bottoms, so
	/// the list needs at least two entries. A missing master record for any id used returns without
	/// changing anything.
	/// </summary>
	public void SetSingerAppearance(MUSelectPerformanceJWData.PlaySingerList singerData)
	{
		if (singerData.costumes.Count == 1)
		{
			MUCostumeMasterData costumeMasterData = MUCostumeMasterData.cache.AtId(singerData.costumes[0]);
			if (costumeMasterData == null)
			{
				return;
			}
			MUActorAppearance.Elements sigerCostumes = new MUActorAppearance.Elements(costumeMasterData.appearanceId);
			// The character comes from the costume record, so the singer becomes whichever actor
			// owns that costume.
			sigerCostumes.chara = costumeMasterData.actorId;
			_singer.appearance = sigerCostumes;
			MUActor.GetMotions(costumeMasterData.actorId, (MUActor.OverrideMotionDictionary result) => {
				_singer.actor.SetOverrideMotions(result);
			});
		}
		else
		{
			MUActorAppearances sigerCostumes = new MUActorAppearances();
			MUCostumeMasterData topCostumeMasterData = MUCostumeMasterData.cache.AtId(singerData.costumes[0]);
			MUCostumeMasterData buttomCostumeMasterData = MUCostumeMasterData.cache.AtId(singerData.costumes[1]);
			if (topCostumeMasterData == null || buttomCostumeMasterData == null)
			{
				return;
			}
			MUActorAppearance.Elements newTops = new MUActorAppearance.Elements(topCostumeMasterData.appearanceId);
			MUActorAppearance.Elements newBottoms = new MUActorAppearance.Elements(buttomCostumeMasterData.appearanceId);
			// Only the top element receives the character id, and motions load for the top
			// costume's actor.
			newTops.chara = topCostumeMasterData.actorId;
			sigerCostumes[0] = newTops;
			sigerCostumes[1] = newBottoms;
			_singer.appearances = sigerCostumes;
			MUActor.GetMotions(topCostumeMasterData.actorId, (MUActor.OverrideMotionDictionary result) => {
				_singer.actor.SetOverrideMotions(result);
			});
		}
	}

	/// <summary>
	/// Replaces the performer only when its controller shows the same character as the singer,
	/// drawing a random id from useId, which must then be non-empty. In either case motions are
	/// requested for the resulting character id.
	/// </summary>
	public void SetPerformerAppearance(List<int> useId)
	{
		MUActorData actorData = null;
		int charaId = MUGameManager.instance.ownUserData.favoriteActorAppearance.chara;
		charaId = _performer.appearance.chara;
		if ( _performer.charaId == _singer.charaId )
		{
			int rand = useId[Random.Range(0, useId.Count)];
			actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)rand);
			charaId = rand;
			_performer.appearances = actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
		}
		MUActor.GetMotions(charaId, (MUActor.OverrideMotionDictionary result) => {
			_performer.actor.SetOverrideMotions(result);
		});
	}

	public void SetPerformer(MUSelectPerformanceJWData.PlayLastLogData logData)
	{
		// A non-zero repertoire id restores the logged performer from the user's actor data; a
		// zero id falls back to the favourite through Init.
		if( logData.repertoireId != 0 )
		{
			MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)logData.performerId);
			_performer.appearances = actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
			int charaId = _performer.appearance.chara;
			Debug.Log(charaId);
			MUActor.GetMotions(charaId, (MUActor.OverrideMotionDictionary result) => {
				_performer.actor.SetOverrideMotions(result);
			});
		}
		else
		{
			Init();
		}
	}

	public void SetPerformerAppearance()
	{
		// When performer and singer share a character, a random other id from 1 to 8 is chosen.
		// For example, singer 3 leaves {1,2,4,5,6,7,8} to draw from. When they differ, nothing
		// changes and no motions reload.
		if (_performer.appearance.chara == _singer.appearance.chara)
		{
			MUActorData actorData = null;
			List<int> allCharaList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
			allCharaList.Remove(_singer.appearance.chara);
			int rand = allCharaList[Random.Range(0, allCharaList.Count)];
			actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)rand);
			int charaId = rand;
			_performer.appearances=actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
			MUActor.GetMotions(charaId, (MUActor.OverrideMotionDictionary result) => {
				_performer.actor.SetOverrideMotions(result);
			});
			return;
		}
	}

	public void SetPerformerAppearance( MUActorAppearance appearance )
	{
		// Only the chara field of the given appearance is used; the appearances themselves are
		// rebuilt from that character's data and the user's costumes.
		MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)appearance.chara);
		_performer.appearances = actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
		MUActor.GetMotions(appearance.chara, (MUActor.OverrideMotionDictionary result) =>
		{
			_performer.actor.SetOverrideMotions(result);
		});
	}

	/// <summary>
	/// Linear scan that returns true as soon as id matches any entry.
	/// </summary>
	bool isExitId(int id, List<int> ids)
	{
		foreach (int n in ids)
		{
			if (id == n)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same scan, but it matches against each controller's GetId().
	/// </summary>
	bool isExitId(int id, List<MUSelectPerformanceActorController> singerList)
	{
		foreach (MUSelectPerformanceActorController n in singerList)
		{
			if (id == n.GetId())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Toggles the camera's whole GameObject; the manager turns it on when entering cast selection
	/// and off when returning to the top menu.
	/// </summary>
	public void SetCameraActive(bool isActive)
	{
		_camera.gameObject.SetActive(isActive);
	}
	
}
