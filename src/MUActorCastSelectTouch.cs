/*
 * Turns horizontal drags on an actor into flick callbacks. A drag is measured from the point where
 * it began. Once it is more than 150 units away, the side chosen by the x change fires on every
 * later drag event until the drag ends, so one long drag can call its action many times.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MUActorCastSelectTouch : MUTouchActor
{

    private const float _flickRange = 150f;

    private Action _leftFlickAction;
    private Action _rightFlickAction;

    public void SetFlickAction(Action leftAction = null, Action rightAction = null)
    {
        // Uses += so actions added by repeated calls pile up, and a null argument adds nothing.
        _leftFlickAction += leftAction;
        _rightFlickAction += rightAction;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        _currentPos = eventData.position;
        _prevPos = eventData.position;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        _currentPos = eventData.position;

        // The side is chosen by x alone, and equal x goes to the right branch, while the threshold
        // uses the full 2D distance.
        if (_prevPos.x > _currentPos.x)
        {
            if (Vector3.Distance(_prevPos, _currentPos) > _flickRange)
            {
                if (_leftFlickAction != null)
                {
                    
                    _leftFlickAction();
                }
            }
        }
        else
        {
            if (Vector3.Distance(_prevPos, _currentPos) > _flickRange)
            {
                if (_rightFlickAction != null)
                {
                    _rightFlickAction();
                }
            }
        }


        
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // Moves the reference point to where the drag finished.
        _prevPos = _currentPos;
    }

    
    /// <summary>
    /// Overridden with empty bodies so clicks, pointer up and pointer down do nothing on this
    /// object.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        //to do nothing
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        //to do nothing
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        //to do nothing
    }
}
