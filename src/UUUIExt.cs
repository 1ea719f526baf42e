/*
 * UI helpers that set a Graphic's alpha, fit a Text's RectTransform to its content, and wrap a
 * whole Texture2D in a sprite with a centred pivot.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI向けの拡張メソッド.
/// </summary>
public static class UUUIExt
{
	#region - Graphic
	public static void
	SetAlpha(
		this Graphic this_,
		float value
	) {
		// Color is a struct, so a copy is changed and then assigned back.
		var color = this_.color;
		color.a = value;
		this_.color = color;
	}
	#endregion

	#region - Text
	/// <summary>
	/// 文字が収まる大きさを最大値の範囲で求めて、RectTransformに設定する.
	/// </summary>
	public static Vector2
	CalcSetSize(
		this Text this_,
		Vector2 max
	) {
		float width = this_.preferredWidth;
		float height = this_.preferredHeight;
		// A max.x of zero or less turns wrapping off. For example, a preferred width of 250 with
		// max.x 100 counts 3 lines and triples the height before the max.y clamp.
		if (width > max.x && max.x > 0f) {
			// 折り返した行数分だけ高くなる
			height *= Mathf.Ceil(width / max.x);
			width = max.x;
		}
		if (height > max.y) {
			height = max.y;
		}
		var size = new Vector2(width, height);
		this_.rectTransform.sizeDelta = size;
		return size;
	}
	#endregion

	#region - Texture2D
	public static Sprite
	ToSprite(
		this Texture2D this_
	) {
		if (this_ == null) {
			return null;
		}
		return Sprite.Create(this_, new Rect(0f, 0f, this_.width, this_.height), new Vector2(0.5f, 0.5f));
	}
	#endregion
}
