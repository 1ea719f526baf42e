/*
 * Spawns a particle prefab under this transform at the clicked screen point.
 */
using UnityEngine;

public class MUParticleContainer : MonoBehaviour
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
        // The depth is the camera's distance from the world origin, e.g. 10 for a camera at
        // (0,0,-10), which puts the point on the z=0 plane for an unrotated camera.
        Vector3 offset = Vector3.forward * Vector3.Distance( _camera.transform.position, Vector3.zero );
        Vector3 pos = _camera.ScreenToWorldPoint( Input.mousePosition + offset );
        pos = this.transform.InverseTransformPoint( pos );
        GameObject obj = GameObject.Instantiate( _particlePrefab, pos, Quaternion.identity ) as GameObject;
        // Passing false keeps the local position, so the point converted above becomes the child's
        // local position.
        obj.transform.SetParent( this.transform, false );
    }
}
