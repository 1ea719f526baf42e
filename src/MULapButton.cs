/*
 * Wraps a serialized MUUIButton and forwards the MUIButton members, the click event and one-time
 * click handlers to it, so this widget can stand in as a button. _button must be assigned before
 * any of these members are used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MULapButton : MUUIWidget, MUIButton
{
	
	[SerializeField] MUUIButton _button;
	
	public virtual string buttonId
	{
		get { return _button.buttonId; }
		set { _button.buttonId = value; }
	}
	
	public virtual bool buttonEnabled
	{
		get { return _button.enabled; }
		set { _button.enabled = value; }
	}

	public virtual bool buttonInteractable
	{
		get { return _button.interactable; }
		set { _button.interactable = value; }
	}

	public MUButtonSoundType soundType
	{
		get { return _button.soundType; }
		set { _button.soundType = value; }
	}
	
	public virtual Rect buttonRect
	{
		// The rect comes from the wrapped button's target graphic, not from this widget's own
		// transform.
		get { return _button.targetGraphic.rectTransform.rect; }
	}
	
	public Button.ButtonClickedEvent onClick
	{
		get { return _button.onClick; }
	}

	public virtual void AddOneTimeClickEvent(Action action)
	{
		_button.AddOneTimeClickEvent(action);
	}
	
	protected virtual void Start()
	{
		
	}
	
	Transform MUIButton.transform
	{
		get { return transform; }
	}
}
