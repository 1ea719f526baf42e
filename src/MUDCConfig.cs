using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(設定版). 設定項目の一覧をスクロールで見せる.
/// </summary>
public class MUDCConfig : MUDialogContent {
	[SerializeField] private ScrollRect _scrollRect;

	public static MUDCConfig GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCConfig>("Dialog/MUDCConfig"));
	}

	/// <summary>
	/// 一覧のスクロール位置(1が先頭).
	/// </summary>
	public float contentPosition {
		get { return _scrollRect.verticalNormalizedPosition; }
		set { _scrollRect.verticalNormalizedPosition = value; }
	}
}
