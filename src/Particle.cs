/*
 * Destroys its GameObject after twice the ParticleSystem's duration; a 1.5 s system is removed
 * after 3 s.
 */
using System.Collections;
using UnityEngine;

public class Particle : MonoBehaviour
{
	#region Fields

    float _duration;

	#endregion

	#region MonoBehaviours

	void Start()
	{
		_duration = GetComponent<ParticleSystem>().duration;
		StartCoroutine( coDeleteObject() );
	}
	#endregion

	#region Methods

	IEnumerator coDeleteObject()
    {
        yield return new WaitForSeconds( _duration * 2.0f );
        GameObject.Destroy( this.gameObject );
    }
	#endregion
}
