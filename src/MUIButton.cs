/*
 * A button contract together with a delegate type that receives a button. It exposes Unity's
 * Button.ButtonClickedEvent directly and adds a hook that takes a single Action for one click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public delegate void MUButtonAction( MUIButton button );

public interface MUIButton {
	string buttonId { get; }
	bool buttonEnabled { get; set; }
	Rect buttonRect { get; }
	MUButtonSoundType soundType { get; set; }
	Transform transform { get; }
	Button.ButtonClickedEvent onClick { get; }
	void AddOneTimeClickEvent( Action action );
}
