/*
 * Drives the cast select screen for one actor at a time. AddResource queues thumbnail textures for
 * every known character and the resources of the voices given to VoiceInit, so VoiceInit must come
 * first for the voices to load. Init keeps the profile and reports the unlocked actor ids.
 * CreateSpineData then shows the chosen actor's picture and loads its 2D model, and
 * OnPushVoiceButton steps through that actor's voices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャスト選択画面: 立ち絵、2Dアクター、ボイス
/// </summary>
public class MUCastListSelectCast : MUBaseCanvas
{
	[SerializeField] MUCastListActorImageInfo _actorImage;
	[SerializeField] GameObject _actor2dContainer;
	[SerializeField] Text _voiceText;

	PRITALIX.JWDataList<MUVoiceJWData.VoiceSituationData> _voices;
	Dictionary<int, Sprite> _sprites = new Dictionary<int, Sprite>();
	MUCastListJWData.ActorProfile _profile;
	GameObject _actor2d;
	int _actorId;
	int _voiceIndex;

	public void VoiceInit(PRITALIX.JWDataList<MUVoiceJWData.VoiceSituationData> voices)
	{
		_voices = voices;
	}

	public void AddResource(List<UUResources.IRequest> requests)
	{
		foreach (var pair in PRIVITRACharacterID.characterID)
		{
			int id = pair.Key;
			// The closure captures the per-iteration copy id, so each callback stores its sprite
			// under its own actor; a missing asset leaves no entry.
			requests.Add(new UUResources.Request<Texture2D>("actor2d/thumbnail/" + PRIVITRACharacterID.characterDefaultPrefabID[id], r =>
			{
				if (r.asset != null)
				{
					_sprites[id] = r.asset.ToSprite();
				}
			}));
		}
		// _voices stays null until VoiceInit, and then only thumbnails are queued.
		if (_voices == null)
		{
			return;
		}
		foreach (var voice in _voices)
		{
			voice.AddResourcesRequests(requests);
		}
	}

	/// <summary>
	/// completion には開放済みアクターのIDを渡す
	/// </summary>
	public void Init(Action<List<int>> completion, MUCastListJWData.ActorProfile profile)
	{
		_profile = profile;
		var ids = new List<int>();
		foreach (var info in profile._infoList)
		{
			if (info.unlocked)
			{
				ids.Add(info.actorId);
			}
		}
		completion(ids);
	}

	public void SetActorImageActive(bool isActive)
	{
		_actorImage.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// アクターの2Dモデル (actor2d/名前_00100) を作り直す
	/// </summary>
	public void CreateSpineData(int actorId, Action completion = null)
	{
		_actorId = actorId;
		// Resetting the index makes the next voice press start from the new actor's first voice.
		_voiceIndex = 0;
		_voiceText.text = string.Empty;
		var info = _profile != null ? _profile.GetInfo(actorId) : null;
		Sprite sp;
		// An actor whose thumbnail did not load gets a null sprite here.
		_sprites.TryGetValue(actorId, out sp);
		_actorImage.Init(actorId, sp, info != null ? info.unread : 0);
		if (_actor2d != null)
		{
			Destroy(_actor2d);
		}

		string prefabName;
		PRIVITRACharacterID.characterDefaultPrefabID.TryGetValue(actorId, out prefabName);
		UUResources.RequestGroup.LoadGroup(
			new UUResources.IRequest[] { new UUResources.Request<GameObject>(prefabName, r =>
			{
				// Checking _actorId drops a model that finishes loading after another actor was
				// chosen, so only the latest selection is instantiated.
				if (r.code == UUResources.ResultCode.Success && _actorId == actorId)
				{
					_actor2d = Instantiate(r.asset) as GameObject;
					_actor2d.transform.SetParent(_actor2dContainer.transform, false);
				}
			}) },
			"actor2d",
			UUResources.LoadMode.Both,
			r => { if (completion != null) { completion(); } },
			null);
	}

	/// <summary>
	/// 選択中アクターのボイスを順に鳴らし、台詞を出す
	/// </summary>
	public void OnPushVoiceButton()
	{
		var voices = new List<MUVoiceJWData.VoiceSituationData>();
		if (_voices != null)
		{
			foreach (var voice in _voices)
			{
				if (voice.actorId == _actorId)
				{
					voices.Add(voice);
				}
			}
		}
		if (voices.Count == 0)
		{
			return;
		}
		// The index wraps by modulo: with three voices, successive presses pick 0, 1, 2, 0 and so
		// on.
		var play = voices[_voiceIndex++ % voices.Count];
		if (play.clip != null)
		{
			MUGameManager.instance.PlayVoiceOneShot(play.clip);
		}
		_voiceText.text = play.text;
	}

	public override void SetButtonEnable(bool isEnable)
	{
		group.interactable = isEnable;
	}
}
