/*
 * Adapts a delegate into an update process: each Update call runs the delegate and returns its
 * result.
 */
using UnityEngine;

public class JKUpdateActionProcess : JKUpdateProcess
{
	public delegate UpdateResult UpdateAction();

	private UpdateAction _updateAction;
	public JKUpdateActionProcess( UpdateAction updateAction ) { _updateAction = updateAction; }

	public override UpdateResult Update ()
	{
		return _updateAction ();
	}
}
