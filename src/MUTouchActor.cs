/*
 * Lets a pointer drive the MUActorController on the same object: a tap plays the wave-hands
 * one-shot, and a horizontal drag turns the actor's root around its vertical axis. Drag state is
 * two positions, updated on each drag event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 3Dアクターのタッチ操作. ドラッグで向きを変え、タップで手を振る.
/// </summary>
public class MUTouchActor : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[SerializeField]
	protected Camera _camera;

	protected MUActorController _controller;

	protected Vector2 _currentPos;
	protected Vector2 _prevPos;

	protected virtual void Awake()
	{
		_controller = GetComponent<MUActorController>();
	}

	/// <summary>
	/// Empty virtual hooks for subclasses.
	/// </summary>
	public virtual void OnPointerDown(PointerEventData eventData)
	{
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (_controller != null)
			_controller.PlayOneShot(MUActor.MotionID.WaveHands);
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		_currentPos = eventData.position;
		_prevPos = eventData.position;
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		_prevPos = _currentPos;
		_currentPos = eventData.position;
		if (_controller != null && _controller.actor != null)
			_controller.actor.rootTransform.Rotate(0f, (_prevPos.x - _currentPos.x) * 0.5f, 0f);
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		_prevPos = _currentPos;
	}
}
