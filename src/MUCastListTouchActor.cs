/*
 * Replaces the base tap handling with a call to _voice, and does nothing when no callback is set.
 */
using UnityEngine.EventSystems;

/// <summary>
/// キャスト一覧の3Dアクター: タップでボイスを鳴らす
/// </summary>
public class MUCastListTouchActor : MUTouchActor
{
	public System.Action _voice;

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (_voice != null)
		{
			_voice();
		}
	}
}
