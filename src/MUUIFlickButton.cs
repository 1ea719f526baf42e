/*
 * Feeds pointer and drag positions into a MUGesture. Pointer down records the position and
 * presses, the drag callbacks keep the position current, and pointer up releases. Update hands the
 * latest position to the gesture every frame, and subscribers listen through events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MUUIFlickButton : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private Vector2 _position;
    private MUGesture _gesture = new MUGesture();

    public MUGestureEvents events {
        get {
            return _gesture.events;
        }
    }

    void Update() {
        _gesture.Update(_position);
    }

    public void OnPointerDown(PointerEventData eventData) {
        eventData.dragging = true;
        _position = eventData.position;
        _gesture.Press();
    }

    public void OnPointerUp(PointerEventData eventData) {
        _gesture.Release();
    }

    public void OnBeginDrag(PointerEventData eventData) {
        _position = eventData.position;
    }

    public void OnDrag(PointerEventData eventData) {
        _position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData) {
        _position = eventData.position;
    }
}
