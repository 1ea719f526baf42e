/*
 * Runs one live of the action part. SetupScene loads the stage sequence and its music, builds the
 * sections, and hooks input, play data and UI. StartScene starts the music and clock, and Update
 * then moves the runner to music time times speed each frame until the music length is reached.
 * Judged marks and captured objects go into the play data, whose changes redraw the score, counts
 * and rank gauge. Pausing stops the clock and music behind a dialog, and both finishing and
 * quitting clean up the sections and return to the previous scene.
 */
using System;
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// アクションパート(本プレイ)のシーン. ステージを組み、曲に合わせてランナーを走らせ、
/// マークの判定を集計し、曲が終わると結果を出して前のシーンへ戻る.
/// </summary>
public class MUACScene : MUScene
{
	private const string StagePath = "ActionPart/Stage/";
	private const string MusicPath = "ActionPart/Music/";
	private const string ElementPath = "ActionPart/Element/";
	private const string SEPath = "ActionPart/Sound/se_action";
	private const string DefaultStageName = "stage_011";

	/// <summary>
	/// Score ratios of the full score where the gauge ranks start; rank 3 ends at 1.
	/// </summary>
	private static readonly float[] RankRatios = { 0.0f, 0.5f, 0.7f, 0.9f, 1.0f };

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it is still this scene; stage elements
	/// reach the live scene through instance.
	/// </summary>
	private static MUACScene s_instance;
	private static readonly UUTime s_timeObject = new UUTime();

	[SerializeField]
	private MUACActorController _actor;
	[SerializeField]
	private SectionController _sectionController;
	[SerializeField]
	private MUUIActionPart _ui;
	[SerializeField]
	private MUActionButtons _actionButtons;
	[SerializeField]
	private MUCRIAudioBGM _audio;
	[SerializeField]
	private MUCRIAudioSE _audioSE;
	[SerializeField]
	private GameObject _uiDialog;

	private MUACStartData _startData;
	private ElementManager _elementManager = new ElementManager();
	private MUMusicTime _musicTime = new MUMusicTime();
	private MUACPlayData _playData = new MUACPlayData();
	private float _musicLength;
	private int _fullScore;
	private MUActAttr _pressedAttr;
	private bool _isPlaying;

	public static MUACScene instance { get { return s_instance; } }

	/// <summary>
	/// The play clock: it stops while the show is paused.
	/// </summary>
	public static UUTime timeObject { get { return s_timeObject; } }

	public static float deltaTime { get { return s_timeObject.deltaTime; } }

	public MUACActorController actor { get { return _actor; } }

	public MUACPlayData playData { get { return _playData; } }

	public MUMusicTime musicTime { get { return _musicTime; } }

	public bool isPlaying { get { return _isPlaying; } }

	public override string bgmName { get { return null; } }

	protected override GameObject GetDialogRoot()
	{
		return _uiDialog;
	}

	protected override void Awake()
	{
		s_instance = this;
		// The clock is static, and quitting from the pause dialog leaves it off, so every new
		// scene enables it again.
		s_timeObject.enabled = true;
		base.Awake();
	}

	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	/// <summary>
	/// Builds the stage named by the start data (a default stage when there is none): its
	/// sequence from the stage data, its sections and cue sheet from the music it names.
	/// </summary>
	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		_startData = data as MUACStartData;
		// Missing start data or an empty stage name falls back to the default stage.
		var stageName = _startData != null && !string.IsNullOrEmpty(_startData.stageName) ? _startData.stageName : DefaultStageName;
		var stage = Resources.Load<TextAsset>(StagePath + stageName);
		var sequence = stage != null ? PRITALIX.JWData.CreateWithJsonString<SequenceData>(stage.text) : null;
		var musicObject = sequence != null ? Resources.Load<GameObject>(MusicPath + sequence.Music) : null;
		var music = musicObject != null ? musicObject.GetComponent<MUMusic>() : null;
		// If the stage asset, the parsed sequence, the music prefab or its MUMusic is missing,
		// setup ends early but still calls completion, and nothing is hooked.
		if (music == null)
		{
			Debug.LogError("no stage data: " + stageName);
			completion?.Invoke();
			return;
		}

