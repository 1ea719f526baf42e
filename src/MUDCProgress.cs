/*
 * Dialog content with a text label above a progress bar and a percentage readout. Setting progress
 * resizes the bar and rewrites the text straight away.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(プログレス版).
/// </summary>
public class MUDCProgress : MUDialogContent {
	[SerializeField] private Text _label;
	[SerializeField] private Image _progressBarBase;
	[SerializeField] private Image _progressBar;
	[SerializeField] private Text _progressText;
	private float _progress;

	public static MUDCProgress GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCProgress>("Dialog/MUDCProgress"));
	}
	public string text {
		get { return _label.text; }
		set { _label.text = value; }
	}
	public int textFontSize {
		get { return _label.fontSize; }
		set { _label.fontSize = value; }
	}
	public float progress {
		get { return _progress; }
		set {
			_progress = value;
			UpdateProgress();
		}
	}
	/// <summary>
	/// 文字とプログレス反映.
	/// </summary>
	public void SetContent(string text_, Vector2? maxSize_ = null) {
		_label.text = text_;
		UpdateLayout(maxSize_);
	}
	/// <summary>
	/// 各部位置意調整.
	/// </summary>
	public void UpdateLayout(Vector2? maxSize_ = null) {
		Vector2 maxSize = maxSize_ != null ? maxSize_.Value : MUDialogContent.contentMaxSize;
		// 文字サイズ
		var labelSize = _label.CalcSetSize(maxSize);
		var baseSize = _progressBarBase.rectTransform.sizeDelta;
		float margin = 20f;
		// The width is the wider of the label and the bar base. The height is label + 40 + bar + a
		// 20 margin: a label 100 high and a bar 30 high give 190.
		Vector2 sumSize = new Vector2(labelSize.x > baseSize.x ? labelSize.x : baseSize.x, labelSize.y + 40f + baseSize.y + margin);
		// 全体の位置調整
		_label.SetLocalPositionY((sumSize.y - labelSize.y) * 0.5f);
		_progressBarBase.SetLocalPositionY((- sumSize.y + baseSize.y) * 0.5f + margin);

		size = sumSize;
	}
	/// <summary>
	/// プログレス反映.
	/// </summary>
	private void UpdateProgress() {
		// Progress is a fraction. With a base 418 wide, 0.5 gives a bar (418 − 18) × 0.5 = 200
		// wide and the text "50" followed by a smaller % sign.
		_progressBar.rectTransform.SetWidth(_progress * (_progressBarBase.rectTransform.sizeDelta.x - 18f));
		_progressText.text = string.Format("{0}<size=30>%</size>", Mathf.RoundToInt(_progress * 100f));
	}
}
