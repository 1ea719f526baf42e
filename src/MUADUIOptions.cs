/*
 * Holds character and line data for the talk scene. MUCharInfo is a plain struct of per-character
 * display fields. MUADUITalk wraps one line of text: it first turns numeric <n> commands into n
 * placeholder characters, then reveals the text one character per talkSpeed seconds into a
 * MUADUITalkWindow. Whole rich-text tags are skipped in one step, and closing tags for any
 * still-open tags are appended so each partial string stays well formed. _isPlaying is static, so
 * it is shared by every MUADUITalk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using uTools;

/// <summary>
/// Enumのほうがよかったね
/// </summary>
public struct MUCharInfo 
{
	public string imgID;
	public string	face;
	public string	name;
	public string	fakeName;
	public int		lastTalkNum;
	public string	colorType;
	public string	costume;
	public string	anim;

	/// <summary>
	/// anim is not a parameter here and is set to empty, so Init(ci, mat) on the character starts
	/// no animation.
	/// </summary>
	public MUCharInfo (string id_, string name_,string fakeName_, string face_, int talkNum_, string colorType_, string costume_)
	{
		imgID	= id_;
		fakeName	=	fakeName_;
		face	=	face_;
		name	=	name_;
		lastTalkNum = talkNum_;
		colorType	=	colorType_;
		costume		=	costume_;
		anim = string.Empty;
	}

	/// <summary>
	/// MUCharInfo is a struct, so calling Init on the copy returned by a charInfo property changes
	/// only that copy.
	/// </summary>
	public void Init (string id_, string name_, string fakeName_, string face_, int talkNum_, string colorType_, string costume_,string anim_)
	{
		imgID	= id_;
		name = name_;
		fakeName	=	fakeName_;
		face	=	face_;
		name	=	name_;
		lastTalkNum = talkNum_;
		colorType	=	colorType_;
		costume		=	costume_;
		anim		=	anim_;
	}
}
/// <summary>
/// 父ClassのTalkと最終的に合体して一つのクラスになる予定
/// </summary> 
public class MUADUITalk
{
	public MUADUITalk (PRIVITRAManager.PRIVITRACharaData cData, string name, string fakeName, string face, string text, int talkNum, string colorType, string costume, string anim)
	{
		_defaultCostume = cData._defaultCostume;
		// An empty fakeName falls back to the real name for the displayed speaker.
		string talkName = fakeName == string.Empty ? name : fakeName;
		_talkStatus.Init (text, talkName);
		_charInfo.Init (cData._connectFolder, name, fakeName, face, talkNum, colorType, costume, anim);
		_isPlaying = false;
		_nameColor	=	string.Empty;
	}

	public MUADUITalk (string name, string text)
	{
		// This constructor does not set _defaultCostume or _nameColor, so both stay null.
		_talkStatus.Init (text, name);
		_charInfo.Init (string.Empty, name, string.Empty, string.Empty, 0, string.Empty, string.Empty, string.Empty);
		_isPlaying = false;
	}

	/// <summary>
	/// AnalysisCommand inserts this placeholder, and ReplaceSpace strips it before display. A
	/// command keeps its character count in the text but shows nothing.
	/// </summary>
	public static readonly string UNIQUE_CHAR = "‰";

	public static event Func<bool> IsTouch;

	public struct TalkStatus
	{
		//全文
		public string			baseText;
		//コマンドが含まれてない文字列
		public string			currentTalking;
		public string			name;
		/// <summary>
		/// A stack of closing tags for the tags open at the current reveal position, newest last.
		/// </summary>
		public List<string>		richType;
		/// <summary>
		/// Index into baseText of the next character to reveal.
		/// </summary>
		public int				index;

		public void Init (string text_, string name_)
		{
			baseText			= text_;
			currentTalking		= string.Empty;
			name				= name_;
			richType			= new List<string>();
			index				= 0;
		}
	}

	/// <summary>ここに情報インスタンス化して持っているので、外からすると必要ないかも</summary>
	TalkStatus				_talkStatus;
	/// <summary>同じくここにインスタンス化、必要かクラス撤去時に再考しよう</summary>
	MUCharInfo				_charInfo;

	public MUCharInfo charInfo
		{ get { return _charInfo; } set { _charInfo = value; } }

	public void SetFace (string face)
	{
		_charInfo.face	=	face;
	}

	public string GetName () { return _talkStatus.name; }
	public string GetBaseTalk () { return _talkStatus.baseText; }

	public string GetCurrentTalking () { return _talkStatus.currentTalking; }

	string		_nameColor;
	/// <summary>MIULACの機能は使ってないので現状意味なし、現状は意味あり</summary>
	string		_defaultCostume;

	public string nameColor
		{ get { return _nameColor; } }

	public string defaultCostume
		{ get { return _defaultCostume; } }

	/// <summary>[コマンド解析読み取り？]が再生中かどうか、CommanderExtに持たせる必要があって困ってる</summary>
	static bool _isPlaying;

	public bool isPlaying
		{ get { return _isPlaying; } }

	public void SetCostume ()
	{
		//_defaultCostumeの設定についてはクラスDefine参照
		if (_charInfo.costume == string.Empty) {
			// An empty costume falls back to the character data's default; a non-empty one is
			// kept.
			_charInfo.costume = _defaultCostume;
		}
	}
	
	/// <summary>&lt;数値&gt;のコマンドを、その数値分のUNIQUE_CHARに置き換える</summary>
	string AnalysisCommand (string text)
	{
		// Worked example: "a<3>b". At index 1 the next character '3' parses as 3, the command
		// "<3>" gives numStr "3", and it is replaced by three UNIQUE_CHAR. Tags like "<b>" parse
		// as 0 and are left for rich text, and so is "<0>". For "<12>" the first digit is nonzero,
		// and numStr "12" inserts twelve.
		string	str	= text;
		//コマンド部分を一文字ごとにUNIQUE_CHARへ置き換える
		int index = 0;
		while (str.Length > index) {
			if (str[index].ToString () == "<") {
				int temp;
				//[<Sample>]のようなRichTextコマンドの場合は[S]は数値ではないのでintParseは一回NULLが返ってくるので、
				//[<1>xxx]のように[<(数値)>]ならば正しく反応する
				//20160127 何言ってるかわからないね・・・
				int.TryParse (str[index + 1].ToString (), out temp);
				if (temp != 0) {
					//RichTextのコマンド部の終点探し
					string command = str.Substring (index, str.Length - index);
					int end = command.IndexOf ('>') + 1;
					command = str.Substring (index, end);
					//<数値>のcommandから数値部分だけ取り出す
					int num = command.Length - 2;
					string numStr = command.Substring (1, num);
					int change;
					int.TryParse (numStr, out change);

					str = str.Remove (index, command.Length);
					//コマンドがあった場所に改行対策の"‰"を代わりに挿入-文字数を消さないためにも
					for (int  i = 0; i < change; i++) {
						str = str.Insert (index, UNIQUE_CHAR);
					}
					// Jumps past the inserted placeholders so they are not scanned again.
					index += change;
					continue;
				}
			}
			index++;
		}
		return	str;
	}

	/// <summary>来た会話(text)を、コマンド解析して、"‰"(UNIQUE_CHAR)を消す</summary>
	/// <returns>The text.</returns>
	/// <param name="text">Text.</param>
	public string ConvertText (string text)
	{
		// Numeric commands disappear from the output entirely: they become placeholders, then the
		// placeholders are removed.
		string	converted	=	AnalysisCommand (text);
		converted	=	ReplaceSpace (converted);
		return converted;
	}

	string AutoReading (string str, int index)
	{
		//自動読み用タグ判別場所
		if (str [index] == '<') {
			// Worked example for "<b>hi</b>". The first call sees '<' at 0, MoveIndex returns 3
			// (the 'h'), the index becomes 4, and the result is "<b>h" plus "</b>". At index 5 the
			// closing tag is consumed, so the full string is returned with nothing left to append.
			if (str [index+1] != '/') {
				//tagの開始
				_talkStatus.index = MoveIndex (str, index, true);
			} else {
				//tagの終了
				_talkStatus.index = MoveIndex (str, index, false);
			}
		}
		//文字を1つ進める
		_talkStatus.index++;
		string st = str.Substring (0, _talkStatus.index);
		return	SetRichText (st);
	}

	/// <summary>
	/// Returns the index of the first visible character after a run of adjacent tags; the recursion
	/// covers consecutive tags. At the end of the string it returns the last index, so the caller's
	/// increment reaches Length.
	/// </summary>
	int MoveIndex (string str, int index, bool isAddRichType)
	{
		//tagの始まりと終わりの判別
		//引数のindexは(<)を指している
		string text = str.Substring (index, str.Length - index);
		// end is the tag's length, e.g. 3 for "<b>".
		int end = text.IndexOf ('>') + 1;
		//end	:commandの長さを知るために取得
		//<b>だったら3, <color=#fff>だったら15
		if (isAddRichType) {
			//開始タグだったら、<b>だけを取り出してリストに追加
			AddRichType (str.Substring (index, end));
		} else {
			//終了タグだったら、</b>だけを取り出してリストから削除
			RemoveRichType (str.Substring (index, end));
		}
		//indexを(<b>を除く)文字[b]の一つ先に進める
		end += index;
		//文末のタグなら、最後の文字(>)を指して返す
		if (end >= str.Length) {
			return end - 1;
		}

		//次の文字が<だったら、
		if (str [end] == '<') {
			if (str [end+1] != '/') {
				//tagの開始
				end = MoveIndex (str, end, true);
			} else {
				//tagの終了
				end = MoveIndex (str, end, false);
			}
		}

		return end;
	}


	string SetRichText (string str)
	{
		//途中までの文字列に対してRichTextを適応させる
		string	context = str;
		if (_talkStatus.richType.Count != 0) {
			//末尾から抜き出すので、末尾に追加したものが最初に抜き出される
			for (int i = _talkStatus.richType.Count; i > 0; i--) {
				// Closes the newest tag first, e.g. open tags b then color give "...</color></b>".
				context += _talkStatus.richType [i-1];
			}
		}
		return context;
	}

	//終了タグの削除
	void RemoveRichType (string type)
	{
		foreach (var rt in _talkStatus.richType) {
			if (type == rt) {
				_talkStatus.richType.Remove (rt);
				// The break is needed: continuing the foreach after Remove would throw because the
				// list changed. The closing tag must equal the text AddRichType stored.
				break;
			}
		}
	}

	//開始タグを追加
	void AddRichType (string type)
	{
		// Chosen by the tag's second character. Any tag other than b, i, c or s is not tracked and
		// gets no closing tag.
		char c = type [1];
		switch (c) {
		case 'b':	_talkStatus.richType.Add ("</b>");
			break;
		case 'i':	_talkStatus.richType.Add ("</i>");
			break;
		case 'c':	_talkStatus.richType.Add ("</color>");
			break;
		case 's':	_talkStatus.richType.Add ("</size>");
			break;
		default:
			break;
		}
	}

	//20160127だれも呼んでない
	public IEnumerator coShake (GameObject obj)
	{
		yield return null;
		int deg = 0;
		Vector3 originPos = obj.transform.localPosition;
		while (_isPlaying) {
			float PosY = Mathf.Sin (Mathf.PI / 180 * deg) * 8;
			obj.transform.localPosition = new Vector3 (originPos.x, originPos.y + PosY, originPos.z);
			deg += 135;
			yield return null;
		}
		obj.transform.localPosition = originPos;
		yield break;
	}

	/// <summary>わかりやすくするために：ここの最終目的は、NEXT_TALK_COMMAND、INTERRUPT_COMMAND、CHANGE_PICTURE_COMMAND
	/// 以外の機能を再生させて会話終了+呼び出し元のCommanderExtのcoTalking+coCurrentEventにすること</summary>
	/// <returns>The start.</returns>
	/// <param name="talkSpeed">Talk speed.	デフォルトSPAN</param>
	/// <param name="talkWindow">Talk window.	文章を出す場所のpanelにアタッチしてあるスクリプト</param>
	/// <param name="options">Options.	会話をスキップするために必要な呼び出し元</param>
	/// <param name="isDummy">If set to <c>true</c> is dummy.	聞いたことない挙動の変化まであるので、正直見送りが良い気がする</param>
	public IEnumerator coTalkStart (float talkSpeed, MUADUITalkWindow talkWindow, MUADUITalkOptions options, bool isDummy = false)
	{
		// Empty text ends at once and leaves _isPlaying unchanged.
		if (_talkStatus.baseText.Length == 0) {
			yield break;
		}
		//PICTURE_COMMANDなどのコマンドをRichTextに変換
		_talkStatus.baseText	=	AnalysisCommand (_talkStatus.baseText);

		//テキストパネルに空文字を設定しつつ、setToKaigyo("‰")のものは""に変換して表示
		talkWindow.text			=	ReplaceSpace (_talkStatus.baseText);

		//ここからなんとか…なにやってるんだろう
		//当然ながらpreferredHeightの値は行数などで決まってくるので改行などが発生する場合は値がかわってくる。
		float hf = talkWindow.GetText().preferredHeight;
		float talkTextHeight = talkWindow.GetText ().rectTransform.sizeDelta.y;
		// Centres the text vertically. Example: box 200, preferred height 120 gives posY = 10 + 40
		// = 50, so the text moves to y = -50. The full text is set first because preferredHeight
		// is measured from it, and only then is it cleared.
		float posY = 10 + (talkTextHeight - hf) / 2;
		Vector3 v = talkWindow.GetText ().transform.localPosition;
		talkWindow.GetText ().transform.localPosition = new Vector3 (v.x, -posY, v.z);
		//文章を一旦空に
		talkWindow.text = string.Empty;

		//会話速度が0は即時終了のこと
		if (talkSpeed <= 0) {
			SetNameAndTalk (talkWindow, _talkStatus.baseText ,isDummy);
			yield break;
		}
		
		//[_isPlaying]をfalseにするタイミングがここかそれ以外かだけ注意、暗黙的に再生終了検出しようとしているので、現在はここにfalse。
		_isPlaying = true;
		// options must be non-null here. A touch or fast mode shows the full text at once only
		// when neither auto nor log is on; otherwise the reveal continues.
		while (_talkStatus.baseText.Length != _talkStatus.currentTalking.Length) {
			if (IsTouchAction () || options.IsFast ()) {
				if (!options.IsAuto () && !options.IsLog ()) {
					SetNameAndTalk (talkWindow, _talkStatus.baseText ,isDummy);
					break;
				}
			}
			string str = AutoReading (_talkStatus.baseText, _talkStatus.index);
			_talkStatus.currentTalking = str;
			//TALK_COMMANDの途中はテキストを表示させている
			SetNameAndTalk (talkWindow, str ,isDummy);
			yield return new WaitForSeconds (talkSpeed);
		}
		_isPlaying = false;
	}

	void SetNameAndTalk (MUADUITalkWindow talkWindow, string str, bool isDummy = false)
	{
		// Shows fakeName, or imgID when fakeName is empty; in dummy mode the real name is shown
		// instead.
		talkWindow.charaName	=	_charInfo.fakeName == string.Empty ? _charInfo.imgID : _charInfo.fakeName;
		if (isDummy) {
			talkWindow.charaName	=	_charInfo.name;
		}
		talkWindow.text	=	ReplaceSpace (str);
	}

	//読む文章を整形して返す、でもいる？
	string ReplaceSpace (string str)
	{
		string replaced	=	str;
		//unique_charは改行対策字
		replaced	=	replaced.Replace (UNIQUE_CHAR, string.Empty);
		return	replaced;
	}

	//ここが一文宛に分割する理由、20160127聞こうとしたけど、冗長になって気がしてやめた
	bool IsTouchAction ()
	{//big
		if (IsTouch == null) {
			return false;
		}
		return IsTouch ();
	}


	//ここから後は20160127 MIULACFREEのためだけのやつ
	public IEnumerator coTalkStart (float talkSpeed, MUADUITalkWindow talkWindow)
	{
		if (_talkStatus.baseText.Length == 0) {
			yield break;
		}
		//PICTURE_COMMANDなどのコマンドをRichTextに変換
		_talkStatus.baseText	=	AnalysisCommand (_talkStatus.baseText);

		//テキストパネルに空文字を設定しつつ、setToKaigyo("‰")のものは""に変換して表示
		talkWindow.text			=	ReplaceSpace (_talkStatus.baseText);

		//ここからなんとか…なにやってるんだろう
		//当然ながらpreferredHeightの値は行数などで決まってくるので改行などが発生する場合は値がかわってくる。
		float hf = talkWindow.GetText().preferredHeight;
		// Same layout step with fixed numbers: a preferred height of 65 gives posY = 27.5 + 30 =
		// 57.5.
		float posY = 27.5f + (125f - hf) / 2f;
		Vector3 v = talkWindow.GetText ().transform.localPosition;
		talkWindow.GetText ().transform.localPosition = new Vector3 (v.x, -posY, v.z);
		//文章を一旦空に
		talkWindow.text = string.Empty;

		//会話速度が0は即時終了のこと
		if (talkSpeed <= 0) {
			SetNameAndTalk (talkWindow, _talkStatus.baseText ,false);
			yield break;
		}
		
		//[_isPlaying]をfalseにするタイミングがここかそれ以外かだけ注意、暗黙的に再生終了検出しようとしているので、現在はここにfalse。
		_isPlaying = true;
		// Same reveal loop without the touch and option checks, so it always runs to the end of
		// the text.
		while (_talkStatus.baseText.Length != _talkStatus.currentTalking.Length) {
			string str = AutoReading (_talkStatus.baseText, _talkStatus.index);
			_talkStatus.currentTalking = str;
			//TALK_COMMANDの途中はテキストを表示させている
			SetNameAndTalk (talkWindow, str ,false);
			yield return new WaitForSeconds (talkSpeed);
		}
		_isPlaying = false;
	}
}
