/*
 * Builds the actor list of the cast top screen. AddRequest queues one thumbnail per character into
 * _sprites. LvcInit then makes one list row for each profile entry that has a sprite, and
 * afterwards names each row and enables its button only for unlocked actors.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャスト一覧のトップ: アクターの一覧 (未開放は灰色)
/// </summary>
public class MUCastListTopMenu : MUBaseCanvas
{
	public class Actor2DSpriteInfo
	{
		public Sprite sp;
		public bool isunlock;
		public int badgeNum;
		public int actorId;
	}

	[SerializeField] MUUIListViewController _lvc;

	Dictionary<int, Sprite> _sprites = new Dictionary<int, Sprite>();

	public void AddRequest(List<UUResources.IRequest> requests)
	{
		foreach (var pair in PRIVITRACharacterID.characterID)
		{
			int id = pair.Key;
			requests.Add(new UUResources.Request<Texture2D>("actor2d/thumbnail/" + PRIVITRACharacterID.characterDefaultPrefabID[id], r =>
			{
				if (r.asset != null)
				{
					_sprites[id] = r.asset.ToSprite();
				}
			}));
		}
	}

	/// <summary>
	/// 行の名前はアクター名、行のMUCastListItemViewは選択画面へのボタン
	/// </summary>
	public void LvcInit(MUCastListJWData.ActorProfile profile)
	{
		var infos = new List<MUUIListItemView.Info>();
		var actors = new List<Actor2DSpriteInfo>();
		foreach (var info in profile._infoList)
		{
			// Actors whose thumbnail did not load are left out of the list entirely.
			if (!_sprites.ContainsKey(info.actorId))
			{
				continue;
			}
			var actor = new Actor2DSpriteInfo { sp = _sprites[info.actorId], isunlock = info.unlocked, badgeNum = info.unread, actorId = info.actorId };
			actors.Add(actor);
			infos.Add(new MUCastListActorListItemView.ActorInfo(actor));
		}
		_lvc.SetItemInfos(infos);

		int i = 0;
		// Rows are paired with actors by index in child order, and rows beyond the actor count are
		// left as they are.
		foreach (var item in _lvc.GetComponentsInChildren<MUCastListItemView>(true))
		{
			if (i < actors.Count)
			{
				item.Init(actors[i].sp, actors[i].actorId);
				// The row name is the prefab id up to its first underscore.
				item.name = PRIVITRACharacterID.characterDefaultPrefabID[actors[i].actorId].Split('_')[0];
				item.GetComponent<MUUIButton>().interactable = actors[i].isunlock;
			}
			i++;
		}
	}

	public override void SetButtonEnable(bool isEnable)
	{
		group.interactable = isEnable;
	}
}
