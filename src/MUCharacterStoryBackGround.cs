/*
 * Passes the caller's request list on to the background loader, adding nothing when none is
 * assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUCharacterStoryBackGround : MUBaseCanvas {
	
	[SerializeField]
	MUUILoadBackground _background;

	/// <summary>
	///　ルーム背景をセットする
	/// </summary>
	public void AddResourcesRequests(List<UUResources.IRequest> requests) {
		if (_background != null) {
			_background.AddResourcesRequests(requests);
		}
	}
}
