/*
 * An SD sprite that wanders on its own. Start names the object after _charID and loads its sprite.
 * While _isWork is false, Update starts coWork, which picks stop, left or right, tweens 10 units,
 * waits 1–3 s and then clears _isWork for the next cycle. coMovePoint takes over by stopping the
 * current cycle and walking to a target over MOVE_TIME, and it leaves _isWork set so wandering
 * does not resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;

[ RequireComponent( typeof( Image ) ) ]
public class MUSDCharacter : MonoBehaviour
{
	enum MOVE_TYPE
	{
		/// <summary>
		/// Values start at 1 so that Random.Range(1, 4) maps directly onto the three states; Length
		/// is never produced.
		/// </summary>
		STOP = 1,
		LEFT,
		RIGHT,

		Length,
	}

	#region SerializeField
	[ SerializeField ]
	string _charID;
	[ SerializeField ]
	string _charName;
	[ SerializeField ]
	List<string> _talkList;
	#endregion

	bool _isWork;
	readonly float UPDATE_INTERVAL_MIN = 1.0f;
	readonly float UPDATE_INTERVAL_MAX = 3.0f;

	readonly float MOVE_TIME = 5.0f;

	#region Properties
	public string charID { get{ return _charID; } }
	public string charName { get { return _charName; } }
	public List<string> talkList { get { return _talkList; } }
	#endregion

	#region MonoBehaviours
	void Start()
	{
		// The menus compare the object name against the portrait's imgID, so this rename makes
		// that comparison work on IDs.
		gameObject.name = _charID;
		this.GetComponent<Image>().sprite = Resources.Load<Sprite>( "AdventurePart/DebugUI/" + _charID );
		_isWork = false;
	}

	void Update()
	{
		if ( _isWork == false )
		{
			co = coWork();
			StartCoroutine( co );
		}
	}
	#endregion

	IEnumerator co;

	public IEnumerator coMovePoint( Vector3 targetPos )
	{
		_isWork = true;
		// co holds the wander coroutine that Update started last; stopping it while _isWork stays
		// true halts wandering for good.
		StopCoroutine( co );

		if ( transform.localPosition.x < targetPos.x )
		{
			// A positive x scale faces right and a negative one mirrors the sprite to face left,
			// the same as in coWork.
			transform.localScale = new Vector3( 0.2f, 0.2f, 0.2f );
		}
		else
		{
			transform.localScale = new Vector3( -0.2f, 0.2f, 0.2f );
		}

		uTweenPosition.Begin( this.gameObject, transform.localPosition, targetPos, MOVE_TIME, 0.0f );

		yield return new WaitForSeconds( MOVE_TIME );
	}

	IEnumerator coWork()
	{
		// ここで移動処理を作る。
		_isWork = true;
		
		// The integer overload excludes the maximum, so val is 1, 2 or 3.
		int val = Random.Range ( 1 ,4 );
		MOVE_TYPE type = ( MOVE_TYPE )val;
		Vector3 vec3 = Vector3.zero;
		switch ( type )
		{
			case MOVE_TYPE.STOP:
				break;
			case MOVE_TYPE.LEFT:
				vec3 = transform.localPosition + new Vector3( -10, 0, 0 );
				transform.localScale = new Vector3( -0.2f, 0.2f, 0.2f );
				break;

			case MOVE_TYPE.RIGHT:
				vec3 = transform.localPosition + new Vector3( 10, 0, 0 );
				transform.localScale = new Vector3( 0.2f, 0.2f, 0.2f );
				break;
		}

		if ( vec3 != Vector3.zero )
		{
			uTweenPosition.Begin(this.gameObject, transform.localPosition, vec3, 1.0f, 0.0f);
		}

		// The float overload includes both ends, so the pause is between 1 and 3 seconds.
		float wait = Random.Range( UPDATE_INTERVAL_MIN, UPDATE_INTERVAL_MAX);

		yield return new WaitForSeconds( wait );
		_isWork = false;
	}
}
