/*
 * Plays a title/text card over a fade image, driven by ProductionData. Its time sets the base step
 * for every wait, and its type picks a plain fade or a line-by-line reveal. When both title and
 * text are empty, only the fade image is dimmed. Awake caches the two mask images and their child
 * texts, then hides the object; each run first calls Refresh to zero fills and alphas. In a line
 * reveal the masks fill either one after another or all at once, then the CanvasGroup fades out
 * and the fade image clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class PRIVITRAProductionItem : MonoBehaviour {

	[SerializeField]
	private Image _titleMask;
	[SerializeField]
	private Image _textMask;

	[SerializeField]
	private Image _label;

	[SerializeField]
	private Image _logo;

	[SerializeField]
	private Text _dotLine;

	private Text _titleText;
	private Text _text;

	List<Image> _imageList;
	List<Text> _textList;

	float waitTime = 1f;

	Color _alphaZero = new Color(1f, 1f, 1f, 0f);

	void Awake(){
		_titleText = _titleMask.transform.FindChild("titleText").GetComponent<Text>();
		_text = _textMask.transform.FindChild("text").GetComponent<Text>();

		_imageList = new List<Image>(){
			_titleMask,
			_textMask,
		};

		_textList = new List<Text>(){
			_titleText,
			_text,
		};
		gameObject.SetActive (false);
	}

	void SetSize(string title,string text){

		_titleText.text = title;
		_text.text = text;

		// Masks are sized to their text's preferred size plus fixed margins, 50 in height and 400
		// in width.
		_titleMask.rectTransform.SetHeight (_titleText.preferredHeight + 50);
		_titleMask.rectTransform.SetWidth (_titleText.preferredWidth + 400);

		_textMask.rectTransform.SetHeight (_text.preferredHeight + 50);
		_textMask.rectTransform.SetWidth (_text.preferredWidth + 400);
	}

	void Refresh(){
		foreach (Image img in _imageList) {
			img.fillAmount = 0;
		}

		foreach (Text tex in _textList) {
			tex.color = _alphaZero;
		}

		if (_label != null) {
			_label.color = _alphaZero;
		}

		if (_logo != null) {
			_logo.color = _alphaZero;
		}

		if (_dotLine != null) {
			_dotLine.color = _alphaZero;
		}

		// Alpha is restored to 1 here because the line reveal leaves the CanvasGroup at 0.
		GetComponent<CanvasGroup> ().alpha = 1;
	}

	public IEnumerator coFadeAnimation(Image fadeImage,BriviTia.ProductionData pd){

		// All waits and tweens scale with this value; with time 1, an empty card dims over 2 s and
		// waits 3 s.
		waitTime = pd.time;

		// noneの時
		if (pd.text == string.Empty && pd.title == string.Empty) {
			fadeImage.SetActive (true);
			Refresh ();
			yield return StartCoroutine (coNoneConfigAnimation (fadeImage));
			fadeImage.SetActive (false);
			yield break;
		}

		fadeImage.SetActive (true);
		Refresh ();
		if(pd.type == "fade" || pd.type == "allFade"){
			//フェードの時
			yield return StartCoroutine (coDefaultFadeAnimation(fadeImage,pd));
		}else if(pd.type == "lineFade" || pd.type == "allLineFade"){
			//1行ずつフェードの時
			yield return StartCoroutine(coLineFadeAnimation(fadeImage,pd));
		}
		fadeImage.SetActive (false);
	}

	IEnumerator coNoneConfigAnimation(Image fadeImage){
		uTools.uTweenAlpha.Begin(fadeImage.gameObject
			, waitTime*2
			, 0.1f
			, fadeImage.color.a
			, 0.01f);

		yield return new WaitForSeconds (waitTime*3);
	}

	IEnumerator coLineFadeAnimation(Image fadeImage,BriviTia.ProductionData pd){
		SetSize (pd.title, pd.text);

		// A fully opaque fade image is first faded almost out, to 0.01, before the usual dim to
		// 0.3.
		if(fadeImage.color.a == 1){
			uTools.uTweenAlpha.Begin(fadeImage.gameObject
				, waitTime*2
				, 0.1f
				, fadeImage.color.a
				, 0.01f);

			yield return new WaitForSeconds (waitTime*3);
		}

		uTools.uTweenAlpha.Begin(fadeImage.gameObject
			, waitTime
			, 0
			, fadeImage.color.a
			, 0.3f);

		yield return new WaitForSeconds (waitTime);

		if (_label != null) {
			uTools.uTweenAlpha.Begin (_label.gameObject
				, waitTime
				, 0
				, _label.color.a
				, 1);
		}

		if (_logo != null) {
			uTools.uTweenAlpha.Begin (_logo.gameObject
				, waitTime
				, 0
				, _logo.color.a
				, 1);
		}

		if (_dotLine != null) {
			uTools.uTweenAlpha.Begin (_dotLine.gameObject
				, waitTime
				, 0
				, _dotLine.color.a
				, 1);
		}

		yield return new WaitForSeconds (waitTime);

		foreach (Text tex in _textList) {
			tex.color = Color.white;
		}

		Dictionary<Image,ShowStringInfo> imageAndStrLength = new Dictionary<Image, ShowStringInfo> ();
		imageAndStrLength.Add (_titleMask, new ShowStringInfo (_titleText.text.Length,0));
		imageAndStrLength.Add (_textMask, new ShowStringInfo (_text.text.Length,0));

		if (pd.type == "lineFade") {
			foreach (KeyValuePair<Image,ShowStringInfo> kv in imageAndStrLength) {
				while (kv.Key.fillAmount < 1) {
					// The step grows every frame, so the fill accelerates, and longer strings fill
					// more slowly; with length 20, each frame adds deltaTime/100 to the step.
					kv.Value.count += Time.deltaTime/(kv.Value.length * 5);
					kv.Key.fillAmount += kv.Value.count;
					yield return null;
				}
			}
		}else if(pd.type == "allLineFade"){
			foreach (KeyValuePair<Image,ShowStringInfo> kv in imageAndStrLength) {
				// Each mask runs its own coroutine; the loop below polls isFinish once per frame
				// until all of them are done.
				StartCoroutine (kv.Value.coWork (kv));
			}
			bool isFinished = false;
			while (!isFinished) {
				isFinished = true;
				foreach (KeyValuePair<Image,ShowStringInfo> kv in imageAndStrLength) {
					if (!kv.Value.isFinish) {
						isFinished = false;
						break;
					}
				}
				yield return null;
			}
		}

		yield return new WaitForSeconds (waitTime*2);

		CanvasGroup cGroup = GetComponent<CanvasGroup>();
		float timeCount = 0;
		while (cGroup.alpha > 0) {
			// The fade speed also grows each frame; at 60 fps alpha hits 0 after about 34 frames,
			// near 0.6 s.
			timeCount += Time.deltaTime/10;
			cGroup.alpha -= timeCount;
			yield return null;
		}
		cGroup.alpha = 0;

		yield return new WaitForSeconds (waitTime);

		uTools.uTweenAlpha.Begin(fadeImage.gameObject
			, waitTime
			, 0
			, fadeImage.color.a
			, 0);

		yield return new WaitForSeconds (waitTime);
	}

	/// <summary>
	/// Holds reveal state for one mask: string length sets the pace, count is the growing fill
	/// step, and isFinish is polled by the allLineFade loop.
	/// </summary>
	private class ShowStringInfo{
		public ShowStringInfo(float length_,float count_){
			length = length_;
			count = count_;
			isFinish = false;
		}

		public IEnumerator coWork(KeyValuePair<Image,ShowStringInfo> kv){
			while (kv.Key.fillAmount < 1) {
				kv.Value.count += Time.deltaTime/(kv.Value.length * 5);
				kv.Key.fillAmount += kv.Value.count;
				yield return null;
			}
			// Clamps the overshoot from the last step so the fill ends at exactly 1.
			kv.Key.fillAmount = 1;
			isFinish = true;
		}

		public float length,count;
		public bool isFinish;
	}
}
