using UnityEngine;

namespace uTools
{
	/// <summary>
	/// 再生モード
	/// </summary>
	public enum PlayDirection
	{
		/// <summary>
		/// 逆再生
		/// </summary>
		Reverse = -1,

		/// <summary>
		/// 切替え再生
		/// </summary>
		Toggle = 0,

		/// <summary>
		/// 順再生
		/// </summary>
		Forward = 1,
	}

	/// <summary>
	/// ループ方法
	/// </summary>
	public enum LoopStyle
	{
		/// <summary>
		/// ループ無し
		/// </summary>
		Once,

		/// <summary>
		/// 繰り返し
		/// </summary>
		Loop,

		/// <summary>
		/// 往復
		/// </summary>
		PingPong,
	}

	/// <summary>
	/// プレイの切替のきっかけ
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// Pointer event that starts or toggles playback.
		/// </summary>
		OnPointerEnter,
		OnPointerDown,
		OnPointerClick,
		OnPointerUp,
		OnPointerExit,
	}
}
