/*
 * Drives a dialogue window that has a speaker name, body text and a button, and tweens it in and
 * out by scale and alpha. InitNameList records the character folder names and starts a batched
 * load of their name sprites. Setting charaName later shows the name sprite when the name matches
 * a recorded folder and its sprite has loaded; otherwise it shows the plain Text. During show and
 * hide, the CanvasGroup alpha is copied each frame from a uTweenAlpha component, and the loop ends
 * when that value reaches its end point.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using uTools;

using static UUResources;

public class MUADUITalkWindow : MonoBehaviour
{
	#region Constant

	/// <summary>
	/// The folder name is appended, so folder "chara1" loads
	/// "AdventurePart/characterName/name_chara1".
	/// </summary>
	const string ROOT_PATH = "AdventurePart/characterName/name_";

	#endregion

	#region SerializeFields

	[ SerializeField ]
	Image _charaNameImage;

	[ SerializeField ]
	Text _charaName;

	[ SerializeField ]
	Text _text;

	[ SerializeField ]
	Button _button;

	#endregion

	#region Fields

	[ System.Serializable ]
	class ImageName
	{
		public Sprite nameImage;
		public string key;

		public ImageName( Sprite ni )
		{
			nameImage = ni;
			// Removes every "name_" from the sprite name so the key matches the folder names, e.g.
			// sprite "name_chara1" gets key "chara1".
			key = ni.name.Replace( "name_", string.Empty );
		}
	}

	List<ImageName> _imageNameList;

	CanvasGroup _group;

	#endregion

	#region Properties

	public string charaName
	{
		get{ return _charaName.text; }
		// The setter writes the Text and also chooses between the text and the image; the getter
		// returns the Text value even while the image is shown.
		set{ ShowTextorIamge( value ); }
	}

	public string text
	{
		get{ return _text.text; }
		set
		{
			_text.text = value;
		}
	}

	CanvasGroup group
	{
		get
		{
			// Fetches the CanvasGroup lazily and hides it, so the show and hide coroutines still
			// work if they run before Start.
			if ( _group == null )
			{
				_group = GetComponent<CanvasGroup>();
				_group.alpha = 0.0f;
			}
			return _group; 
		}
	}

	#endregion

	#region Public Methods

	public Text GetText()
	{
		return _text;
	}

	public void SetTextAlignment( TextAnchor textAnchor )
	{
		_text.alignment = textAnchor;
	}

	public void Clear()
	{
		_charaName.text = string.Empty;
		_text.text = string.Empty;
		// Clear also hides the button, and the caller must reactivate it with SetActiveButton.
		_button.gameObject.SetActive( false );
	}

	#endregion

	#region Public Methods(Character Name)

	void AddCharacterNameImage( List<string> nameList )
	{
		// Each call replaces the list, which drops sprites from an earlier name list; entries are
		// added in the order the callbacks complete, and only for successful loads.
		_imageNameList = new List<ImageName>();
		var requestList = new List<IRequest>();
		foreach ( var name in nameList )
		{
			requestList.Add(
				new Request<Sprite>(
					ROOT_PATH + name,
					result =>
					{
						if ( result.code == ResultCode.Success )
							_imageNameList.Add( new ImageName( result.asset as Sprite ) );
					}
				)
			);
		}
		// Until the callbacks fire, GetImageName finds nothing, so names show as text.
		RequestGroup.LoadGroup( requestList.ToArray() );
	}

	public void InitNameList( List<PRIVITRAManager.PRIVITRACharaData> data )
	{
		// This list gates the image lookup in IsNameData; it is replaced, not extended.
		charNameList = new List<string>();
		foreach ( var cd in data )
			charNameList.Add( cd._connectFolder );
		AddCharacterNameImage( charNameList );
	}

	bool IsNameData( string str )
	{
		foreach ( var name in charNameList )
		{
			if ( name == str )
				return true;
		}
		return false;
	}

	void ShowTextorIamge( string str )
	{
		_charaName.text = str;
		// Both checks are needed because a known name's sprite may have failed or not finished
		// loading, and then the text path below is used.
		if ( IsNameData( str ) )
		{
			ImageName nameImage = GetImageName( str );
			if ( nameImage != null )
			{
				UUExt.SetActive( _charaName, false );
				UUExt.SetActive( _charaNameImage, true );
				_charaNameImage.sprite = nameImage.nameImage;
				// Resizes the Image to the sprite's own pixel size.
				_charaNameImage.SetNativeSize();
				return;
			}
		}
		UUExt.SetActive( _charaName, true );
		UUExt.SetActive( _charaNameImage, false );
	}

	ImageName GetImageName( string str )
	{
		// Only reached after InitNameList has created _imageNameList, because charNameList is
		// empty until then and IsNameData returns false.
		foreach ( var i in _imageNameList )
		{
			if ( i.key == str )
				return i;
		}
		return null;
	}

	List<string> charNameList = new List<string>();

	#endregion

	#region Animation

	public IEnumerator coTextFadeIn( float duration )
	{
		// A zero duration returns at once and leaves the text colour untouched.
		if ( duration == 0 )
			yield break;
		_text.color = new Color( _text.color.r, _text.color.g, _text.color.b, 0.0f );
		// The tween starts from the alpha that was just set to 0 and fades up to 1; the coroutine
		// then waits the full duration.
		var alpha = uTweenAlpha.Begin( _text.gameObject, duration, 0.0f, _text.color.a, 1.0f );
		yield return new WaitForSeconds( duration );
	}

	#endregion

	#region Public Methods

	public void SetActiveText( bool active )
	{
		_text.gameObject.SetActive( active );
	}

	public void SetActiveName( bool active )
	{
		_charaName.gameObject.SetActive( active );
	}

	public void SetActiveButton( bool active )
	{
		_button.gameObject.SetActive( active );
	}

	#endregion

	#region MonoBehaviour

	void Start()
	{
		_group = GetComponent<CanvasGroup>();
		_group.alpha = 0.0f;
	}

	public void ShowTalkWindow()
	{
		// Runs the show animation with its default one-second duration.
		StartCoroutine( coShowTalkWindow() );
	}

	public IEnumerator coShowTalkWindow( float duration = 1.0f )
	{
		uTweenScale.Begin( gameObject, Vector3.zero, Vector3.one, duration, 0.0f ).easeType = EaseType.easeInOutBack;
		var alpha = uTweenAlpha.Begin( gameObject, duration, 0.0f, 0.0f, 1.0f );
		// Copies the tween's current alpha into the CanvasGroup each frame and stops once the
		// group reaches full opacity.
		while ( group.alpha < 1.0f )
		{
			group.alpha = alpha.alpha;
			yield return null;
		}
		UUExt.SetActive( this, true );
	}

	public IEnumerator coHideTalkWindow( float duration = 1.0f )
	{
		uTweenScale.Begin( gameObject, Vector3.one, Vector3.zero, duration, 0.0f ).easeType = EaseType.easeInOutBack;
		var alpha = uTweenAlpha.Begin( gameObject, duration, 0.0f, 1.0f, 0.0f );
		// The mirror of the show loop: it ends when the group's alpha reaches 0.
		while ( group.alpha > 0.0f )
		{
			group.alpha = alpha.alpha;
			yield return null;
		}
		UUExt.SetActive( this, false );
	}

	#endregion
}
