/*
 * Forwards pointer down and pointer up to the onPress and onUp events and shows the pressed look
 * between them. InvokePress and InvokeUp can also be called directly to act as a touch.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 押した瞬間と離した瞬間を知らせるアクションボタン.
/// </summary>
public class MUActionButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	private GameObject _pressed;

	public event Action onPress;
	public event Action onUp;

	void Awake()
	{
		_pressed.SetActive(false);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		InvokePress();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		InvokeUp();
	}

	public void InvokePress()
	{
		_pressed.SetActive(true);
		if (onPress != null)
		{
			onPress();
		}
	}

	public void InvokeUp()
	{
		_pressed.SetActive(false);
		if (onUp != null)
		{
			onUp();
		}
	}
}
