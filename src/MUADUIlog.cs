/*
 * Builds a scrolling conversation log: each entry clones a text prefab under content, and dialogue
 * entries also add a separator prefab. OnPushCloseButton hides the log, then invokes
 * LogOptionReleace if one is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class MUADUILog : MonoBehaviour {

	[SerializeField]
	GameObject	cutLinePrefab;

	[SerializeField]
	GameObject	logPartText;

	[SerializeField]
	GameObject	content;

	[SerializeField]
	Text		_log;

	[SerializeField]
	Scrollbar	_bar;

	public System.Action		LogOptionReleace;


	public void ResetReadPlace ()
	{
		StartCoroutine (coResetReadPlace ());
	}

	IEnumerator coResetReadPlace ()
	{
		// Waits one frame so layout can update before the scrollbar is set to 0.
		yield return null;
		_bar.value = 0;
	}

	public string log {
		get { return _log.text; }
		set { _log.text = value; }
	}

	public void AddLog (string name, string text)
	{
		GameObject newText = Instantiate (logPartText, content.transform) as GameObject;
		Text log = newText.GetComponent<Text> ();
		log.transform.localScale = Vector3.one;
		// An empty name gives a text-only entry.
		if (name != string.Empty) {
			log.text += "\n" + name + "\n" + text + "\n";
		} else {
			log.text += "\n" + text + "\n";
		}
		GameObject cutLine = Instantiate (cutLinePrefab, content.transform) as GameObject;
		cutLine.transform.localScale = Vector3.one;
	}

	public void AddErrowLog (string place, string name)
	{
		GameObject newText = Instantiate (logPartText, content.transform) as GameObject;
		Text log = newText.GetComponent<Text> ();
		log.transform.localScale = Vector3.one;
		// Error entries get no separator line.
		log.text += "\n" + place + "  " + name;
	}

	public void OnPushCloseButton ()
	{
		this.SetActive (false);
		if (LogOptionReleace != null) {
			LogOptionReleace ();
		}
	}
}
