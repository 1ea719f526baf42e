/*
 * Dialog content that stacks a message, a top border, a detail text and a bottom border
 * vertically, then sizes itself to fit them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(ラベル版).
/// </summary>
public class MUDCDetailedConfirmation : MUDialogContent {
	[SerializeField] private Text _messageText = null;
	[SerializeField] private Image _borderTop = null;
	[SerializeField] private Text _detailText = null;
	[SerializeField] private Image _borderBottom = null;

	public static MUDCDetailedConfirmation GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCDetailedConfirmation>("Dialog/MUDCDetailedConfirmation"));
	}
	public string messageText {
		get { return _messageText.text; }
		set { _messageText.text = value; }
	}
	/// <summary>
	/// テキスト設定.
	/// </summary>
	/// <param name="message_">メッセージ.</param>
	/// <param name="detail_">詳細.</param>
	/// <param name="maxSize_">サイズ最大値.設定するとサイズを自動調整する.</param>
	public void SetContent(string message_, string detail_, Vector2 maxSize_) {
		_messageText.text = message_;
		_detailText.text = detail_;
		UpdateLayout(maxSize_);
	}

	/// <summary>
	/// サイズ変更通知.
	/// </summary>
	/// <param name="maxSize_">サイズ最大値.設定するとサイズを自動調整する.</param>
	public void UpdateLayout(Vector2 maxSize_) {
		// Positions are first worked out downward from a top edge at 0 and then shifted to
		// centre-origin coordinates. For a message 60 high: message at -30 and top border at -100.
		// A detail 100 high then sits at -190 and the bottom border at -280. The total height is
		// 300, so after the +150 shift the positions are 120, 50, -40 and -130.
		Vector3 currentSize;
		float baseY= 0;
		float[] calcYs = new float[4];
		// The message is capped at 140 high.
		currentSize = _messageText.CalcSetSize(new Vector2(maxSize_.x, 140f));
		calcYs[0] = baseY - currentSize.y * 0.5f;
		baseY -= currentSize.y + 40f;
		calcYs[1] = baseY;
		baseY -= 40f;
		// 詳細文言はのこり幅
		currentSize = _detailText.CalcSetSize(new Vector2(maxSize_.x, maxSize_.y + baseY - 80f));
		calcYs[2] = baseY - currentSize.y * 0.5f;
		baseY -= currentSize.y + 40f;
		calcYs[3] = baseY;
		// ダイアログ全体
		Vector2 sumSize = new Vector2(maxSize_.x, - baseY + 20f);
		var rt = GetComponent<RectTransform>();
		rt.sizeDelta = sumSize;
		// 各部調整
		for (int i = 0; i < calcYs.Length; i++) {
			calcYs[i] += sumSize.y * 0.5f;
		}
		_messageText.rectTransform.SetLocalPositionY(calcYs[0]);
		_borderTop.rectTransform.SetLocalPositionY(calcYs[1]);
		_detailText.rectTransform.SetLocalPositionY(calcYs[2]);
		_borderBottom.rectTransform.SetLocalPositionY(calcYs[3]);
	}
}
