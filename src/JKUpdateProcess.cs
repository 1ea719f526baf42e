/*
 * Base for repeated processes; UpdateList drops those that report Finish.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class JKUpdateProcess : PRITALIX.JWData
{
	public enum UpdateResult {
		Continue,
		Finish
	}
	
	public abstract UpdateResult Update();

	protected virtual void Cleanup() {}
	protected JKUpdateProcess(){}
	
	public static void UpdateList<T>( List<T> list ) where T: JKUpdateProcess
	{
		// i advances only when the element stays, since RemoveAt shifts the next one into slot i.
		for (int i=0; i<list.Count; ) {
			if (list [i].Update () == UpdateResult.Finish) {
				list [i].Cleanup( );
				list.RemoveAt( i );
			} else {
				i++;
			}
		}
	}
}
