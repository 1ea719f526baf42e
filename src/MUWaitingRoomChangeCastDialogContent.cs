/*
 * Fills the cast selection dialog. It loads a sprite for each inspector-configured CastStatus,
 * matches the statuses to the server actor list, keeps the unlocked ones sorted by idx and shows
 * them with charaId preselected. When the Hibiki actor reports unlocked 1, the list waits for a
 * costume master request first. selectedId starts as charaId, changes with each tap via OnPushCast
 * and is read by the caller when the dialog is confirmed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

using System;
using PRITALIX;

public class MUWaitingRoomChangeCastDialogContent : MUDialogContent {
	public static MUWaitingRoomChangeCastDialogContent GetContent()
	{
		return InstantiateAndGetComponent<MUWaitingRoomChangeCastDialogContent> ("Dialog/MUWaitingRoomChangeCastDialogContent");
	}

	[SerializeField]
	MUUIListViewController _lvc;
	[SerializeField]
	List<CastStatus> _castStatusList;

	int _selectedId;


	public int selectedId {
		get {
			return _selectedId;
		}
	}

	public void SetContent (PRITALIX.JWDataList<MUWaitingRoomJWData.ActorList> actorInfoList, int charaId = 0)
	{


		GetResourcesAction (() => {
			List<MUUIListItemView.Info> itemInfoList = new List<MUUIListItemView.Info> ();
			// Stays 0 when no entry matches charaId, so the first row is selected while selectedId
			// still holds charaId.
			int tmpIndex = 0;
			bool hibikiUnlocked = false;
			List<CastStatus> tmpList = new List<CastStatus>();
			foreach (CastStatus castStatus in _castStatusList) {
				foreach (MUWaitingRoomJWData.ActorList actorInfo in actorInfoList) {
					if (castStatus.id == actorInfo.actorId) {
						castStatus.actorInfo = actorInfo;
						// Any nonzero unlocked value counts as unlocked; statuses with no matching
						// actor are never added.
						if(castStatus.actorInfo.unlocked != 0){
							tmpList.Add (castStatus);
						}

						// When Hibiki is unlocked with value 1, the list is built only after the
						// costume master list call, once the scan has finished.
						if (castStatus.actorInfo.actorId == (int)MUChara.ID.Hibiki && castStatus.actorInfo.unlocked == 1) {
							hibikiUnlocked = true;
						}
					}
				}
			}

			if (hibikiUnlocked) {
				CallCostumeMasterDataApi (() => {
					// Subtracting idx values sorts ascending: idx 3 against idx 1 gives 2, so the
					// idx 1 entry comes first.
					tmpList.Sort ((a, b) => a.actorInfo.idx - b.actorInfo.idx);
					for (int i = 0; i < tmpList.Count; i++) {
						var castInfo = new MUWaitingRoomCastListItemView.CastInfo (tmpList[i].id, tmpList[i].name, tmpList[i].sp);
						if (castInfo.id == charaId) {
							tmpIndex = i;
						}
						itemInfoList.Add (castInfo);
					}
					_lvc.SetItemInfos (itemInfoList);
					_lvc.selectedIndex = tmpIndex;
					_selectedId = charaId;
				});
				// All casts are matched before the call, so Hibiki's place in the
				// inspector list does not decide who appears.
				return;
			}

			tmpList.Sort ((a, b) => a.actorInfo.idx - b.actorInfo.idx);
			for (int i = 0; i < tmpList.Count; i++) {
			　var castInfo = new MUWaitingRoomCastListItemView.CastInfo(tmpList[i].id, tmpList[i].name, tmpList[i].sp);
				if (castInfo.id == charaId) {
					tmpIndex = i;
				}
				itemInfoList.Add (castInfo);
			}
			_lvc.SetItemInfos (itemInfoList);
			_lvc.selectedIndex = tmpIndex;
			_selectedId = charaId;
		});




	}

	void CallCostumeMasterDataApi (System.Action completion)
	{
		// This single costume id matches the one the 3D room uses for Hibiki. The response is not
		// read here; only the completion matters.
		List<int> costumes = new List<int> () {
			//アルストロメリア
			900913153
		};
		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[] {
			new Weltavan.ServerApi.SApis.Costume.MasterList(costumes,
				(api, responce) => {
				})
		},() => {
			completion.Invoke ();
		});
	}

	/// <summary>
	/// Loads "ui/" plus each spName as a texture and wraps it in a sprite that covers the whole
	/// texture with a centred pivot. The sprite goes to every status whose spName equals the
	/// texture's asset name, so those names must match; a null asset leaves sp unset.
	/// </summary>
	void GetResourcesAction (System.Action completion)
	{
		var requests = new List<UUResources.IRequest> ();
		foreach (var info in _castStatusList) {
			requests.Add (new UUResources.Request<Texture2D> ("ui/" + info.spName, result => {
				if (result.asset != null) {
					var rect = new Vector2(result.asset.width, result.asset.height);
					var sp = Sprite.Create (result.asset, new Rect(Vector2.zero ,rect),Vector2.one / 2f);
					sp.name = result.asset.name;
					foreach (var item in _castStatusList) {
						if (sp.name == item.spName) {
							item.sp = sp;
						}
					}
				}
			}));
		}
		UUResources.RequestGroup.LoadGroup (requests.ToArray (), result => {
			completion.Invoke ();
		});
	}


	public void OnPushCast (MUUIListViewController lvc)
	{
		// The list's selected info must be a CastInfo; its id becomes the value handed back on
		// confirm.
		MUWaitingRoomCastListItemView.CastInfo castInfo = lvc.selectedInfo as MUWaitingRoomCastListItemView.CastInfo;
		_selectedId = castInfo.id;
	}




	/// <summary>
	/// id and spName come from the inspector, while sp and actorInfo are filled at runtime. name
	/// reads actorInfo, so it fails until a match has set it.
	/// </summary>
	[System.Serializable]
	public class CastStatus{ 
		//----------インスペクターで設定する項目-----------
		[SerializeField]
		int _id;
		[SerializeField]
		string _spName; 
		//----------------------------------------------
		Sprite _sp;
		MUWaitingRoomJWData.ActorList _actorInfo;
		string _name;
		public int id {
			get { 
				return _id;
			} 
		}
		public string spName {
			get { 
				return _spName; 	
			}
		}

		public Sprite sp {
			get { 
				return _sp; 
			} 
			set { 
				_sp = value; 
			} 
		}

		public string name {
			get { 
				return _actorInfo.name;
			}
		}

		public MUWaitingRoomJWData.ActorList actorInfo {
			get { 
				return _actorInfo;
			}
			set { 
				_actorInfo = value;
			}
		}
	}

}
