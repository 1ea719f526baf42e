/*
 * Centres each active child at x plus half its width, then advances x by the width plus _spacing.
 * For example, widths 100 and 50 with spacing 10 give centres 50 and 135.
 */
using UnityEngine;

/// <summary>
/// 表示中の子を左から横に並べる.
/// </summary>
public class UUHorizontalLineupGroup : MonoBehaviour
{
	[SerializeField]
	private float _spacing;

	public void UpdateLayout()
	{
		float x = 0f;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
				continue;
			var rectTransform = child as RectTransform;
			float width = rectTransform != null ? rectTransform.sizeDelta.x : 0f;
			child.SetLocalPositionX(x + width * 0.5f);
			x += width + _spacing;
		}
	}
}
