/*
 * Animates a floating balloon button that grows from the world origin to its placed position and
 * shrinks back. SetIsShown starts a 0.5 second tween that writes _position and _scale. Update
 * applies them every frame with a pulse and a wobble, and draws a line from the balloon toward the
 * origin.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MUHomeBalloonButton : MonoBehaviour {
	//
	// properties
	//

	[SerializeField]
	protected MUUIButton		_button;

	[SerializeField]
	private CanvasGroup			_buttonAnim;

	[SerializeField]
	private Image				_line;

	private UUUpdate			_anim;

	private Vector3				_basePosition;

	private Vector3				_position;
	private float				_scale;
	private float				_time;

	private bool				_isShown = false;
	public bool isShown { get { return this._isShown; } }

	//
	// methods
	//

	protected virtual void Awake()
	{
		_basePosition = this.transform.position;

		_buttonAnim.transform.position = Vector3.zero;
		_buttonAnim.transform.SetLocalScaleXYZ(0f);
		_buttonAnim.alpha = 0f;

		// Random phase, so that several balloons do not bob in step.
		_time = UnityEngine.Random.value * 100f;

		gameObject.SetActive(false);
	}

	public void Show()
	{
		SetIsShown(true);
	}

	public void Hide()
	{
		SetIsShown(false);
	}

	public void SetIsShown(bool value)
	{
		if (_isShown == value)
		{
			return;
		}

		_isShown = value;
			
		var sourcePos = _buttonAnim.transform.position;
		var destPos = value ? _basePosition : Vector3.zero;

		var sourceScale = _buttonAnim.transform.localScale.x;
		var destScale = value ? 1f : 0f;

		// Activated before the tween so Update runs while showing. A hide deactivates only once
		// its tween reports finished.
		if (value)
		{
			gameObject.SetActive(true);
		}

		UUUpdate.Stop(_anim);

		{
			float time = 0.5f;
			var anim = UUAnimation.NewEaseInOut(time,
				d =>
				{
					_position = Vector3.LerpUnclamped(sourcePos, destPos, d);
					_scale = Mathf.LerpUnclamped(sourceScale, destScale, d);
					_buttonAnim.alpha = _scale;
				},
				finished =>
				{
					if (finished && value == false)
					{
						gameObject.SetActive(false);
					}
					_anim = null;
				});
			this.Loop(() => {
				return anim.Update(Time.deltaTime);
			});
			_anim = anim;
		}

		// Applies the current _position and _scale at once instead of waiting a frame.
		Update();
	}

	private void Update()
	{
		_time += Time.deltaTime;

		// The pulse ranges between 90 and 100 percent of the tweened scale.
		float scale = _scale * (0.9f + Mathf.Sin(_time * 3.47f) * 0.1f);

		var buttonRadius = _button.buttonRect.width * 0.5f * scale;

		var r = buttonRadius * 0.2f;

		_buttonAnim.transform.position = _position + new Vector3(Mathf.Sin(_time * 2.77f) * r, Mathf.Sin(_time * 1.33f) * r, 0f);
		_buttonAnim.transform.SetLocalScaleXYZ(scale);

		var ballonPos = _buttonAnim.transform.position;
		var buttonDirection = -ballonPos;
		buttonDirection.z = 0f;

		// The line runs from the balloon's edge toward the origin, less a 300-unit gap. Example: a
		// balloon at (800,0) with button width 200 at scale 1 gives radius 100 and len 400,
		// starting at (700,0) and pointing at 180 degrees.
		var len = buttonDirection.magnitude - buttonRadius - 300;
		if (len > 0f)
		{
			_line.gameObject.SetActive(true);

			buttonDirection.Normalize();
			_line.transform.position = ballonPos + buttonDirection * buttonRadius;
			_line.transform.localEulerAngles = new Vector3(0f, 0f, PRITALIX.MathExt.ToDeg(Mathf.Atan2(buttonDirection.y, buttonDirection.x)));
			_line.rectTransform.SetWidth(len);
		} else {
			_line.gameObject.SetActive(false);
		}
	}
}
