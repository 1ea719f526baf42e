/*
 * A UI Button that registers itself by buttonId in a static lookup, so other code can find it with
 * GetButton and be notified through onAddButton. Pointer down and up play short scale bounces
 * around the scale captured in Start, and pointer down also raises onDown. A click plays the sound
 * chosen by soundType. All three react only while the button is interactable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]
public class MUUIButton : Button, IPointerDownHandler, IPointerUpHandler, MUIButton
{
	/// <summary>
	/// Keyed by buttonId. Entries are added in Awake or when buttonId changes, and removed on
	/// destroy or when the id changes.
	/// </summary>
	static MUMultiDictionary<string, MUIButton> s_buttons = new MUMultiDictionary<string, MUIButton>();
	
	public static event MUButtonAction onAddButton;

	public static MUIButton GetButton(string buttonId)
	{
		MUIButton button;
		
		if (s_buttons.TryGetValue(buttonId, out button))
		{
			return button;
		}
		else
		{
			return null;
		}
	}

	public static void AddButton(MUIButton button)
	{
		s_buttons.Add(button.buttonId, button);
		
		if (onAddButton != null)
		{
			onAddButton(button);
		}
	}

	public static void RemoveButton(MUIButton button)
	{
		s_buttons.Remove(button.buttonId, button);
	}

	[SerializeField] string _buttonId;
	[SerializeField] protected MUButtonSoundType _soundType;

	private bool _isDown;
	public bool isDown { get { return _isDown; } }
	
	public UnityEvent onDown;
	
	public new ButtonClickedEvent onClick { get { return base.onClick; } }

	private Vector3 _defaultScale;

	public string buttonId
	{
		get { return _buttonId; }
		set
		{
			// Setting the same id does nothing. Otherwise an old non-empty id is unregistered
			// before a new non-empty one is registered, so the lookup doesn't keep this button
			// under its old id.
			if (_buttonId != value)
			{
				if (_buttonId != null && _buttonId.Length > 0)
				{
					RemoveButton(this);
				}
				
				_buttonId = value;
				
				if (_buttonId != null && _buttonId.Length > 0)
				{
					AddButton(this);
				}
			}
		}
	}
	
	public bool buttonEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}
	
	public Rect buttonRect
	{
		get { return targetGraphic.rectTransform.rect; }
	}
	
	public float width
	{
		get { return buttonRect.width; }
	}
	
	public float height
	{
		get { return buttonRect.height; }
	}

	public MUButtonSoundType soundType
	{
		get { return _soundType; }
		set { _soundType = value; }
	}

	protected override void Awake()
	{
		base.Awake();
		
		if (_buttonId != null && _buttonId.Length > 0)
		{
			AddButton(this);
		}
		
		Init();
	}

	protected override void Start()
	{
		base.Start();
		// The bounces scale relative to this value, which is captured only once here. Later edits
		// to the transform's scale are not picked up as the rest size.
		_defaultScale = transform.localScale;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		RemoveButton(this);
	}

	private void Init()
	{
		
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);

		if (interactable)
		{
			InvokeOnDown();
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);

		if (interactable)
		{
			InvokeOnUp();
		}
	}

	private UUUpdate _animDownUp;

	public virtual void InvokeOnDown()
	{
		// Stopping the running tween first keeps a down bounce and an up bounce from fighting over
		// the scale.
		UUUpdate.Stop(ref _animDownUp);
		
		UUUpdateQueues queue = UUUpdateQueues.New(
			UUStandardAnimation.GetBounce(0.2f,
			                              transform.localScale, _defaultScale * 0.9f,
			                              delegate (Vector3 v) {
				transform.localScale = v;
			},
			                              0.2f),
			null);
		
		this.Loop(() => queue.Update(Time.deltaTime), true);
		
		_animDownUp = queue;
		_isDown = true;
		
		onDown.Invoke();
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);

		if (interactable)
		{
			PlayClickSound();
		}
	}

	public virtual void InvokeOnUp()
	{
		UUUpdate.Stop(ref _animDownUp);
		
		UUUpdateQueues queue = UUUpdateQueues.New(
			UUStandardAnimation.GetBounce(0.3f,
			                              transform.localScale, _defaultScale,
			                              delegate(Vector3 v) {
				transform.localScale = v;
			},
			                              0.2f),
			null
			);
		
		this.Loop(() => queue.Update(Time.deltaTime), true);
		
		_animDownUp = queue;
		_isDown = false;
	}

	private void PlayClickSound()
	{
		MUGameManager game = MUGameManager.instance;

		// Sound types without a case here play nothing.
		switch (_soundType)
		{
		case MUButtonSoundType.Decision1:
			game.SEPlayDecision1();
			break;
		
		case MUButtonSoundType.Decision2:
			game.SEPlayDecision2();
			break;
		
		case MUButtonSoundType.Decision3:
			game.SEPlayDecision3();
			break;
		
		case MUButtonSoundType.Cancel:
			game.SEPlayCancel();
			break;
		
		case MUButtonSoundType.Select:
			game.SEPlaySelect();
			break;
		}
	}

	public void InvokeOnClick()
	{
		onClick.Invoke();
	}
	
	public virtual void AddOneTimeClickEvent(Action action)
	{
		// Declared before it is assigned so the lambda can refer to itself and remove its own
		// listener after the first click.
		UnityAction call = null;
		
		call = () => {
			action();
			onClick.RemoveListener(call);
		};
		
		onClick.AddListener(call);
	}
	
	Transform MUIButton.transform
	{
		get { return transform; }
	}
}
