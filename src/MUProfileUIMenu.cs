/*
 * Profile menu canvas. It exposes the dialog root that the profile scene uses for its dialogs, and
 * passes the shared resource request list to its menu reference.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PRITALIX;

public class MUProfileUIMenu : MUBaseCanvas {

    [SerializeField]
    private MUUIMenuRef _uiMenuRef = null;
    [SerializeField]
    private GameObject _dialogRoot = null;

    public GameObject dialogRoot {
        get {
            return this._dialogRoot;
        }
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests){
        this._uiMenuRef.AddResourcesRequests(requests);
    }
}