		foreach (ElementType type in Enum.GetValues(typeof(ElementType)))
		{
			// Registers one prefab per element type, loaded from a path named after the enum
			// value; a missing prefab is registered as null.
			_elementManager.AddPrefab(type.ToString(), Resources.Load<GameObject>(ElementPath + type));
		}
		if (_startData != null && _startData.performerId != MUChara.ID.Unknown)
		{
			_actor.appearances = MUGameManager.instance.ownUserData.GetActorAppearances(_startData.performerId);
		}
		_actor.speed = sequence.Scale.x;
		// Hooked before Build so that every element it creates adds to the full score and gets its
		// handlers.
		_sectionController.onCreateElement += OnCreateElement;
		_sectionController.Setup(sequence, music, _elementManager);
		_sectionController.Build();

		_audio.SetAcb(music.acb);
		_musicLength = _audio.GetLength(0);
		var se = Resources.Load<TextAsset>(SEPath);
		if (se != null)
		{
			_audioSE.SetAcb(se);
		}

		_playData.onChanged += UpdateInfo;
		_actionButtons.onPress += OnPress;
		// Inactive buttons are included too, so each one's release is heard.
		foreach (var button in _actionButtons.GetComponentsInChildren<MUActionButton>(true))
		{
			button.onUp += OnUp;
		}
		_ui.onPause += OnPause;

