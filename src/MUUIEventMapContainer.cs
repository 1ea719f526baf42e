/*
 * Each frame, finds the first map entry whose button has been pushed, subscribes its ChangeScene
 * to MUUIMainMenuManager.MoveScene and stores its position as the walk target. _ismoveScene keeps
 * this to a single subscription.
 */
using System.Collections.Generic;

using UnityEngine;

using uTools;

public class MUUIEventMapContainer : MonoBehaviour
{
	#region Serialize Field

	[ SerializeField ]
	List<MUBaseScene> _eventMapList;

	#endregion

	#region MonoBehaviours
	
	bool _ismoveScene;
	void Start()
	{
		_ismoveScene = false;
	}

	void Update()
	{
		foreach ( var sceneContainer in _eventMapList )
		{
			if ( sceneContainer.GetInteractable() == true )
				continue;

			if ( !_ismoveScene )
			{
				MUUIMainMenuManager.MoveScene += sceneContainer.ChangeScene;
				MUUIMainMenuManager._targetPos = sceneContainer.gameObject.transform.localPosition;
				_ismoveScene = true;
			}
		}
	}

	#endregion
}
