using UnityEngine;

public class UUMonoBehaviour : MonoBehaviour, UUIObject {
	public virtual void Cleanup() {
	}

	/// <summary>
	/// Instantiates the prefab at the Resources path; null when the prefab is missing or lacks T.
	/// </summary>
	public static T InstantiateAndGetComponent<T>( string path ) where T : Component {
		var prefab = Resources.Load<GameObject>( path );
		return prefab != null ? prefab.InstantiateAndGetComponent<T>() : null;
	}
}
