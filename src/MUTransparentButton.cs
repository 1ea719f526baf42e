/*
 * Raises a serialized UnityEvent on each pointer click, giving any UI object button-like click
 * handling without a Button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// ボタンのような挙動を与える.
/// </summary>
public class MUTransparentButton : MonoBehaviour, IPointerClickHandler 
{
	[SerializeField] private UnityEvent _onClick;

	public void OnPointerClick(PointerEventData eventData)
	{
		_onClick.Invoke();
	}
}
