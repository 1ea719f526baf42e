/*
 * Spawns a particle prefab under this transform wherever the left mouse button is pressed.
 */
using UnityEngine;

public class TestTouchPosition : MonoBehaviour
{
    [ SerializeField ]
    GameObject _particlePrefab;
    [ SerializeField ]
    Camera _camera;

	#region MonoBehaviours

	void Update()
	{
		if ( Input.GetMouseButtonDown( 0 ) )
		{
			CreateParticlePrefab();
		}
	}

	#endregion

	void CreateParticlePrefab()
    {
        // The camera's distance from the origin sets the depth, e.g. 10 for a camera at (0,0,-10).
        Vector3 offset = Vector3.forward * Vector3.Distance( _camera.transform.position, Vector3.zero );
        Vector3 pos = _camera.ScreenToWorldPoint( Input.mousePosition + offset );
        pos = this.transform.InverseTransformPoint( pos );
        GameObject obj = GameObject.Instantiate( _particlePrefab, pos, Quaternion.identity ) as GameObject;
        // With worldPositionStays false, the converted local point becomes the child's local
        // position.
        obj.transform.SetParent( this.transform, false );
    }
}
