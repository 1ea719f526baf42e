/*
 * Slider fill is exp over next, clamped to 0..1 (30 of 120 gives 0.25); a next of zero or less
 * empties it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 経験値バー.
/// </summary>
public class MUUIExpBar : MonoBehaviour
{
	[SerializeField]
	private Slider _bar;

	public void SetExp(int exp, int next)
	{
		_bar.value = next > 0 ? Mathf.Clamp01((float)exp / next) : 0f;
	}
}
