/*
 * Drives one on-screen Spine character in the UI. Init(ci, mat) binds the SkeletonGraphic on this
 * GameObject, applies the skin named by ci.face and an optional looping animation, and caches the
 * skeleton's skin names, which coSetFace checks against. The fade, tint and delete coroutines
 * start a uTools tween and copy its value into the SkeletonGraphic color each frame until the
 * target is reached. Awake re-fetches the shaders by name for this material and for the shared
 * atlas material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using uTools;
using Spine.Unity;
using UnityEngine.UI;

/// <summary>
/// 画面に映っているキャラクターの細かい設定が可能なclass
/// テキストのキャラとは別物扱い
/// </summary>
public class MUADUICharInfo : MonoBehaviour {

	/////////////////////////
	//Init(), charInfo()内で管理するメンバ変数群
	/////////////////////////

	/// <summary>テストで仕様してたprefabのやつはビルドもさせる必要が出てくる
	/// バンドル化確認用でオブジェクトにアタッチさせていたけど解除
	/// 設定はこっちで行い、キャラクター選択自体は[_setString]でしている</summary>
	[SerializeField]
	 Image _setImg;

	/// <summary>いわゆる表情差分を扱うクラス</summary>
	[SerializeField]
	 PRIVITRAEmotion _emotion;

	/// <summary>現在表示されているキャラの情報をメモしておく</summary>
	MUCharInfo _ci;
	//nullだったら(表示してない時は)アクセスできないから独自でメモ

	/// <summary>場合に寄っては後でmatに戻したい時用</summary>
	MeshRenderer _mesh;
	Material _nextMat;

	Spine.Unity.SkeletonGraphic _spine;

	/// <summary>
	/// Filled once from the skeleton data by Init(ci, mat); until then it is null, so IsFace
	/// returns false and coSetFace does nothing.
	/// </summary>
	List<string> _faceList;

	//キャラが会話中かどうかで大きさを変更する定数
	readonly Vector3 _up = new Vector3(1.2f,1.2f,1.2f);
	/// <summary>
	/// _down is the resting scale set by Init and used for non-talking characters; _up is only 0.01
	/// larger, so SetColor's highlight comes mostly from the gray-to-white tint.
	/// </summary>
	readonly Vector3 _down = new Vector3(1.19f,1.19f,1.19f);

	string currentAnim = string.Empty;
	public MUCharInfo charInfo {
		get { return this._ci; } 
		set { this._ci = value; }
	}
	
	/// <summary>後で元に戻したい時に使うmaterial、今は使われていない</summary>
	public Material nextMat {
		set { this._nextMat = value; }
	}

	/// <summary>
	/// Awakeのような感じで使うためのやつ…
	/// </summary>
	/// <param name="ci">Ci.</param>
	public void Init (MUCharInfo ci)
	{
		this._ci = ci;
		this._nextMat = null;
	}

	static string SHADER_COLOR_PROPERTY = "_Color";
	/// <summary>
	/// Static, so one handler answers for every instance; with no handler attached, IsTouchAction
	/// reports false.
	/// </summary>
	public static event Func<bool> IsTouch;

	bool IsTouchAction ()
	{
		if (IsTouch == null) {
			return false;
		}
		return IsTouch ();
	}

	public void Init (MUCharInfo ci, Material mat)
	{
		_spine = GetComponent<Spine.Unity.SkeletonGraphic> ();
		// SetSkin has to come before SetSlotsToSetupPose so the slots pick up the new skin's
		// attachments.
		_spine.Skeleton.SetSkin (ci.face);
		_spine.Skeleton.SetSlotsToSetupPose ();

		// An empty anim starts no track; the MUCharInfo constructor always leaves anim empty.
		if (ci.anim != string.Empty) {
			_spine.AnimationState.SetAnimation (0, ci.anim, true);
		}
		name = ci.name;
		this._ci = ci;
		transform.localScale = _down;
		this._nextMat = mat;
		_spine.material = mat;
		// The material's _Color stays white while the vertex color starts at half gray and half
		// alpha, so the character appears dimmed until coFadeIn or SetColor changes it.
		_spine.material.SetColor (SHADER_COLOR_PROPERTY, Color.white);
		_spine.color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		if (_faceList == null) {
			_faceList = new List<string> ();
			foreach (var s in _spine.SkeletonData.Skins) {
				_faceList.Add (s.Name);
			}
		}
	}

	public IEnumerator coPlayEmotion (string emotionType, float delay, MUADUITalkOptions options = null)
	{
		Debug.Log (emotionType);
		foreach (EMOTION_TYPE eType in	System.Enum.GetValues(typeof(EMOTION_TYPE))) {
			// Matching ignores case, so any casing of an EMOTION_TYPE name plays that emotion; a
			// string matching none ends the coroutine at once. In fast mode a match ends before
			// the delay, so nothing plays.
			if (string.Equals (eType.ToString (), emotionType, System.StringComparison.InvariantCultureIgnoreCase)) {
				if (options != null) {
					if (options.IsFast ()) {
						yield break;
					}
				}
				yield return new WaitForSeconds (delay);
				yield return StartCoroutine (_emotion.coPlayEmotion (eType, options));
				break;
			}
		}
		yield break;
	}

	public IEnumerator coFadeIn (float duration, float delay)
	{
		Color col = _spine.color;
		uTweenAlpha alpha = uTweenAlpha.Begin (gameObject, duration, delay, col.a, 1.0f);
		// One frame is yielded so the tween can start before its alpha is polled. The final
		// assignment after the loop pins alpha at exactly 1.
		yield return null;
		while (alpha.alpha < 1.0f) {
			Color setCol = new Color (col.r, col.g, col.b, alpha.alpha);
			_spine.color = setCol;
			yield return null;
		}
		_spine.color = new Color (col.r, col.g, col.b, 1.0f);
	}

	public IEnumerator coFadeOut (float duration, float delay)
	{
		Color col = _spine.color;
		uTweenAlpha alpha = uTweenAlpha.Begin (gameObject, duration, delay, col.a, 0.0f);
		yield return null;
		while (alpha.alpha > 0.0f) {
			Color setCol = new Color (col.r, col.g, col.b, alpha.alpha);
			_spine.color = setCol;
			yield return null;
		}
		_spine.color = new Color (col.r, col.g, col.b, 0.0f);
	}

	public IEnumerator coSetMaterial (Material mat)
	{
		if (mat == null) {
			yield break;
		}
		// Materials are compared by name, so a different instance with the same name counts as
		// already applied.
		if (mat.name == _spine.material.name) {
			yield break;
		}
		_spine.material = mat;
	}

	bool IsFace (string face)
	{
		if (_faceList == null) {
			return false;
		}
		foreach (var s in _faceList) {
			if (s == face) {
				return true;
			}
		}
		return false;
	}

	public IEnumerator coSetFace (string setFace, float duration, float delay)
	{
		if (!IsFace (setFace)) {
			yield break;
		}
		// Switching to "kihon" from another skin restarts the looping "mabataki" animation on
		// track 0. Any other skin clears every track, leaving the skeleton in its setup pose.
		if (setFace == "kihon") {
			if (_spine.Skeleton.Skin.Name != setFace) {
				_spine.AnimationState.SetAnimation (0, "mabataki", true);
			}
		} else {
			_spine.AnimationState.ClearTracks ();
		}
		_spine.Skeleton.SetSkin (setFace);
		_spine.Skeleton.SetSlotsToSetupPose ();
	}

	public IEnumerator coSetAnim (string setAnim)
	{
		yield break;
	}

	public void SetColor (bool istalk, float duration, float delay)
	{
		StartCoroutine (coSetColor (istalk, duration, delay));
	}

	IEnumerator coSetColor (bool istalk, float duration, float delay)
	{
		Color col = _spine.color;
		Color finishColor = istalk ? Color.white : Color.gray;
		Vector3 scale = istalk ? _up : _down;
		// The color tween goes toward white when talking and gray otherwise. The scale tween
		// starts one frame later with the same duration and delay, and the loop ends when the
		// SkeletonGraphic color equals finishColor.
		uTweenColor color = uTweenColor.Begin (gameObject, duration, delay, col, finishColor);
		yield return null;
			uTweenScale.Begin (gameObject, transform.localScale, scale, duration, delay);
		while (_spine.color != finishColor) {
			_spine.color = color.colorValue;
			yield return null;
		}
	}

	public IEnumerator coDeleteObject (float duration, float delay)
	{
		Color col = _spine.color;
		Color deleteCol = new Color (0.0f, 0.0f, 0.0f, 0.0f);
		uTweenColor color = uTweenColor.Begin (gameObject, duration, delay, col, deleteCol);
		yield return null;
		// The object is destroyed only after the color has reached fully transparent black.
		while (_spine.color != deleteCol) {
			_spine.color = color.colorValue;
			yield return null;
		}
		Destroy (gameObject);
		yield break;
	}

	void Awake ()
	{
		SkeletonGraphic spine = GetComponent<Spine.Unity.SkeletonGraphic> ();
		if (spine == null) {
			return;
		}
		// この画像のシェーダーを再取得して差し替える
		spine.material.shader = GetShader (spine.material.shader);
		// Spineのダブルシェーダに対するハックで、使用するシェーダーを再取得して差し替える
		// SkeletonDataAssetは参照型なので、この処理の結果は他のCharacterBaseも同じものが適用される
		spine.skeletonDataAsset.atlasAssets [0].materials [0].shader = GetShader (spine.skeletonDataAsset.atlasAssets [0].materials [0].shader);
	}

	Shader GetShader (Shader shader)
	{
		// Shader.Find returns null when no shader with that name is available.
		return Shader.Find (shader.name);
	}
}
