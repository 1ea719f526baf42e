/*
 * Fills a profile panel for one character id. The name comes from a static id table, and the other
 * labels get fixed placeholder text. The container's old children are then destroyed, and the
 * character's default prefab is loaded and placed under it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MUCastListProfile : MUBaseCanvas
{
	[System.Serializable]
	public class ProfileWindow
	{
		// アクター名
		[SerializeField]
		private Text _actorName;
		// CV
		[SerializeField]
		private Text _cv;
		// 年齢
		[SerializeField]
		private Text _age;
		// 出身
		[SerializeField]
		private Text _come;
		// 動物
		[SerializeField]
		private Text _animal;
		// ビースター能力
		[SerializeField]
		private Text _beStar;
		// 概要
		[SerializeField]
		private Text _summary;
		
		/// <summary>
		/// 枠の情報を更新する
		/// </summary>
		public void UpdateWindowInfo(string actorName)
		{
			_actorName.text = actorName;
			_cv.text = "CV:不明";
			_age.text = "年齢:不明";
			_come.text = "出身:不明";
			_animal.text = "動物:不明";
			_beStar.text = "ビースター能力:不明";
			_summary.text = "不明";
		}
	}
	
	[SerializeField]
	private ProfileWindow _profileWindow;
	
	[SerializeField]
	private GameObject	_actorContainer;

	/// <summary>
	/// TryGetValue leaves actorId null when the id is absent, and that null is passed on as the
	/// name. A missing prefab id likewise gives a null prefabName.
	/// </summary>
	public void SetProfileWindowInfo(int id)
	{
		string actorId;
		
		PRIVITRACharacterID.characterID.TryGetValue(id, out actorId);
		
		_profileWindow.UpdateWindowInfo(actorId);

		// 子要素を全て削除する
		foreach( Transform child in _actorContainer.transform )
		{
			// Destroy takes effect at the end of the frame, so the old children still exist when
			// the new load starts.
			GameObject.Destroy(child.gameObject);
		}

		string prefabName;

		PRIVITRACharacterID.characterDefaultPrefabID.TryGetValue(id, out prefabName);

		UUResources.RequestGroup.LoadGroup(
			new List<UUResources.IRequest>(){new UUResources.Request<GameObject>(prefabName, 
				 delegate(UUResources.Result<GameObject> result) {
					
					if( result.code == UUResources.ResultCode.Success )
					{
						// Instantiated only on a Success result. SetParent with false keeps the
						// prefab's local position, rotation and scale relative to the container.
						GameObject _actor2d = GameObject.Instantiate(result.asset, Vector3.zero, Quaternion.identity) as GameObject;
						_actor2d.transform.SetParent(_actorContainer.transform, false);
					}
				}
			)}.ToArray(),
			"actor2d",
			UUResources.LoadMode.Both,
			null,
			null
		);
	}
};
