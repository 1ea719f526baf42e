/*
 * Static shortcuts that forward scene changes to MUGameManager.instance, supplying null for the
 * data and Fade for the transition when the caller omits them.
 */
using UnityEngine;
using PRITALIX;

public class MUGame
{
	static public void ChangeScene( MUSceneID scene )
	{
		MUGameManager.instance.ChangeScene( scene, null, MUSceneTransitionType.Fade );
	}

	static public void ChangeScene( MUSceneID scene, MUSceneTransitionType transitionType )
	{
		MUGameManager.instance.ChangeScene( scene, null, transitionType );
	}

	static public void ChangeScene( MUSceneID scene, object data )
	{
		MUGameManager.instance.ChangeScene( scene, data, MUSceneTransitionType.Fade );
	}

	static public void ChangeScene( MUSceneID scene, object data, MUSceneTransitionType transitionType )
	{
		MUGameManager.instance.ChangeScene( scene, data, transitionType );
	}
}
