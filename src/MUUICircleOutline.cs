/*
 * Shadow-based text outline that only stores the effectAlpha value, 1 by default.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字の周りを囲む縁取り. effectAlphaは縁取りの色の透過度に掛ける.
/// </summary>
public class MUUICircleOutline : Shadow
{
	[SerializeField]
	private float _effectAlpha = 1f;

	public float effectAlpha
	{
		get { return _effectAlpha; }
		set { _effectAlpha = value; }
	}
}
