using UnityEngine;

/// <summary>
/// The values are static and shared by every instance; none are set here, so they default to 0.
/// </summary>
public class MUADUIOptionSpeed : MonoBehaviour {

	/// <summary>
	/// General 会話の一文字ごとの遅延時間
	/// </summary>
	public static float		defaultTalkSpeed;

	/// <summary>
	/// 画像のフェード動作時間
	/// </summary>
	public static float		defaultFadeSpeed;

	/// <summary>
	/// 会話のスキップ動作中の会話の一文字ごとの遅延時間
	/// </summary>
	public static float		skipTalkSpeed;

	/// <summary>
	/// スキップ動作中の画像のフェード動作時間
	/// </summary>
	public static float		skipFadeSpeed;

	/// <summary>
	/// 会話の自動進行時に、表示が完了して動作再開までに待機する時間
	/// </summary>
	public static float		autoSpan;

}
