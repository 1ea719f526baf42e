/*
 * Behaviour whose time source can be swapped. It starts with UUTime.standard and reads deltaTime
 * from the current source.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// タイム設定付き MonoBehaviour.
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUMonoBehaviourWithTimeObject : UUMonoBehaviour
{
	// タイム設定.
	private UUTime		_timeObject 	= UUTime.standard;
	public virtual UUTime timeObject { get { return _timeObject; }
		set
		{
			// Moves the onChangedEnable subscription from the old source to the new one. The
			// initial standard object is assigned without a subscription; only this setter
			// attaches the handler.
			if(_timeObject != value)
			{
				if(_timeObject != null) { _timeObject.onChangedEnable -= OnChangedEnableOfTimeObject; }
				_timeObject	= value;
				if(_timeObject != null) { _timeObject.onChangedEnable += OnChangedEnableOfTimeObject; }
			}
		}
	}
	
	// 時間管理.
	public float		deltaTime		{ get { return _timeObject.deltaTime; } }
	/// <summary>
	/// Called when the subscribed time source raises onChangedEnable; subclasses override it to
	/// react.
	/// </summary>
	protected virtual void OnChangedEnableOfTimeObject(UUTime obj){}
}
