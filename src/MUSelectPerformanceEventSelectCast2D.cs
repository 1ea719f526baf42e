/*
 * Queues a load request for one fixed prefab in the actor2d resource folder and attaches the
 * loaded asset under _actor2D. Nothing appears until the caller runs the request list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using static UUResources;

/// <summary>
/// スコアイベント用の公演選択画面でのメインキャスト3Dプレハブクラス
/// </summary>
public class MUSelectPerformanceEventSelectCast2D : MUBaseCanvas
{
	/// <summary>
	/// 3Dプレハブを格納するオブジェクト
	/// </summary>
	[SerializeField] private GameObject _actor2D;

	/// <summary>
	/// イベント公演で使用する3のリクエストを追加
	/// </summary>
	/// <param name="requests">追加先のリクエストリスト</param>
	public void AddResourcesRequests(List<IRequest> requests)
	{
		requests.Add(new Request<GameObject>(Path.Combine("actor2d", "mizu_00100"), (UUResources.Result<GameObject> result) =>
		{
			// A failed load, with a null asset, adds nothing and leaves _actor2D as it was.
			if (result.asset != null)
			{
				_actor2D.transform.AddChild(result.asset);
			}
		}));
	}
}
