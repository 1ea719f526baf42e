/*
 * Forwards the scene's resource load requests to its optional serialized background loader.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUMissionBackGround : MUBaseCanvas
{
    // 背景
    [SerializeField]
    private MUUILoadBackground _background;

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        // A missing background adds nothing to the list.
        if (_background != null) {
            _background.AddResourcesRequests(requests);
        }
    }
}
