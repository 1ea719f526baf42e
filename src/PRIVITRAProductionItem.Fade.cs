/*
 * Runs a production item's default fade as a coroutine. It fades the overlay image in, reveals the
 * label, logo and dotted line, then fades the texts in together or one by one. After a pause it
 * fades the whole item out through its CanvasGroup, and finally fades the overlay away. Most
 * stages wait waitTime seconds before the next one starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public partial class PRIVITRAProductionItem {

	/// <summary>
	/// fade shows the title, then the text; allFade shows both at once.
	/// </summary>
	IEnumerator coDefaultFadeAnimation(Image fadeImage,BriviTia.ProductionData pd){
		SetSize (pd.title, pd.text);

		// The overlay only reaches 0.3 alpha, so the content behind it stays partly visible.
		uTools.uTweenAlpha.Begin(fadeImage.gameObject
			, waitTime
			, 0
			, fadeImage.color.a
			, 0.3f);

		yield return new WaitForSeconds (waitTime);

		foreach (Image img in _imageList) {
			img.fillAmount = 1;
		}

		foreach (Graphic g in new Graphic[]{ _label, _logo, _dotLine }) {
			if (g != null) {
				uTools.uTweenAlpha.Begin (g.gameObject, waitTime, 0, g.color.a, 1);
			}
		}

		if (pd.type == "allFade") {
			foreach (Text tex in _textList) {
				uTools.uTweenAlpha.Begin (tex.gameObject, waitTime, 0, tex.color.a, 1);
			}
			yield return new WaitForSeconds (waitTime);
		} else {
			foreach (Text tex in _textList) {
				uTools.uTweenAlpha.Begin (tex.gameObject, waitTime, 0, tex.color.a, 1);
				// Here the texts are revealed one at a time, each waitTime seconds after the
				// previous one.
				yield return new WaitForSeconds (waitTime);
			}
		}

		yield return new WaitForSeconds (waitTime*2);

		CanvasGroup cGroup = GetComponent<CanvasGroup>();
		uTools.uTweenAlpha alpha = uTools.uTweenAlpha.Begin (gameObject, waitTime, 0, cGroup.alpha, 0);
		// The tween keeps its own alpha value, and this loop copies it into the CanvasGroup every
		// frame until it reaches 0, so the item needs a CanvasGroup.
		while (cGroup.alpha > 0) {
			cGroup.alpha = alpha.alpha;
			yield return null;
		}

		uTools.uTweenAlpha.Begin(fadeImage.gameObject
			, waitTime
			, 0
			, fadeImage.color.a
			, 0);

		yield return new WaitForSeconds (waitTime);
	}
}
