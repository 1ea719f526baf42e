/*
 * Runs the main-menu portrait and talk the same way MUMainMenu does, but picks with a 3D raycast
 * and talks at a fixed speed of 0.02. It fades the portrait out before loading and exposes
 * MovePoint, which sends the SD character that matches the portrait's name toward a point.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using uTools;
using static UUResources;

public class MUUIMainMenuCharactersContainer : MonoBehaviour
{
	#region Serialize Field

	[ SerializeField ]
	MUADUICharInfo _character;

	[ SerializeField ]
	GameObject _sdCharacterContainer;

	[ SerializeField ]
	List<MUSDCharacter> _sdCharacterList;

	[ SerializeField ]
	MUADUITalkWindow _talkwindow;

	#endregion

	#region FieldS

	MUADUITalk _talk;

	bool _isWork;
	readonly Vector3 MOVE_START_POS = new Vector3( -450.0f, -150.0f, 0.0f );
	readonly Vector3 MOVE_END_POS = new Vector3( -350.0f, -150.0f, 0.0f );
	readonly float MOVE_TIME = 0.25f;

	#endregion

	#region Methods

	void Init()
	{
		int rand = Random.Range( 0, _sdCharacterList.Count );
		MUSDCharacter sd = _sdCharacterList[rand];
		// The shared random index requires each character's talkList to be longer than the index.
		_talk = new MUADUITalk( sd.charName, sd.talkList[rand] );

		StartCoroutine( coAction( sd, 0.1f ) );

		_talkwindow.SetActiveName( false );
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
			Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
			RaycastHit hit;

			// Needs 3D colliders and a main camera; here _isWork covers the whole of coWork,
			// because it is set before the fade starts.
			if ( Physics.Raycast( ray, out hit ) && !_isWork )
			{
				MUSDCharacter sdc = hit.collider.gameObject.GetComponent<MUSDCharacter>();
				StartCoroutine( coAction( sdc, 0.0f ) );
			}
		}
	}
	#endregion

	#region Methods

	public void MovePoint( Vector3 targetPos )
	{
		// Matches on display name, and only the first SD character with that name walks.
		var name = _character.charInfo.name;

		foreach ( var sdChar in _sdCharacterList )
		{
			if ( name == sdChar.charName )
			{
				StartCoroutine( sdChar.coMovePoint( targetPos ) );
				break;
			}
		}
	}
	#endregion

	#region Coroutine

	IEnumerator coAction( MUSDCharacter sdc, float delay )
	{
		if ( delay > 0.0f )
			yield return new WaitForSeconds( delay );

		if ( sdc.name != _character.charInfo.imgID )
			yield return StartCoroutine( coWork( sdc ) );

		if ( !_talk.isPlaying )
		{
			int rand = Random.Range( 0, sdc.talkList.Count );
			_talk = new MUADUITalk( sdc.charName, sdc.talkList[rand] );
			var defaultTalkSpeed = 0.02f;
			// The talk speed is fixed here instead of coming from a serialized field.
			StartCoroutine( _talk.coTalkStart( defaultTalkSpeed, _talkwindow ) );
		}
	}

	IEnumerator coWork( MUSDCharacter sdc )
	{
		_isWork = true;

		// Fades out before loading, so the portrait stays invisible during a slow load. A failed
		// load keeps the old sprite.
		var alpha = uTweenAlpha.Begin( _character.gameObject, MOVE_TIME, 0.0f, 1.0f, 0.0f );
		yield return new WaitForSeconds( MOVE_TIME );

		Sprite sp = null;
		bool loaded = false;
		PRIVITRAResources.LoadChara( sdc.charID + "/" + sdc.charID + "_normal", result =>
		{
			if ( result.code == ResultCode.Success )
				sp = result.asset as Sprite;
			loaded = true;
		} );
		// Waiting on the loaded flag, not on the sprite, lets a failed load end the wait.
		while ( !loaded )
			yield return null;

		if ( sp != null )
			_character.GetComponent<Image>().sprite = sp;

		// Only the ID and name are filled in; the other fields are empty or zero.
		MUCharInfo ci = new MUCharInfo( sdc.charID, sdc.charName, string.Empty, string.Empty, 0, string.Empty, string.Empty );

		_character.Init( ci );
		// The portrait snaps to x = -450 and slides 100 units right to -350 over 0.25 s while
		// fading in.
		_character.transform.localPosition = MOVE_START_POS;

		var position = uTweenPosition.Begin( _character.gameObject, _character.transform.localPosition, MOVE_END_POS, MOVE_TIME, 0.0f );
		alpha = uTweenAlpha.Begin( _character.gameObject, MOVE_TIME, 0.0f, 0.0f, 1.0f );
		yield return new WaitForSeconds( MOVE_TIME );

		Resources.UnloadUnusedAssets();
		_isWork = false;
	}
	#endregion
}
