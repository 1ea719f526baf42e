/*
 * A test harness that builds a character with three placeholder lines and plays the first line on
 * start. On any key it plays a random line and an anger emotion.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuTest : MonoBehaviour
{
	#region Serialize Field
	[ SerializeField ]
	MUADUICharInfo _charaPrefab;
	[ SerializeField ]
	MUADUITalkWindow _window;
	#endregion

	#region Field
	Dictionary<string, List<string>> _showTalkContainer;
	MUADUITalk _talk;
	#endregion

	#region MonoBehaviours
	void Start()
	{
		// Init must run first because it creates the dictionary keyed by the imgID it sets.
		Init();
		List<string> talk;
		// If no entry matches, talk stays null and indexing it throws.
		_showTalkContainer.TryGetValue( _charaPrefab.charInfo.imgID, out talk );
		Debug.Log( _charaPrefab.charInfo.name );
		_talk = new MUADUITalk( _charaPrefab.charInfo.name, talk[0] );
		StartCoroutine( _talk.coTalkStart(0.02f, _window ) );

		string emotion = "type:anger";
		// The emotion string is split on commas into entries; this one holds a single "type:anger"
		// entry.
		var e = new List<string>( emotion.Split( ',' ) );
		var ed = BriviTia.EmotionData.CreateEmotionData( e );
	}

    void Init()
    {
		MUCharInfo c = new MUCharInfo( "chara1", "臥流　魅々", string.Empty, string.Empty, 0, "blue", string.Empty );
		_charaPrefab.Init( c );

		List<string> talkList = new List<string>();
		talkList.Add( "あああああああ" );
		talkList.Add( "いいいいいいいい" );
		talkList.Add( "ううううううう" );
	
		_showTalkContainer = new Dictionary<string, List<string>>();
		_showTalkContainer.Add( c.imgID, talkList );
    }

	void Update()
	{
		if( Input.anyKeyDown )
		{
			List<string> talkList;
			// Every key press picks again, so the same line can repeat.
			_showTalkContainer.TryGetValue( _charaPrefab.charInfo.imgID, out talkList );
			int rand = Random.Range( 0, talkList.Count );
			_talk = new MUADUITalk( _charaPrefab.charInfo.name, talkList[rand] );
			StartCoroutine( _talk.coTalkStart( 0.02f, _window ) );

			StartCoroutine( _charaPrefab.coPlayEmotion( "anger", 0 ) );
		}

	}
	#endregion
}
