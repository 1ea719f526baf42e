/*
 * Mission menu canvas. It exposes its dialog root and hands the caller's resource request list to
 * its menu reference, so that loading is gathered together with other requests.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PRITALIX;

public class MUMissionUIMenu : MUBaseCanvas {

    [SerializeField]
    private MUUIMenuRef _uiMenuRef = null;

	[SerializeField]
	private GameObject _dialogRoot = null;

	public GameObject dialogRoot {
		get {
			return _dialogRoot;
		}
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests){
		_uiMenuRef.AddResourcesRequests(requests);
	}

}
