/*
 * Base for loading screens: progress always reads 1 and ignores assignment, the fade and cancel
 * hooks do nothing, and Awake updates resolution for this object. Subclasses raise onStart through
 * OnStart.
 */
using System;
using UnityEngine;
using PRITALIX;

public class MULoadingScene : MonoBehaviour {

    public event Action onStart;

    public virtual float progress {
        get {
            return 1f;
        }
        set {
        }
    }

    public virtual void FadeIn() {        
    }

    public virtual void FadeOut( Action start, Action completion) {        
    }

    public virtual void CancelTransition() {        
    }

    protected virtual void Awake() {
        MUGameManager.instance.UpdateResolution(gameObject, false);
    }

    protected void OnStart() {
        onStart?.Invoke();
    }
}
