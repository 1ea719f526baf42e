/*
 * Shows a vertical column of choice buttons inside _modalWindowRange, waits until one is chosen,
 * and exposes the entry of a parallel result list at that button's index. coWorkModalWindow runs
 * the steps in a fixed order: clone buttons, scale them in, poll for a choice, scale them out,
 * destroy them. While polling, the first button found non-interactable is taken as the choice.
 * isSelecting and selectResult let other scripts watch the choice from outside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using uTools;

/// <summary>
/// こちら的には文字列選択のつもり…回数制も
/// モーダルウィンドウ制御
/// </summary>
public class MUADUIModalWindow : MonoBehaviour {

	/// <summary>操作可能にしたいButtonスクリプトをアタッチさせているオブジェクトがアタッチ</summary>
	[SerializeField]
	Image				_modalWindowRange;

	/// <summary>Buttonのクローンを作る</summary>
	[SerializeField]
	GameObject			_basePrefab;

	/// <summary>サイズ変更時にUIの大きさを変更するために使う</summary>
	Vector3 			CLOSE_SCALE = new Vector3 (0.5f, 0.5f, 0.5f);

	/// <summary>変化の早さ</summary>
	readonly float		SPEED		=	0.4f;

	/// <summary>操作可能にしたいButtonスクリプトをアタッチさせているオブジェクトがアタッチ</summary>
	List<Button>			_selectButtonList;

	/// <summary>
	/// Matched to _selectButtonList by index, so button i returns _resultList[i].
	/// </summary>
	List<string>			_resultList;

	bool				_isSelecting;

	string				_selectResult;

	public bool isSelecting
	{
		get { return _isSelecting; }
	}

	public string selectResult
	{
		get { return _selectResult; }
	}
		
	/// <summary>
	/// The lists exist only after Start, so coWorkModalWindow needs Start to have run first.
	/// </summary>
	void Start ()
	{
		Init ();
	}

	void Init ()
	{
		_selectButtonList 		= new List<Button> ();
		_resultList				= new List<string> ();
		_isSelecting		= false;
		_selectResult		= string.Empty;
	}

	/// <summary>呼び出し元はからはこちら</summary>
	/// <returns>The modal window.</returns>
	/// <param name="select">Select.	ボタンへ表示させる文字列一覧</param>
	/// <param name="root">Root.	btnに設定してるスクリプトへ渡す</param>
	public IEnumerator coWorkModalWindow (List<string> select, List<string> root)
	{
		Debug.Log (select.Count);
		Debug.Log (root.Count);
		
		//まずはウィンドウ生成
		CreateModalWindows (select, root);

		//にゅっと出てくるまでloop
		yield return StartCoroutine (coShowModalWindows ());

		//操作可能化してextend setの選択待ち
		yield return StartCoroutine (coSelectModalWindow ());
		
		//にゅっと消える
		yield return StartCoroutine (coCloseModalWindows ());
		
		//必要なくなった子オブジェクト削除
		DeleteModalWindows ();
	}

	void CreateModalWindows (List<string> select, List<string> result)
	{
		_resultList	=	result;
		//親Windowは[ModalWindowRange]って名前のオブジェクトにアタッチさせておく
		Vector2 originSize 	= _modalWindowRange.rectTransform.sizeDelta;
		// Worked example: a 300-high window with 2 choices gives offset 100, placing the buttons
		// at y = 150-100 = 50 and 150-200 = -50, evenly spaced about the centre.
		float offset	=	originSize.y / (select.Count + 1);
		int	index	=	1; //数え間違い減らすために、サイズ調整に使う予定
		foreach(var str in select)
		{
			//まずは必要数分クローン作成
			var go = Instantiate (_basePrefab, new Vector3 (0, originSize.y/2 - (offset*index), 0), Quaternion.identity) as GameObject;
		
			// 親Objに設定
			go.transform.SetParent (_modalWindowRange.transform, false);
			go.GetComponent<RectTransform> ().sizeDelta	=	new Vector2(originSize.x,80);	//みため調整

			// テキストを作るのもめんどくさかったのでスクリプトで設定してしまう
			go.GetComponent<MUADUIButton> ().SetNameAndText (str);	//ここで呼び出してるスクリプトは、extendで使ってるスクリプトのコピペ 20160127

			// Each clone starts half-size and inactive so coShowModalWindows can grow it from
			// CLOSE_SCALE to full size.
			go.transform.localScale	=	CLOSE_SCALE;	//っぽく見せる用のやつ
			go.SetActive (false);	//最初は一つも見せない
			var btn = go.GetComponent<Button>();
			_selectButtonList.Add (btn);
			index++;
		}
	}

	IEnumerator coShowModalWindows ()
	{
		// Buttons stay non-interactable while they grow and are re-enabled after SPEED seconds.
		// This has to finish before coSelectModalWindow, which would treat a still-disabled button
		// as the choice.
		SetAllButtonInteractable (false);	//にゅっと出る時は操作不可に
		foreach(var button in _selectButtonList)
		{
			button.gameObject.SetActive (true);
			uTweenScale.Begin (button.gameObject, CLOSE_SCALE, Vector3.one, SPEED, 0).easeType	=	EaseType.easeInOutBack;
		}
		yield return new WaitForSeconds (SPEED);
		SetAllButtonInteractable (true);
	}

	string	GetResult (string targetName)
	{
		string result	=	string.Empty;
		for (int i = 0; i < _selectButtonList.Count; i++) {
			// If several buttons share a name, the last matching index wins. With no match, or a
			// result list too short, the result is empty.
			if (_selectButtonList [i].name == targetName && _resultList.Count > i) {
				result	=	_resultList [i];
			}
		}
		return result;
	}

	void SetAllButtonInteractable (bool isInteractable)
	{
		foreach (var button in _selectButtonList) {
			button.interactable	=	isInteractable;
		}
	}
	
	IEnumerator coSelectModalWindow ()
	{
		_isSelecting	=	true;
		while (_isSelecting) {
			foreach(var button in _selectButtonList){
				if (!button.interactable) {
					_selectResult	=	GetResult (button.gameObject.name);
					// Disabling every button leaves only one choice recorded.
					SetAllButtonInteractable (false);
					_isSelecting	=	false;
					break;
				}
			}
			yield return null;
		}
		_isSelecting	=	false;
	}

	IEnumerator coCloseModalWindows ()
	{
		foreach(var button in _selectButtonList)
		{
			uTweenScale.Begin (button.gameObject, Vector3.one, CLOSE_SCALE, SPEED, 0);
		}
		yield return new WaitForSeconds (SPEED);
		foreach(var button in _selectButtonList)
		{
			button.gameObject.SetActive (false);
		}

	}

	/// <summary>
	/// Destroys every child of _modalWindowRange, not only the clones made here.
	/// </summary>
	void DeleteModalWindows ()
	{
		_selectButtonList.Clear ();
		_resultList.Clear ();
		foreach(Transform child in _modalWindowRange.transform)
		{
			Destroy (child.gameObject);
		}
	}
}
