/*
 * Compares where a horizontal drag ends with where it began: more than 50 pixels left fires
 * onNext, more than 50 pixels right fires onPrev, and anything shorter fires nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 横のフリックで次/前を通知する. 左へのフリックが次、右へのフリックが前.
/// </summary>
public class MUUIFlickSlide : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private const float FlickDistance = 50f;

	public UnityEvent onNext = new UnityEvent();
	public UnityEvent onPrev = new UnityEvent();

	private Vector2 _beginPosition;

	public void OnBeginDrag(PointerEventData eventData)
	{
		_beginPosition = eventData.position;
	}

	/// <summary>
	/// Kept empty because Unity's event system picks its drag target by IDragHandler.
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		float dx = eventData.position.x - _beginPosition.x;
		if (dx < -FlickDistance)
		{
			onNext.Invoke();
		}
		else if (dx > FlickDistance)
		{
			onPrev.Invoke();
		}
	}
}
