/*
 * Coordinates leaving the menu. Once anything subscribes to the static MoveScene event, Update
 * starts coChangeScene a single time. That coroutine walks the portrait's SD character toward
 * _targetPos, fades in a covering image over 2 s, then invokes MoveScene to load the chosen scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using uTools;
using UnityEngine.UI;

public class MUUIMainMenuManager : MonoBehaviour
{

	#region MyRegion
	[ SerializeField ]
	MUUIMainMenuCharactersContainer _characterContainer;

    [ SerializeField ]
    Image _fadeImage;
	#endregion
	
	#region Static Field
	public static bool _isMoveScene;
	public static Vector3 _targetPos;
	#endregion

	#region Constant
	readonly float MOVE_TIME = 2.0f;

	#endregion
	#region Event
    public static event Action MoveScene = null;
	#endregion

	#region MonoBehaviours

	void Start()
	{
		Resources.UnloadUnusedAssets();
		_isMoveScene = false;
		// Statics outlive scene loads, so a handler kept from an earlier visit would otherwise
		// trigger a scene change on the first frame.
		MoveScene = null;
		_targetPos = Vector3.zero;
	}

	void Update()
	{
		if ( MoveScene != null && _isMoveScene == false )
        {
			// Setting the flag before the coroutine starts stops later frames from starting a
			// second transition.
			_isMoveScene = true;
            StartCoroutine( coChangeScene() );
        }
    }
	#endregion

	#region Coroutine
    IEnumerator coChangeScene()
    {
		// シーン移動と一緒にキャラクターを移動させる
		_characterContainer.MovePoint( _targetPos );
        _fadeImage.gameObject.SetActive( true );
		
        var alpha = uTweenAlpha.Begin( _fadeImage.gameObject, MOVE_TIME, 0.0f, _fadeImage.color.a, 1.0f );
		yield return new WaitForSeconds( MOVE_TIME );

		if ( MoveScene != null )
			MoveScene();

		yield break;
	}
	#endregion
}
