/*
 * Runs a panel of log, fast and auto toggles plus a skip button; other scripts read the toggles
 * through IsLog, IsAuto and IsFast. Start builds the slide-out layout and hides the panel by
 * setting its CanvasGroup alpha to zero. ShowOptions fades the panel in. OnPushMenuButton switches
 * between open and closed and tweens each control to its slot or back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using uTools;

public class MUADUITalkOptions : MonoBehaviour {

	[SerializeField]
	Toggle 	_isLog,
			_isAuto;

	[SerializeField]
	MUUIButton	_isSkip;

	[SerializeField]
	Toggle	_isFast;

	List<Toggle>	_optionList;

	bool				_isWork		=	false;

	Vector3				_originPos;

	Vector3				_smallSizeScale;

	CanvasGroup			_group;

	class MoveInfo
	{
		public GameObject obj;
		public Vector3 MovePos;
		public Vector3 BackPos;
		public MoveInfo (GameObject o, Vector3 move, Vector3 back)
		{
			obj = o;
			MovePos = move;
			BackPos = back;
		}
	}

	List<MoveInfo> _menuChildList;

	float _speed = 0.2f;
	bool	_isPush	=	false;

	public bool IsLog ()
	{
		return _isLog.isOn ? true : false;
	}

	public bool IsAuto ()
	{
		return _isAuto.isOn ? true : false;
	}

	public bool IsFast ()
	{
		return _isFast.isOn ? true : false;
	}

	public void SetLogEnable (bool val)
	{
		_isLog.isOn = val;
	}

	void Init ()
	{
		float dis = 0.0f;
		_menuChildList = new List<MoveInfo> ();	//addした順=表示順みたい
		// The post-increment gives open positions 0, 210, 420 and 630 in list order; closed, every
		// control moves to 840.
		_menuChildList.Add (new MoveInfo (_isLog.gameObject, Vector3.right * (dis++ * 210), Vector3.right * 840));
		_menuChildList.Add (new MoveInfo (_isFast.gameObject, Vector3.right * (dis++ * 210), Vector3.right * 840));
		_menuChildList.Add (new MoveInfo (_isAuto.gameObject, Vector3.right * (dis++ * 210), Vector3.right * 840));
		_menuChildList.Add (new MoveInfo (_isSkip.gameObject, Vector3.right * (dis++ * 210), Vector3.right * 840));
	}

	void Start ()
	{
		// Init runs before OnPushMenuButton can work, and a CanvasGroup is needed on this object.
		Init ();
		_group		=	GetComponent<CanvasGroup> ();
		_group.alpha	=	0.0f;
	}

	public void OnPushMenuButton ()
	{
		_isPush = _isPush ? false : true;
		foreach (var obj in _menuChildList) {
			Vector3 movePos = _isPush ? obj.MovePos : obj.BackPos;
			// When closing, controls shrink to 0.8 as they slide back.
			Vector3 scale	=	_isPush ? Vector3.one : Vector3.one * 0.8f;
			uTweenPosition.Begin (obj.obj, obj.obj.transform.localPosition, movePos, _speed).easeType = EaseType.easeInCubic;
			uTweenScale.Begin (obj.obj, obj.obj.transform.localScale, scale, _speed);
		}
	}

	void SetOptionsEnabled (bool isFlag)
	{
		_isLog.enabled = isFlag;
		_isAuto.enabled = isFlag;
	}

	public void ShowOptions ()
	{//big
		StartCoroutine (coShowOptions ());
	}

	IEnumerator coShowOptions ()
	{
		float DURATION = 0.5f;
		uTweenAlpha alpha	= uTweenAlpha.Begin (gameObject, DURATION, 0.0f, 0.0f, 1.0f);
		alpha.easeType = EaseType.easeInQuart;
		// Copies the tween's alpha into the CanvasGroup until it reaches 1.
		while (_group.alpha < 1.0f) {
			_group.alpha = alpha.alpha;
			yield return null;
		}
	}
}
