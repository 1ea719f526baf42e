/*
 * Switches one UI Image among five serialized background sprites chosen by SpriteType. A
 * write-only property lets outside code replace the event top sprite before SetBackGround is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公演選択シーンの背景管理クラス
/// </summary>
public class MUSelectPerformanceBackGround : MUBaseCanvas
{
	[SerializeField] Image _bgImage;
	[SerializeField] private Sprite _commomSprite;
	[SerializeField] private Sprite _selectCastSprite;
	[SerializeField] private Sprite _eventTopSelect;
	[SerializeField] private Sprite _eventCastSelect;
	[SerializeField] private Sprite _eventSelectMusic;

	/// <summary>
	/// The new sprite takes effect on the next SetBackGround call with EVENT_TOP_SELECT. An image
	/// already showing the old sprite is not refreshed.
	/// </summary>
	public Sprite eventTopSelect
	{
		set { _eventTopSelect = value; }
	}
	
	/// <summary>
	/// 画像データのenum
	/// </summary>
	public enum SpriteType
	{
		/// <summary>
		/// 共通背景
		/// </summary>
		COMMON,
		/// <summary>
		/// 公演選択
		/// </summary>
		SELECT_CAST,
		/// <summary>
		/// イベントトップ選択
		/// </summary>
		EVENT_TOP_SELECT,
		/// <summary>
		/// イベント公演選択
		/// </summary>
		EVENT_SELECT_CAST,
		/// <summary>
		/// イベント楽曲選択
		/// </summary>
		EVENT_SELECT_MUSIC,
		/// <summary>
		/// 要素数
		/// </summary>
		Length
	};

	public void SetBackGround(SpriteType type)
	{
		// Length, or any value outside the listed cases, leaves the current sprite untouched.
		switch (type)
		{
			case SpriteType.COMMON:
				_bgImage.sprite = _commomSprite;
				break;

			case SpriteType.SELECT_CAST:
				_bgImage.sprite = _selectCastSprite;
				break;

			case SpriteType.EVENT_TOP_SELECT:
				_bgImage.sprite = _eventTopSelect;
				break;

			case SpriteType.EVENT_SELECT_CAST:
				_bgImage.sprite = _eventCastSelect;
				break;

			case SpriteType.EVENT_SELECT_MUSIC:
				_bgImage.sprite = _eventSelectMusic;
				break;
		}
	}
}
