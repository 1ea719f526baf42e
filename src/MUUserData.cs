/*
 * Holds a user's profile: id, name, rank, favourite actor, owned costumes and items, and one
 * MUActorData slot per actor. Slot index is the actor ID's integer value minus one.
 * PropertyProcess reads and writes these fields through the JWData property processor. The
 * appearance helpers resolve a slot and look its costumes up in the costume collection.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUUserData : PRITALIX.JWData {
	protected int _userId = 0;

	protected string _name = null;
	protected int _rank = 0;

	protected MUActorData[] _actors = null;

	protected MUChara.ID _favoriteActorId = MUChara.ID.Momo;
	protected MUActSetData _actSet = new MUActSetData();

	protected PRITALIX.JWDataListDictionary<MUCostumeData> _costumes = new PRITALIX.JWDataListDictionary<MUCostumeData>();
	protected PRITALIX.JWDataListDictionary<MUItemData> _items = new PRITALIX.JWDataListDictionary<MUItemData>();

	public MUUserData() {
		// The constructor fills all eight actor slots, so lookups by a listed ID find data before
		// any load.
		InitActorsData();
	}

	public int userId {
		get { return _userId; }
	}

	public string name {
		get { return _name; }
		set { _name = value; }
	}

	public int rank {
		get { return _rank; }
		set { _rank = value; }
	}

	private MUActorData[] actors {
		get { return _actors; }
	}

	public MUActSetData actSet {
		get { return _actSet; }
	}

	public PRITALIX.JWDataCollectionReader<MUCostumeData> costumes {
		get { return _costumes; }
	}

	public PRITALIX.JWDataCollectionReader<MUItemData> items {
		get { return _items; }
	}

	public void SetItems(List<MUItemData> list) {
		// Replaces the whole item collection instead of merging into it.
		_items = new PRITALIX.JWDataListDictionary<MUItemData>();
		_items.AddRange(list);
	}

	public void SafeAddItem(MUItemData data) {
		_items.Add(data);
	}

	public void UpdateCostumeData(MUCostumeData data) {
		// Only a costume whose id is already held is replaced, and it is re-added after its master
		// data is refreshed. An unknown id is ignored.
		var costume = _costumes.AtId(data.id);
		if (costume != null) {
			if (_costumes.Remove(costume)) {
				data.UpdateMasterData();
				_costumes.Add(data);
			}
		}
	}

	public void SetCostumes(List<MUCostumeData> list) {
		_costumes = new PRITALIX.JWDataListDictionary<MUCostumeData>();
		_costumes.AddRange(list);
	}

	public void SafeAddCostume(MUCostumeData data) {
		_costumes.Add(data);
	}

	public void SafeAddCostumeRange(PRITALIX.JWDataList<MUCostumeData> data) {
		_costumes.AddRange(data);
	}

	public MUActorAppearances favoriteActorAppearances {
		get {
			var actorData = favoriteActorData;
			// Falls back to empty appearances when no actor data is found.
			return (actorData != null) ? actorData.GetActorAppearances(_costumes) : new MUActorAppearances();
		}
	}

	public MUActorAppearance favoriteActorAppearance {
		get {
			var actorData = favoriteActorData;
			return (actorData != null) ? actorData.GetActorAppearance(_costumes) : new MUActorAppearance();
		}
		set {
			var actorData = favoriteActorData;
			if (actorData != null) {
				actorData.SetActorAppearance(_costumes, value);
			}
		}
	}

	public MUChara.ID favoriteActorId {
		get { return _favoriteActorId; }
		set { _favoriteActorId = value; }
	}

	public MUActorData favoriteActorData {
		get { return GetActorData(_favoriteActorId); }
		set { SetActorData(_favoriteActorId, value); }
	}

	private void InitActorsData() {
		_actors = new MUActorData[] {
			new MUActorData(MUChara.ID.Momo),
			new MUActorData(MUChara.ID.Ayari),
			new MUActorData(MUChara.ID.Nanase),
			new MUActorData(MUChara.ID.Masiro),
			new MUActorData(MUChara.ID.Yura),
			new MUActorData(MUChara.ID.Waon),
			new MUActorData(MUChara.ID.Hatuhi),
			new MUActorData(MUChara.ID.Nao),
		};
	} 

	public void SetActorData(MUChara.ID actorId, MUActorData data) {
		if (actorId == MUChara.ID.Unknown) {
			return;
		}
		// An ID with value 1 maps to slot 0, and Unknown is ignored.
		int indexOfActors = (int)actorId - 1;
		_actors[indexOfActors] = data;
	}

	public MUActorData GetActorData(int actorId) {
		// Takes a raw int and uses the same minus-one mapping, but through SafeGet instead of
		// direct indexing.
		return _actors.SafeGet(actorId - 1);
	}

	public MUActorData GetActorData(MUChara.ID actorId) {
		if (actorId == MUChara.ID.Unknown) {
			return null;
		}
		int indexOfActors = (int)actorId - 1;
		return _actors[indexOfActors];
	}

	public MUActorAppearances GetActorAppearances(MUChara.ID actorId) {
		MUActorData actorData = GetActorData(actorId);
		return (actorData != null) ? actorData.GetActorAppearances(_costumes) : new MUActorAppearances();
	}

	public List<MUCostumeData> GetActorCostumes(MUChara.ID actorId) {
		var ary = new List<MUCostumeData>();
		MUActorData actorData = GetActorData(actorId);
		// Costume ids listed on the actor that are missing from the collection are skipped.
		foreach (int costumeId in actorData.costumes) {
			MUCostumeData costumeData = _costumes.AtId(costumeId);
			if (costumeData != null) {
				ary.Add(costumeData);
			}
		}
		return ary;
	}

	protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent) {
		proc.Property("userId", ref _userId, 0);
		proc.Property("name", ref _name, string.Empty);
		proc.Property("userRank", ref _rank, 0);

		proc.EnumProperty<MUChara.ID>("favoriteActorId", ref _favoriteActorId);

		// アクターより先に
		proc.DataProperty("costumes", ref _costumes, this);

		// When reading, actors are parsed into a temporary array. If the key is absent, the
		// current slots are kept. If it is present, the slots are reset to defaults and
		// overwritten by each entry with a positive actorId.
		if (proc.isReader) {
			MUActorData[] actorsData = null;
			proc.DataProperty("actors", ref actorsData, this);
			if (actorsData != null) {
				InitActorsData();

				foreach (MUActorData actorData in actorsData) {
					if (actorData.actorId > 0) {
						_actors.SafeSet((MUChara.ID)(actorData.actorId - 1), actorData);
					}
				}
			}
			// A loaded favourite of Unknown falls back to Momo.
			if (_favoriteActorId == MUChara.ID.Unknown) {
				_favoriteActorId = MUChara.ID.Momo;
			}
		} else {
			// When writing, the slot array is written as it stands.
			proc.DataProperty("actors", ref _actors, this);
		}
	}

	/// <summary>
	/// Collects the ids of costumes flagged as having no master data.
	/// </summary>
	public List<int> GetNoneMasterCostumeIds() {
		var ary = new List<int>();
		foreach (var costume in _costumes) {
			if (costume.isNoneMasterData) {
				ary.Add(costume.id);
			}
		}
		return ary;
	}
}
