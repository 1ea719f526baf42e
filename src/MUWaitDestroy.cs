using System;
using UnityEngine;

public class MUWaitDestroy : MonoBehaviour
{
	[SerializeField]
	private float _waitTime;

	private Action _update;

	// Use this for initialization
	void Start ()
	{
		// Captured by the lambda, so the elapsed time lives inside the closure and starts counting
		// from Start.
		var time = 0f;
		_update = ()=>
		{
			time += Time.deltaTime;
			if( time >= _waitTime )
			{
				GameObject.Destroy( gameObject );
				// Swap in an empty action so Destroy is requested only once while the destruction
				// is still pending.
				_update = ()=> {};
			}
		};
	}
	
	// Update is called once per frame
	void Update ()
	{
		_update();
	}
}
