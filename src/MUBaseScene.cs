/*
 * A map entry that pairs a ButtonLog with a scene name; ChangeScene loads that scene, except that
 * "Exit" loads "Home".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MUBaseScene : MonoBehaviour
{
	#region Serialize Field
	[ SerializeField ]
	ButtonLog _buttonLog;
	[ SerializeField ]
	string _sceneName;
	#endregion

	#region Properties
	public string sceneName { get { return _sceneName; } }
	#endregion

	public bool GetInteractable()
	{
		// False means the linked button was pushed, and MUUIEventMapContainer treats such an entry
		// as the chosen one.
		return _buttonLog.GetInteractable();
	}

	public void ChangeScene()
	{
		if ( _sceneName != "Exit" )
		{
			SceneManager.LoadScene( _sceneName );
		}
		else
		{
			SceneManager.LoadScene( "Home" );
		}
	}
}
