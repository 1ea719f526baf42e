/*
 * Dialog content holding a single text label, whose size follows the measured text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(ラベル版).
/// </summary>
public class MUDCLabel : MUDialogContent {
	[SerializeField] private Text _label;

	public static MUDCLabel GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCLabel>("Dialog/MUDCLabel"));
	}
	public string text {
		get { return _label.text; }
		set { _label.text = value; }
	}
	public int textFontSize {
		get { return _label.fontSize; }
		set { _label.fontSize = value; }
	}
	/// <summary>
	/// テキスト設定.
	/// </summary>
	/// <param name="text_">テキスト.</param>
	/// <param name="maxSize_">サイズ最大値.設定するとサイズを自動調整する.</param>
	public void SetContent(string text_, Vector2? maxSize_ = null) {
		_label.text = text_;
		UpdateLayout(maxSize_);
	}

	/// <summary>
	/// サイズ変更通知.
	/// </summary>
	/// <param name="maxSize_">サイズ最大値.設定するとサイズを自動調整する.</param>
	public void UpdateLayout(Vector2? maxSize_ = null) {
		// With no maximum given, the shared contentMaxSize is used.
		Vector2 maxSize = maxSize_ != null ? maxSize_.Value : MUDialogContent.contentMaxSize;
		var labelSize = _label.CalcSetSize(maxSize);
		// The height never drops below 80, so a one-line label 40 high still reports 80.
		if (labelSize.y < 80f) {
			labelSize.y = 80f;
		}
		size = labelSize;
	}
}