		progress?.Invoke(1.0f);
		completion?.Invoke();
	}

	public override void StartScene()
	{
		base.StartScene();
		_ui.ResetInfo();
		_musicTime.Reset();
		_musicTime.StartMusic(_musicLength);
		_audio.Play(0, false);
		_isPlaying = true;
	}

	void Update()
	{
		if (!_isPlaying || !s_timeObject.enabled)
		{
			return;
		}
		// For example, 10 seconds of music at speed 4 puts the runner at x 40.
		_musicTime.Update(Time.time, _audio.time);
		_actor.Run(_musicTime.time * _actor.speed, deltaTime);
		// This ends the live once, because Finish clears _isPlaying.
		if (_musicTime.time >= _musicLength)
		{
			Finish();
		}
	}

	void OnCreateElement(MUACStageElement element)
	{
		var hold = element as MUACSOMarkHold;
		var mark = element as MUACSOMark;
		if (hold != null)
		{
			hold.onHoldMark += OnHitMark;
			hold.onReleaseMark += OnHitMark;
			// A hold counts as two Perfects, 2000, since both its hold and release marks feed
			// OnHitMark. Plain marks add 1000, and ropes and types from Swing on add 1000 as one
			// object.
			_fullScore += MUACPlayData.MarkPoints[MUNotesHitLevel.Perfect] * 2;
		}
		else if (mark != null)
		{
			mark.onHit += OnHitMark;
			_fullScore += MUACPlayData.MarkPoints[MUNotesHitLevel.Perfect];
		}
		else if (element is MUACSORope || element.elementType >= ElementType.Swing)
		{
			_fullScore += MUACPlayData.MarkPoints[MUNotesHitLevel.Perfect];
		}
		element.onRelease += OnReleaseElement;
	}

	void OnReleaseElement(MUACStageElement element)
	{
		element.onRelease -= OnReleaseElement;
		// Only holds need unhooking here, because a released mark clears its own onHit.
		var hold = element as MUACSOMarkHold;
		if (hold != null)
		{
			hold.onHoldMark -= OnHitMark;
			hold.onReleaseMark -= OnHitMark;
		}
	}

	void OnHitMark(ElementType type, MUActSlot slot, MUActAttr attr, MUACSOMark mark, MUNotesHitLevel hitLevel)
	{
		_playData.AddMark(hitLevel);
	}

	/// <summary>
	/// A coin adds to the coins; anything else counts as a mark of hitLevel, and a success
	/// enables the named layer ahead.
	/// </summary>
	public void CaptureObject(ElementType type, MUNotesHitLevel hitLevel, int successLayer = -1)
	{
		// Coins only add to the coin count and never enable a layer.
		if (type == ElementType.Ovation)
		{
			_playData.AddCoin();
			return;
		}
		_playData.AddMark(hitLevel);
		// Only a hit better than Miss with a layer of 0 or more enables it, from the runner's
		// current position.
		if (hitLevel > MUNotesHitLevel.Miss && successLayer >= 0)
		{
			_sectionController.EnableLayer(successLayer, _actor.rhythmPosition);
		}
	}

	public void CaptureMagicalBox(MagicalBoxRareLevel rareLevel)
	{
		_playData.AddMagicalBox((int)rareLevel);
	}

	public void PlaySEHolding(int hitLevel)
	{
		if (_audioSE.isValid)
		{
			// The cue name carries the hit level, so level 2 plays se_holding_2.
			_audioSE.Play(string.Format("se_holding_{0}", hitLevel), true);
		}
	}

	public void StopSEHolding()
	{
		if (_audioSE.isValid)
		{
			_audioSE.Stop();
		}
	}

	void OnPress(MUActAttr attr)
	{
		if (_isPlaying && s_timeObject.enabled)
		{
			// Remembered because button-up carries no attribute, and Release must judge the same
			// one that was pressed.
			_pressedAttr = attr;
			_actor.Press(attr);
		}
	}

	void OnUp()
	{
		if (_isPlaying && s_timeObject.enabled)
		{
			_actor.Release(_pressedAttr);
		}
	}

	void UpdateInfo(MUACPlayData playData)
	{
		_ui.SetScore(playData.score);
		_ui.uiComboCount.SetCount(playData.combo);
		_ui.SetCoinCount(playData.coinCount);
		foreach (MagicalBoxRareLevel level in Enum.GetValues(typeof(MagicalBoxRareLevel)))
		{
			_ui.SetMagicalBoxCount(level, playData.GetMagicalBoxCount((int)level));
		}

		// The ratio is score over full score, clamped to 0 to 1, or 0 when there is no full score,
		// and the rank is capped at 3. For example, 0.8 gives rank 2 and gauge (0.8 - 0.7) / (0.9
		// - 0.7) = 0.5, and 1.0 gives rank 3 and gauge 1.
		var ratio = _fullScore > 0 ? Mathf.Clamp01((float)playData.score / _fullScore) : 0.0f;
		var rank = 0;
		while (rank < RankRatios.Length - 2 && ratio >= RankRatios[rank + 1])
		{
			rank++;
		}
		_ui.SetScoreGauge(rank, (ratio - RankRatios[rank]) / (RankRatios[rank + 1] - RankRatios[rank]));
	}

	void OnPause()
	{
		if (!_isPlaying || !s_timeObject.enabled)
		{
			return;
		}
		// Disabling the shared clock stops Update and input until Resume; quitting goes to GoBack
		// instead.
		s_timeObject.enabled = false;
		_audio.Pause();
		MUDialogs.Show("一時停止", "ライブを中断しますか？", GoBack, "中断する", Resume, "再開する");
	}

	/// <summary>
	/// The clock anchors to the music again, so the paused time is left out.
	/// </summary>
	void Resume()
	{
		_audio.Resume();
		_musicTime.Reset();
		_musicTime.StartMusic(_musicLength);
		s_timeObject.enabled = true;
	}

	void Finish()
	{
		// Cleared first, so Update and input stop while the result dialog is up.
		_isPlaying = false;
		_audio.Stop();
		StopSEHolding();
		MUDialogs.Show("ライブ終了",
			string.Format("{0}SCORE {1}\nMAX COMBO {2}\nPERFECT {3} / EXCELLENT {4} / GOOD {5} / MISS {6}",
				_startData != null && !string.IsNullOrEmpty(_startData.stageDisplayName) ? _startData.stageDisplayName + "\n" : string.Empty,
				MUScore.GetDisplayString(_playData.score),
				_playData.maxCombo,
				_playData.GetHitCount(MUNotesHitLevel.Perfect),
				_playData.GetHitCount(MUNotesHitLevel.Excellent),
				_playData.GetHitCount(MUNotesHitLevel.Good),
				_playData.GetHitCount(MUNotesHitLevel.Miss)),
			GoBack,
			"OK");
	}

	void GoBack()
	{
		// GoBack serves both the pause and the result dialogs, so it clears _isPlaying and stops
		// the audio again for the pause path.
		_isPlaying = false;
		_audio.Stop();
		_sectionController.Cleanup();
		MUGameManager.instance.GoBackToPrevScene();
	}
}
