/*
 * Animates two short-lived HUD labels. The place banner fades out, slides in from the left with a
 * bounce, rests about two seconds, then slides back out. The sound-name tag fades in, holds for
 * one second, then drifts right while fading. Each animation keeps one coroutine handle, so a new
 * request stops the running one before it restarts. The uTools tweens run on their own; the
 * coroutines only wait fixed times between starting them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PRIVITRAOtherInfo : MonoBehaviour {

	[SerializeField]
	private Image _soundNamelabel;

	[SerializeField]
	private Image _placeLabel;
	[SerializeField]
	private Text _placeText;

	readonly Color _alphaZero = new Color(1, 1, 1, 0);

	private Text _soundNameText;

	private IEnumerator _coShowSoundName;

	// Use this for initialization
	void Start () {
		// Both start fully transparent so the first banner fades in from nothing.
		_placeLabel.color = _alphaZero;
		_placeText.color = new Color(_placeText.color.r, _placeText.color.g, _placeText.color.b, 0);
		_soundNameText = _soundNamelabel.FindChild("Text").GetComponent<Text>();
	}
	
	public IEnumerator coShowPlaceUI(string place,MUADUITalkOptions option) {
		if (coPlace != null) {
			StopCoroutine(coPlace);
		}
		coPlace = null;
		coPlace = coPlayShowPlaceUI(place,option);
		yield return StartCoroutine(coPlace);
	}

	IEnumerator coPlace;
	public IEnumerator coPlayShowPlaceUI(string place,MUADUITalkOptions option){
		// In fast mode the banner is skipped entirely.
		if (option.IsFast()) {					
			yield break;
		}

		Vector3 startPos = new Vector3 (-1410, 460, 0);
		Vector3 endPos = new Vector3 (-705, 460, 0);
		float duration = 0.5f;
		float delay = 0f;

		uTools.uTweenColor.Begin (_placeLabel.gameObject
			,duration / 2
			,0f
			,_placeLabel.color
			,_alphaZero);

		uTools.uTweenAlpha.Begin (_placeText.gameObject
			,duration/2
			,0f
			,_placeText.color.a
			,0 );
		// The fade-out takes 0.25 s; position and text are swapped only once the banner is
		// invisible.
		yield return new WaitForSeconds (duration/2);

		_placeLabel.transform.localPosition = startPos;
		_placeText.text = place;

		uTools.uTweenPosition.Begin(_placeLabel.gameObject
			,startPos
			,endPos
			, duration
			, 0f).easeType = uTools.EaseType.easeInBounce;

		uTools.uTweenColor.Begin (_placeLabel.gameObject
			,duration / 2
			,0f
			,_placeLabel.color
			,Color.white);

		uTools.uTweenAlpha.Begin (_placeText.gameObject
			,duration/2
			,delay
			,_placeText.color.a
			,1);

		// The slide-in takes 0.5 s, so waiting 2.5 s leaves the banner at rest for about 2 s
		// before it slides out.
		yield return new WaitForSeconds (duration + 2);

		uTools.uTweenPosition.Begin(_placeLabel.gameObject
			,endPos
			,startPos
			, duration/2
			, 0f);

		uTools.uTweenColor.Begin (_placeLabel.gameObject
			,duration / 2
			,0f
			,_placeLabel.color
			,_alphaZero);

		uTools.uTweenAlpha.Begin (_placeText.gameObject
			,duration/2
			,delay
			,_placeText.color.a
			,0);
	}

	public void ShowSoundName(string soundName){
		_soundNameText.text = soundName;
		if (_coShowSoundName != null) {
			StopCoroutine (_coShowSoundName);
		}
		_coShowSoundName = coShowSoundName ();
		StartCoroutine (_coShowSoundName);
	}

	public IEnumerator coShowSoundName(){
		_soundNamelabel.gameObject.SetActive (true);
		Vector3 startPos = new Vector3 (800, 350, 0);

		CanvasGroup cGroup = _soundNamelabel.GetComponent<CanvasGroup>();
		_soundNamelabel.transform.localPosition = startPos;
		cGroup.alpha = 0;

		float count = 0;

		// Alpha equals the elapsed seconds, so the fade-in lasts about 1 s whatever the frame
		// rate.
		while (cGroup.alpha < 1) {

			count += Time.deltaTime;
			cGroup.alpha = count;
			yield return null;
		}
		cGroup.alpha = 1;

		yield return new WaitForSeconds (1);

		Vector3 addVec = new Vector3 (100, 0, 0);
		count = 0;

		while(count < 1){
		
			// Doubling deltaTime makes the fade and the 100-unit drift finish in about 0.5 s; at
			// count 0.5, alpha is 0.5 and x is 850.
			count += Time.deltaTime * 2;
			cGroup.alpha = (1f - count);
			Vector3 nextPos = startPos + (addVec * count);
			_soundNamelabel.transform.localPosition = nextPos;

			yield return null;
		}
		cGroup.alpha = 0;
		_soundNamelabel.transform.localPosition = startPos;
		_soundNamelabel.gameObject.SetActive (false);
	}
}
