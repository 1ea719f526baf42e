/*
 * Draws one event story entry in a list. UpdateStatus shows the entry's name and picks a lock
 * badge, a new badge or no badge from its status. OnPushEventNovel starts that story by fading out
 * the music and switching to the adventure scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントトップでの新規追加のノベルのリストクラス
/// </summary>
public class MUSelectPerformanceEventStoryItemListView : MUUIListItemView
{
	/// <summary>
	/// 解除条件のテキスト
	/// </summary>
	[SerializeField] private Text _rules;

	/// <summary>
	/// ロックか新規かどうか
	/// </summary>
	[SerializeField] private Image _isLock;

	[SerializeField]
	private Sprite _newImage;

	[SerializeField]
	private Sprite _lockImage;

	public class EventStoryInfo : Info
	{
		private MUSelectPerformanceJWData.EventNovelData _data;

		public EventStoryInfo(MUSelectPerformanceJWData.EventNovelData info)
		{
			_data = info;
        }

		/// <summary>
		/// データのゲッター
		/// </summary>
		public MUSelectPerformanceJWData.EventNovelData data
		{
			get { return _data; }
		}
    }
	
	public override void UpdateStatus()
	{
		base.UpdateStatus();

		EventStoryInfo state = info as EventStoryInfo;

		_label.text = state.data.name;

		// The UNLOCK status is the one drawn as locked: the button is disabled, the lock sprite is
		// shown and the unlock condition text is filled in.
		if(state.data.status == MUSelectPerformanceJWData.EventNovelData.BUTTON_STATE.UNLOCK)
		{
			_button.interactable = false;
			_isLock.gameObject.SetActive(true);
			_isLock.sprite = _lockImage;
			// Resizing after each sprite swap lets the lock and new sprites keep their own
			// dimensions.
			_isLock.SetNativeSize();
			_rules.text = state.data.unlockText;
		}
		else
		{
			_button.interactable = true;

			// YET shows the new badge; every other unlocked status hides the badge.
			if(state.data.status == MUSelectPerformanceJWData.EventNovelData.BUTTON_STATE.YET)
			{
				_isLock.gameObject.SetActive(true);
				_isLock.sprite = _newImage;
				_isLock.SetNativeSize();
			}
			else
			{
				_isLock.gameObject.SetActive(false);
			}

			// Clearing the text matters because list items are reused, and an entry that was
			// locked before would otherwise keep its old condition text.
			_rules.text = string.Empty;
		}

	}

	public void OnPushEventNovel()
	{
		EventStoryInfo state = info as EventStoryInfo;

		MUCharacterStoryManager.SetupData setupData = new MUCharacterStoryManager.SetupData();
		setupData.characterID = 0;
		setupData.storyValue = state.data.scriptId;
		// storyValue takes the script ID, while novelNo takes the user story ID converted to a
		// string.
		setupData.novelNo = state.data.userStoryId.ToString();
        setupData.name = state.data.name;
		setupData.isTutorial = false;

		// The fade is started with no callback, and the scene change is requested right after it.
		MUGameManager.instance.audioBGM.FadeOutAndStop (0.5f, null);
		MUGameManager.instance.ChangeScene(MUSceneID.AdventurePart, setupData, MUSceneTransitionType.QuickStar, true);
	}
}
