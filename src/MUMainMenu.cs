/*
 * A main menu with a portrait and clickable SD characters. On start, a random SD character is
 * picked, and after 0.1 s its portrait is swapped in and a talk line starts. A click on a 2D
 * collider does the same for the clicked character while no swap is animating. coWork loads the
 * sprite, fades the portrait out, replaces it, then slides it from S_POSITION to E_POSITION while
 * fading it in.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using uTools;
using static UUResources;

public class MUMainMenu : MonoBehaviour
{
	#region Serialize Field

	[ SerializeField ]
	MUADUICharInfo _Character;
	[ SerializeField ]
	MUADUITalkWindow _talkWindow;
	[ SerializeField ]
	List<MUSDCharacter> _sdCharList;
	[ SerializeField ]
	float _talkSpeed;

	#endregion

	#region FieldS

	MUADUITalk _talk;

	bool _isWork;

	readonly Vector3 S_POSITION = new Vector3( -450.0f, -150.0f, 0.0f );
	readonly Vector3 E_POSITION = new Vector3( -350.0f, -150.0f, 0.0f );

	#endregion

	#region Methods

	void Init()
	{
		int rand = Random.Range( 0, _sdCharList.Count );
		MUSDCharacter sd = _sdCharList[rand];
		// The same random index picks both the character and its line, so each character needs
		// more lines than that index; with 3 characters, rand can be 2, which needs at least 3
		// lines.
		_talk = new MUADUITalk( sd.charName, sd.talkList[rand] );

		StartCoroutine( coAction( sd, 0.1f ) );

		_talkWindow.SetActiveName( false );
	}

	#endregion

	#region MonoBehaviours

	void Start()
	{
		Init();
	}

	void Update()
	{
		if ( Input.GetMouseButtonDown( 0 ) )
		{
			Vector3 clickPosition = Input.mousePosition;
			Collider2D collider = Physics2D.OverlapPoint( clickPosition );
			// _isWork is set only after the sprite has loaded, so it blocks clicks during the fade
			// and slide phase.
			if ( collider && !_isWork )
			{
				var sdChar = collider.GetComponent<MUSDCharacter>();
				StartCoroutine( coAction( sdChar ) );
			}
		}
	}
	#endregion

	#region Coroutine

	IEnumerator coAction( MUSDCharacter sdChar, float delay = 0.0f )
	{
		if ( delay != 0.0f )
			yield return new WaitForSeconds( delay );
		
		// MUSDCharacter.Start renames its object to its charID, so this compares IDs and skips the
		// swap when the character is already shown.
		if ( sdChar.name != _Character.charInfo.imgID )
			yield return StartCoroutine( coWork( sdChar ) );

		// A new line starts only when the previous talk has finished; otherwise a click only swaps
		// the portrait.
		if ( !_talk.isPlaying )
		{
			int rand = Random.Range( 0, sdChar.talkList.Count );
			_talk = new MUADUITalk( sdChar.charName, sdChar.talkList[rand] );
			StartCoroutine( _talk.coTalkStart( _talkSpeed, _talkWindow ) );
		}
	}

	IEnumerator coWork( MUSDCharacter sdChar )
	{
		Sprite sprite = null;

		// For charID "chara1", the requested name is "chara1/chara1_normal".
		PRIVITRAResources.LoadChara( sdChar.charID + "/" + sdChar.charID + "_normal", result =>
		{
			if ( result.code == ResultCode.Success )
			{
				sprite = result.asset as Sprite;
			}
		} );

		// On a failed load the sprite stays null and the coroutine keeps waiting here.
		while ( sprite == null )
			yield return null;

		_isWork = true;

		// Fades out over 0.25 s so the sprite is replaced while the portrait is invisible.
		uTweenAlpha.Begin( _Character.gameObject, 0.25f, 0.0f, 1.0f, 0.0f );

		yield return new WaitForSeconds( 0.25f );

		_Character.GetComponent<Image>().sprite = sprite;
		MUCharInfo ci = new MUCharInfo( sdChar.charID, sdChar.charName, string.Empty, string.Empty, 0, string.Empty, string.Empty );

		_Character.Init( ci );
		_Character.transform.localPosition = S_POSITION;
		uTweenPosition.Begin( _Character.gameObject, _Character.transform.localPosition, E_POSITION, 0.25f, 0.0f );
		uTweenAlpha.Begin( _Character.gameObject, 0.25f, 0.0f, 0.0f, 1.0f );

		yield return new WaitForSeconds( 0.25f );

		// Releases assets that are no longer referenced, such as a replaced portrait sprite.
		Resources.UnloadUnusedAssets();

		_isWork = false;
	}
	#endregion
}
