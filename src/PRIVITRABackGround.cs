/*
 * Switches backgrounds by fading between two stacked Images and shows floating text balloons. Each
 * fade puts the new sprite and material on _sub, fades _main out and _sub in, then ChangeImage
 * swaps them so _main holds the visible picture and _sub sits transparent. Both fade methods share
 * co and the static _isWork flag, so a new request finishes a running fade's swap first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PRIVITRABackGround : MonoBehaviour {
	[SerializeField] private Image _main;
	[SerializeField] private Image _sub;
	[SerializeField] private GameObject _balloonContainer;
	[SerializeField] private GameObject _balloonPrefab;

	private readonly Color _alphaZero = new Color(1,1,1,0);

    private IEnumerator co;
	private static bool _isWork;

	private List<Sprite> _bgList;
	public List<Sprite> bgList{
		get{ return _bgList;} 
		set { _bgList = value; } 
	}

	private IEnumerator _coDeleteChara;

	/// <summary>
	/// Polled each frame by coCreateBalloon; with several handlers only the last one's result
	/// counts.
	/// </summary>
	public static event System.Func<bool> IsTouch;
	void Start(){
		_bgList = new List<Sprite> ();
		_isWork = false;
		_main.gameObject.SetActive (true);
		_sub.color = _alphaZero;
		_sub.gameObject.SetActive (false);
	}

	/// <summary>
	/// Fades to the sprite named bg_0000 then to the target, fadeSpeed seconds each, so 0.5 takes
	/// about one second; an unmatched name leaves that sprite null.
	/// </summary>
	public IEnumerator coFade(string targetName, float fadeSpeed, Material mat){
		Sprite sp = null;
		Sprite black = null;
		foreach (Sprite bg in _bgList) {
			if (targetName == bg.name) {
				sp = bg;
			} 
			if ("bg_0000" == bg.name) {
				black = bg;
			}
		}

        // Stopping a running coWork skips its closing swap, so ChangeImage performs it here before
        // the new fade starts.
        if(_isWork){
            StopCoroutine(co);
            ChangeImage();
        }

		_isWork = true;

		co = coWork (black, fadeSpeed, mat);
		yield return StartCoroutine(co);

        co = null;

		co = coWork (sp, fadeSpeed, mat);
		yield return StartCoroutine(co);

		_isWork = false;
	}

	public IEnumerator coCrossFade(string targetName, float fadeSpeed, Material mat){
		Sprite sp = null;

		// 指定した画像を探す
		foreach (Sprite bg in _bgList) {
			if (targetName == bg.name) {
				sp = bg;
			}
		}

        if(_isWork){
            StopCoroutine(co);
            ChangeImage();
        }

		_isWork = true;

        co = coWork (sp, fadeSpeed, mat);
		yield return StartCoroutine(co);

		_isWork = false;
	}

	private IEnumerator coWork(Sprite sp, float fadeSpeed, Material mat){
		_sub.sprite = sp;
		_sub.material = mat;

        if (fadeSpeed == 0) {
            ChangeImage();
            yield break;
        }

		_sub.gameObject.SetActive (true);

        // Tweenを使うと色がちゃんと透過しているのに値が255で帰ってくる
		uTools.uTweenAlpha.Begin (_main.gameObject, fadeSpeed, 0, _main.color.a, 0);
		uTools.uTweenAlpha.Begin (_sub.gameObject, fadeSpeed, 0, _sub.color.a, 1);

		yield return new WaitForSeconds (fadeSpeed);
		ChangeImage ();
		_sub.gameObject.SetActive (false);
	}

	private void SetMaterial(){
		Material tempMat = _sub.material;
		_main.material = tempMat;
		_sub.material = null;
	}

	/// <summary>
	/// Trace: _main goes transparent and _sub white, then sprites and colors swap, so _main ends
	/// opaque with the new sprite and _sub transparent with the old; SetMaterial then moves the
	/// material across.
	/// </summary>
	private void ChangeImage(){
		_main.color = _alphaZero;
		_sub.color = Color.white;

		Sprite tempSp = _main.sprite;
		Sprite tempSpSub = _sub.sprite;

		_main.sprite = tempSpSub;
		_sub.sprite = tempSp;

		Color tempColor = _main.color;
		Color tempColorSub = _sub.color;

		_main.color = tempColorSub;
		_sub.color = tempColor;

		SetMaterial ();
        

	}

	// スプライトの横の大きさを返す
	public float GetWidth(){
		return _main.gameObject.GetComponent<RectTransform> ().sizeDelta.x;
	}

	// 吹き出しを作成するメソッド
	public IEnumerator coCreateBalloon(BriviTia.BalloonData bd, bool isSkip){
		GameObject obj = Instantiate (_balloonPrefab, new Vector3(bd.x, bd.y), Quaternion.identity) as GameObject;
		// With worldPositionStays false, (bd.x, bd.y) becomes the position relative to the
		// container.
		obj.transform.SetParent (_balloonContainer.transform, false);

		IEnumerator co = coBallonAction (bd, obj, isSkip);

		StartCoroutine (co);

		// 普通ならこっちを一個のコルーチンで動かすのだが，吹き出しタッチ時にタッチ待機中のコルーチンを止めないといけないので
		// このような形になった．
		while (obj != null) {
			// A touch stops the action coroutine before destroying the balloon; without a touch
			// the loop ends once coBallonAction destroys obj, since Unity reports destroyed
			// objects as null.
			if (IsTouch != null && IsTouch ()) {
				StopCoroutine (co);
				co = null;
				Destroy (obj);
				obj = null;
				yield break;
			}

			yield return null;
		}
	}


	// 吹き出し動作
	private IEnumerator coBallonAction(BriviTia.BalloonData bd, GameObject obj, bool isSkip){
		// 文字の設定
		Text t = obj.transform.FindChild ("Text").GetComponent<Text>();
		t.fontSize = (int)bd.size;
		t.text = bd.text;
		float w = t.preferredWidth;
		float h = t.preferredHeight;
		Vector2 WH = new Vector2 (w, h);

		obj.GetComponent<RectTransform> ().sizeDelta = WH;
		t.GetComponent<RectTransform> ().sizeDelta = WH;


		// スキップモードの時は出現した瞬間消す
		if (isSkip) {
			var cg = obj.GetComponent<CanvasGroup> ();
			cg.alpha = 1;
			yield return null;
			Destroy (obj);
			obj = null;
			yield break;
		}

		// 動きを作る
		StartCoroutine (coUpdateBalloon (obj, bd.up));

		// 透明を0にして出現させ
		var cGroup = obj.GetComponent<CanvasGroup> ();
		cGroup.alpha = 0;

		var count = 0f;

		// Alpha equals elapsed seconds, so fading in, and later out, takes about one second at any
		// frame rate.
		while (cGroup.alpha < 1) {
			count += Time.deltaTime;
			cGroup.alpha = count;

			yield return null;
		}

		cGroup.alpha = 1;

		// 表示時間分待機
		yield return new WaitForSeconds(bd.time);

		count = 0f;

		while (cGroup.alpha > 0) {
			count += Time.deltaTime;
			cGroup.alpha = 1 - count;
			yield return null;
		}

		cGroup.alpha = 0;


		Destroy (obj);
		obj = null;
	}

	// 吹き出しを動かすメソッド
	private IEnumerator coUpdateBalloon(GameObject obj, float moveup){
		// Applied per frame, not per second: moveup 5 moves 1 unit each frame, so speed follows
		// frame rate.
		Vector3 addVec = new Vector3 (0, 0.2f * moveup, 0);
		while (obj != null) {
			obj.transform.localPosition += addVec;
			yield return null;
		}
	}
}
