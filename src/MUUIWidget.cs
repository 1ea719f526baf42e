/*
 * Gives a RectTransform-based UI element shortcuts for alpha and size. Alpha goes through a
 * CanvasGroup that is obtained with ForceGetComponent on first use and then cached. Width and
 * height read sizeDelta and write through the RectTransform helpers.
 */
using UnityEngine;

/// <summary>
/// UIの部品. 透明度はCanvasGroupで、大きさはRectTransformで扱う.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class MUUIWidget : UUMonoBehaviour
{
	private CanvasGroup _canvasGroup;

	public RectTransform rectTransform
	{
		get { return (RectTransform)transform; }
	}

	public CanvasGroup canvasGroup
	{
		get
		{
			if (_canvasGroup == null)
			{
				_canvasGroup = gameObject.ForceGetComponent<CanvasGroup>();
			}
			return _canvasGroup;
		}
	}

	public float alpha
	{
		get { return canvasGroup.alpha; }
		set { canvasGroup.alpha = value; }
	}

	public Vector2 size
	{
		get { return rectTransform.sizeDelta; }
		set { rectTransform.sizeDelta = value; }
	}

	public float width
	{
		get { return rectTransform.sizeDelta.x; }
		set { rectTransform.SetWidth(value); }
	}

	public float height
	{
		get { return rectTransform.sizeDelta.y; }
		set { rectTransform.SetHeight(value); }
	}
}
