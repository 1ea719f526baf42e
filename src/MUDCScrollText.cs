/*
 * Dialog content that shows long text in a vertical scroll view. The content rectangle fits the
 * full text, while the dialog height is capped so that longer text scrolls.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCScrollText : MUDialogContent {
	[SerializeField] private ScrollRect _scrollRect;
	[SerializeField] private Scrollbar _vScrollbar;
	[SerializeField] private Text _text;
	[SerializeField] private RectTransform _content;

	public static MUDCScrollText GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCScrollText>("Dialog/MUDCScrollText"));
	}
	public string text {
		get { return _text.text; }
		set { _text.text = value; }
	}
	public int textFontSize {
		get { return _text.fontSize; }
		set { _text.fontSize = value; }
	}

	/// <summary>
	/// テキスト設定.
	/// </summary>
	/// <param name="text_">テキスト.</param>
	/// <param name="maxSize_">サイズ最大値.設定するとサイズを自動調整する.</param>
	public void SetContent(string text_, Vector2? maxSize_ = null) {
		_text.text = text_;
		UpdateLayout(maxSize_);
		// The text and content are reset to y 0 so each new text starts at the top.
		_text.transform.localPosition = Vector3.zero;
		_content.SetLocalPositionY(0.0f);
	}

	/// <summary>
	/// サイズ変更通知.
	/// </summary>
	/// <param name="maxSize_">サイズ最大値.設定するとサイズを自動調整する.</param>
	public void UpdateLayout(Vector2? maxSize_ = null) {
		var maxSize = maxSize_ ?? MUDialogContent.contentMaxSize;
		// The scrollbar handle width plus 10 is kept free on the right, so the text wraps within
		// the remaining width.
		var scrollHW = (_vScrollbar.handleRect.rect.width + 10);
		Vector2 textSize = _text.CalcSetSize(new Vector2(maxSize.x - scrollHW, float.MaxValue));
		// 最終サイズ
		_content.sizeDelta = new Vector2(textSize.x + scrollHW, textSize.y);
		// The visible height is capped at the shared contentMaxSize.y rather than at maxSize_.y.
		// Text taller than that must be scrolled.
		size = new Vector2(_content.sizeDelta.x, MUDialogContent.contentMaxSize.y < textSize.y ? MUDialogContent.contentMaxSize.y : textSize.y);
		// Zeroing the horizontal offsets stretches the content across its parent's width.
		_content.SetOffsetMinX(0.0f);
		_content.SetOffsetMaxX(0.0f);
	}
}
