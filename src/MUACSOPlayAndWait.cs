/*
 * Fires the configured event, then adds scene delta time in a fixed loop and calls the optional
 * completion once the wait time is reached. Returning false ends the loop.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class MUACSOPlayAndWait : UUMonoBehaviour
{
    [SerializeField]
    private float _waitTime;
    [SerializeField]
    private UnityEvent _playEvent;

    private UULoopHandle _update;

    public void Play(Action completion)
    {
        // A new Play removes any wait still running, so that wait's completion is never called.
        if (_update != null)
        {
            UULoopHandle.Remove(ref _update);
        }

        _playEvent.Invoke();

        var time = 0.0f;
        _update = this.FixedLoop(() =>
        {
            time += MUACScene.deltaTime;
            if (time >= _waitTime)
            {
                if (completion != null)
                {
                    completion();
                }
                return false;
            }
            return true;
        });
    }
}
