/*
 * Component that raises its onDestroy event when Unity destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// アプリケーションの基本的なイベント（OnDestroy）がフックできます.
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUMBEvent : UUMonoBehaviour
{
	// event: onDestroy
	public event System.Action onDestroy;
	
	protected virtual void OnDestroy()
	{
		if(onDestroy != null) { onDestroy(); }
	}
}
