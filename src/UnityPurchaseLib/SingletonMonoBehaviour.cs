/*
 * A generic singleton base for MonoBehaviours. In Awake, any component that is not the stored main
 * destroys its own GameObject. If main is empty, Awake fills it by searching the scene for a T.
 * Subclasses can override IsDontDestroyOnLoad to keep the object across scene loads. Static fields
 * are separate for each closed generic type, so each T has its own.
 */
namespace UnityPurchaseLib
{
public class SingletonMonoBehaviour<T> : UnityEngine.MonoBehaviour
	where T : UnityEngine.MonoBehaviour
{
	static T _main;
	static public T main;

	protected virtual bool IsDontDestroyOnLoad() { return false; }

	/// <summary>
	/// Searches the scene only while _main is empty and caches the result; it logs an error when no
	/// T is found.
	/// </summary>
	T FindInstance() {
		if (_main == null) {
			_main = (T)FindObjectOfType (typeof(T));
			if (_main == null) {
				UnityEngine.Debug.LogError (typeof(T) + "is nothing.");
			}
		}
		return _main;
	}

	bool ExistsInstance() {
		return main != null && this != main;
	}

	protected virtual void Awake() {
		if (ExistsInstance ()) {
			Destroy ( gameObject );
		}

		if (main == null) {
			main = FindInstance ();
			if (main == null) {
				return;
			}
		}
    
		if (IsDontDestroyOnLoad ()) {
			DontDestroyOnLoad (gameObject);
		}
	}

	protected virtual void OnDestroy() {
		if (_main == this)  {
			_main = null;
		}
	}
}
}
