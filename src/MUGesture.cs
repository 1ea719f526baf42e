using UnityEngine;

/// <summary>
/// The gesture events of a flick button; nothing subscribes to them yet.
/// </summary>
public class MUGestureEvents
{
}

/// <summary>
/// Follows a pointer between press and release.
/// </summary>
public class MUGesture
{
    private readonly MUGestureEvents _events = new MUGestureEvents();
    private bool _pressed;
    private Vector2 _position;

    public MUGestureEvents events {
        get {
            return _events;
        }
    }

    public void Press() {
        _pressed = true;
    }

    public void Release() {
        _pressed = false;
    }

    public void Update(Vector2 position) {
        if (_pressed) {
            _position = position;
        }
    }
}
