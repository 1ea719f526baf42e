/*
 * Profile background canvas. It passes the shared resource request list to its background loader,
 * and skips this when no loader is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUProfileBackGround : MUBaseCanvas {

	[SerializeField]
	private MUUILoadBackground _background = null;

	public void AddResourcesRequests(List<UUResources.IRequest> requests){
		if(_background != null){
			_background.AddResourcesRequests(requests);
		}
	}
}
