// Tests of the action part: hit levels, score and combo, the music clock, the rhythm offset, the action buttons, stage data building the stage, judging taps against marks, and the show run as the player runs it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PRITALIX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Weltavan.ActionPart.Stage;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A story scene root for the show test: no BGM, no login.</summary>
public class ActionPartTestStory : MUScene
{
	public override string bgmName => null;

	public override bool needInit => false;
}

public class ActionPartTests : GameRun
{
	// Hit levels

	[Theory]
	[InlineData(0.7f, MUNotesHitLevel.Perfect)]
	[InlineData(0.5f, MUNotesHitLevel.Excellent)]
	[InlineData(0.3f, MUNotesHitLevel.Good)]
	[InlineData(0.29f, MUNotesHitLevel.Miss)]
	public void HitLevelFollowsTheAccuracyWindows(float accuracy, int level)
	{
		// 0.3 still gives Good while 0.29 gives Miss, so the Good window's lower edge lies between
		// them.
		Assert.Equal(level, (int)new MUNotesHitLevel(accuracy));
	}

	// Score and combo

	[Fact]
	public void MarksAddPointsWithAComboBonusAndAMissBreaksTheCombo()
	{
		var playData = new MUACPlayData();
		var marks = new List<int>();
		playData.onGetMark += level => marks.Add(level);
		// The combo counts the mark being added, so the bonus percent is one less than the combo:
		// the third mark, a Good at combo 3, earns 300 × 1.02 = 306.
		foreach (int level in new[] { MUNotesHitLevel.Perfect, MUNotesHitLevel.Perfect, MUNotesHitLevel.Good, MUNotesHitLevel.Miss, MUNotesHitLevel.Excellent })
			playData.AddMark(level);

		// 1000, 1000 +1%, 300 +2%, 0, 700
		Assert.Equal(1000 + 1010 + 306 + 700, playData.score);
		// The Miss resets the combo to 0, so the Excellent after it starts again at 1, while
		// maxCombo keeps the 3 reached before.
		Assert.Equal(1, playData.combo);
		Assert.Equal(3, playData.maxCombo);
		// onGetMark passes each level's int value: Perfect, Excellent, Good and Miss are 3, 2, 1
		// and 0.
		Assert.Equal(new[] { 3, 3, 1, 0, 2 }, marks);
		Assert.Equal(2, playData.GetHitCount(MUNotesHitLevel.Perfect));
		Assert.Equal(1, playData.GetHitCount(MUNotesHitLevel.Miss));
		// The display string groups thousands with a comma, so 3016 shows as 3,016.
		Assert.Equal("3,016", MUScore.GetDisplayString(playData.score));
	}

	[Fact]
	public void ComboBonusStopsAtHalfAndPickupsAddTheirOwnPoints()
	{
		var playData = new MUACPlayData();
		var changes = 0;
		playData.onChanged += p => changes++;
		for (int i = 0; i < 60; i++)
			playData.AddMark(MUNotesHitLevel.Perfect);
		Assert.Equal(60, playData.combo);
		int score = playData.score;
		// By the rule above, the 61st Perfect would earn 60%; the cap at half makes it 1000 × 1.5
		// = 1500.
		playData.AddMark(MUNotesHitLevel.Perfect);
		Assert.Equal(1500, playData.score - score);

		score = playData.score;
		playData.AddCoin();
		playData.AddMagicalBox(2);
		// A mark with a default-constructed level adds no points and, unlike a Miss, leaves the
		// combo at 61.
		playData.AddMark(new MUNotesHitLevel());
		Assert.Equal(MUACPlayData.CoinPoint + MUACPlayData.MagicalBoxPoint * 3, playData.score - score);
		Assert.Equal(1, playData.coinCount);
		Assert.Equal(1, playData.GetMagicalBoxCount(2));
		Assert.Equal(61, playData.combo);
		// 61 marks, a coin, a box and the default-level mark make 64 calls, yet only 63 onChanged
		// events are expected.
		Assert.Equal(63, changes);
	}

	// The music clock

	[Fact]
	public void MusicClockAnchorsOnTheFirstPlayedFrameAndFollowsTheFrames()
	{
		var audio = new GameObject("audio").AddComponent<MUCRIAudioBGM>();
		Assert.True(audio.SetAcb(Resources.Load<TextAsset>("ActionPart/Music/music_001")));
		// GetLength(0) reports 18 s, the length that normalizeTime is measured against below.
		Assert.Equal(18.0f, audio.GetLength(0));

		var clock = new MUMusicTime();
		// An update before StartMusic leaves time at 0, and so does an update right after it while
		// the audio has not played.
		clock.Update(Time.time, 0.0f);
		Assert.Equal(0.0f, clock.time);
		clock.Reset();
		clock.StartMusic(audio.GetLength(0));
		clock.Update(Time.time, audio.time);
		Assert.Equal(0.0f, clock.time);

		audio.Play(0, false);
		// At the host's 60 frames per second, 120 frames are 2 s of playback, and the clock
		// matches audio.time to two decimals.
		for (int i = 0; i < 120; i++)
		{
			Host.RunFrame();
			clock.Update(Time.time, audio.time);
		}
		Assert.Equal(2.0f, clock.time, 2);
		Assert.Equal(audio.time, clock.time, 2);
		Assert.Equal(2.0f / 18.0f, clock.normalizeTime, 2);

		// A second StartMusic re-anchors the clock: the updates below pass made-up audio times of
		// 0.5 and then 1.0, and time follows the last one.
		clock.StartMusic(10.0f);
		Host.RunFrames(30);
		clock.Update(Time.time, 0.5f);
		Host.RunFrames(30);
		clock.Update(Time.time, 1.0f);
		Assert.Equal(1.0f, clock.time, 3);
		// The expected 19 equals the 18 s given to the first StartMusic plus the 1.0 s now
		// reached.
		Assert.Equal(19.0f, clock.totalTime, 3);
	}

	[Fact]
	public void MusicClockLeavesAPauseOutWhenItAnchorsAgain()
	{
		var audio = new GameObject("audio").AddComponent<MUCRIAudioBGM>();
		audio.SetAcb(Resources.Load<TextAsset>("ActionPart/Music/music_001"));
		var clock = new MUMusicTime();
		clock.Reset();
		clock.StartMusic(18.0f);
		audio.Play(0, false);
		Action<int> run = frames => {
			for (int i = 0; i < frames; i++)
			{
				Host.RunFrame();
				clock.Update(Time.time, audio.time);
			}
		};
		run(60);
		Assert.Equal(1.0f, clock.time, 2);

		audio.Pause();
		Host.RunFrames(60);
		audio.Resume();
		// Game time runs 3 s across the pause, but after Reset and StartMusic, 60 more played
		// frames give 2.0, as audio.time does.
		clock.Reset();
		clock.StartMusic(18.0f);
		run(60);
		Assert.Equal(2.0f, clock.time, 2);
		Assert.Equal(audio.time, clock.time, 2);
	}

	// The action buttons

	[Fact]
	public void ActionButtonsReportThePressedColourAndTheUp()
	{
		var buttons = new GameObject("buttons").AddComponent<MUActionButtons>();
		var pressed = new List<MUActAttr>();
		buttons.onPress += pressed.Add;
		var red = Host.Find("_red").GetComponent<MUActionButton>();
		var ups = 0;
		red.onUp += () => ups++;

		// A tap through the host reports the red press and raises its up once; InvokeClick reports
		// other colours, None included, in call order.
		Assert.StartsWith("tapped", Host.Tap("_red"));
		Assert.Equal(1, ups);
		buttons.InvokeClick(MUActAttr.Green);
		buttons.InvokeClick(MUActAttr.None);
		Assert.Equal(new[] { MUActAttr.Red, MUActAttr.Green, MUActAttr.None }, pressed);
		Assert.True(Host.Find("_green").transform.Find("_pressed").gameObject.activeSelf);
		// The green button's _pressed child shows right after its click and is hidden again after
		// 0.25 s.
		Host.RunSeconds(0.25f);
		Assert.False(Host.Find("_green").transform.Find("_pressed").gameObject.activeSelf);
	}

	// Stage data

	const string StageJson = @"{
		""music"": ""music_001"", ""scale"": [8, 0.5], ""layers"": [""bonus""],
		""steps"": [
			{""section"": ""intro"", ""layers"": [
				{""rows"": [
					{""row"": [{""type"": [""Rhythm""]}, {""type"": [""Floor""], ""y"": 2, ""values"": [""2""]}]},
					{""row"": [{""type"": [""Action""], ""y"": 2, ""values"": [""Red""]}]},
					{""row"": [{""type"": [""Hold""], ""values"": [""Green"", ""2"", ""2""]}]},
					{""row"": [{""type"": [""Unknown""]}]}
				]},
				{""name"": ""bonus"", ""disabled"": true, ""rows"": [
					{""row"": [{""type"": [""Jump""]}]},
					{""row"": [{""type"": [""Slope""], ""values"": [""4"", ""1""]}]}
				]}
			]},
			{""section"": ""A"", ""layers"": [
				{""name"": ""bonus"", ""disabled"": true, ""rows"": [{""row"": [{""type"": [""Rhythm""]}]}]}
			]},
			{""section"": ""nowhere"", ""layers"": [{""rows"": [{""row"": [{""type"": [""Rhythm""]}]}]}]}
		]}";

	/// <summary>
	/// Loads a prefab for every ElementType value, None included, from ActionPart/Element by the
	/// enum name; Setup takes the parsed sequence, the music and the prefabs before Build makes the
	/// elements.
	/// </summary>
	static SectionController BuildStage(string json, out SequenceData sequence)
	{
		var elementManager = new ElementManager();
		foreach (ElementType type in Enum.GetValues(typeof(ElementType)))
			elementManager.AddPrefab(type.ToString(), Resources.Load<GameObject>("ActionPart/Element/" + type));
		sequence = JWData.CreateWithJsonString<SequenceData>(json);
		var music = Resources.Load<GameObject>("ActionPart/Music/music_001").GetComponent<MUMusic>();
		var stage = new GameObject("stage").AddComponent<SectionController>();
		stage.Setup(sequence, music, elementManager);
		stage.Build();
		return stage;
	}

	/// <summary>
	/// Invariant culture keeps the decimal point a dot, and 0.## drops trailing zeros, so a mark at
	/// (8, 1.4) reads "Rhythm 8,1.4".
	/// </summary>
	static string Describe(MUACStageElement e) => string.Format(CultureInfo.InvariantCulture, "{0} {1:0.##},{2:0.##}", e.elementType, e.transform.position.x, e.transform.position.y);

	[Fact]
	public void StageDataBuildsItsElementsAlongTheMusicSections()
	{
		var stage = BuildStage(StageJson, out SequenceData sequence);

		Assert.Equal(new Vector2(8, 0.5f), sequence.Scale);
		Assert.Equal(1, sequence.namedLayerCount);
		Assert.Equal(0, sequence.GetLayerIndex("bonus"));
		Assert.Equal("bonus", sequence.Steps[0].Layers[1].Name);
		Assert.True(sequence.Steps[0].Layers[1].Disabled);
		// Sections start every 4 s from 1 s; each is 4 s long and holds 2 bars.
		Assert.Equal(new[] { 1.0f, 5.0f, 9.0f, 13.0f, 17.0f }, stage.musicSections.Select(s => s.startTime));
		Assert.Equal(4.0f, stage.musicSections[0].Length);
		Assert.Equal(2, stage.musicSections[0].BarCount);
		// Build yields only the four intro elements: the Unknown row and the "nowhere" step, which
		// matches no music section, add none.
		Assert.Null(sequence.Steps[2].MusicSection);

		// intro starts at 1 s, 8 per second: x 8 to 40, four cells of 8; marks stand 1.4 above
		// their y, and y is scaled by 0.5.
		Assert.Equal(new[] { "Rhythm 8,1.4", "Floor 8,1", "Action 16,2.4", "Hold 24,1.4" }, stage.elements.Select(Describe));
		// The hold spans 16 units, so its ActionRelease stands at 24 + 16 = 40.
		var hold = (MUACSOMarkHold)stage.elements.Last();
		Assert.Equal(16.0f, hold.length);
		Assert.Equal(new[] { "Action 24,1.4", "ActionRelease 40,2.4" }, stage.GetComponentsInChildren<MUACSOMark>().Where(m => m.transform.parent == stage.transform && !(m is MUACSORhythm) && m.transform.position.x >= 24).Select(Describe));
		Assert.Equal(2, stage.GetComponentsInChildren<MUACStageElement>().Count(e => e.elementType == ElementType.None && e.transform.parent.GetComponent<MUACSOFloor>() != null));

		// With 30, only section A's Rhythm at x 40 is added; the call with 0 then adds the intro's
		// Jump and Slope as well, without making that Rhythm twice.
		stage.EnableLayer(sequence.GetLayerIndex("bonus"), 30.0f);
		Assert.Equal(new[] { "Rhythm 40,1.4" }, stage.elements.Skip(4).Select(Describe));
		stage.EnableLayer(sequence.GetLayerIndex("bonus"), 0.0f);
		Assert.Equal(new[] { "Rhythm 40,1.4", "Jump 8,1.4", "Slope 24,0" }, stage.elements.Skip(4).Select(Describe));
	}

	// Judging

	static (MUACActorController actor, List<string> hits) Runner()
	{
		var actor = new GameObject("runner").AddComponent<MUACActorController>();
		// A speed of 8 matches the stage scale of 8 units a second, so x is music seconds × 8.
		actor.speed = 8.0f;
		return (actor, new List<string>());
	}

	static MUACSOMark Mark(ElementType type, float x, List<string> hits, MUActAttr attr = MUActAttr.None)
	{
		// Init stands the mark at x at the 1.4 height that stage marks get; each hit is logged as
		// type, slot and level int, such as "Rhythm Center 3".
		var mark = Object.Instantiate(Resources.Load<GameObject>("ActionPart/Element/" + type)).GetComponent<MUACSOMark>();
		mark.Init(x, 1.4f, attr);
		mark.onHit += (type, slot, a, m, level) => hits.Add(type + " " + slot + " " + (int)level);
		return mark;
	}

	/// <summary>
	/// A Rhythm mark tapped 0.21 s late is a miss in the Unknown slot, and one tapped 0.21 s early
	/// records nothing; a 0.08 offset makes an on-time tap count as 0.08 s early, which is
	/// Excellent (2); a Jump tapped 0.15 s late is missed and the actor does not jump.
	/// </summary>
	[Theory]
	[InlineData(ElementType.Rhythm, 0.0f, 0.0f, "Rhythm Center 3", 0)]
	[InlineData(ElementType.Rhythm, 0.21f, 0.0f, "Rhythm Unknown 0", 0)]
	[InlineData(ElementType.Rhythm, -0.21f, 0.0f, null, 0)]
	[InlineData(ElementType.Rhythm, 0.0f, 0.08f, "Rhythm Center 2", 0)]
	[InlineData(ElementType.Jump, 0.0f, 0.0f, "Jump Center 3", 1)]
	[InlineData(ElementType.Jump, 0.15f, 0.0f, "Jump Center 0", 0)]
	public void ATapIsJudgedByItsTimeFromTheMarkLessTheRhythmOffset(ElementType type, float late, float offset, string hit, int jumps)
	{
		var (actor, hits) = Runner();
		var jumped = 0;
		actor.onJumped += () => jumped++;
		MUACConfig.RhythmOffset.value = offset;
		Mark(type, 8.0f, hits);
		// late becomes distance at 8 units a second: 0.21 s late puts the runner at 8 + 1.68 =
		// 9.68.
		actor.Run(8.0f + late * 8.0f, 0.0f);
		actor.Press(MUActAttr.None);
		// A second press adds no hit in any case, so a judged mark takes no further taps.
		actor.Press(MUActAttr.None);
		Assert.Equal(hit == null ? new string[0] : new[] { hit }, hits);
		Assert.Equal(jumps, jumped);
	}

	[Fact]
	public void ColourMarksTakeTheirButtonAndPassedMarksAreMissed()
	{
		var (actor, hits) = Runner();
		Mark(ElementType.Action, 8.0f, hits, MUActAttr.Red);
		Mark(ElementType.Action, 8.0f, hits, MUActAttr.Green);
		Mark(ElementType.Rhythm, 12.0f, hits);
		actor.Run(8.0f, 0.0f);
		// Yellow matches neither colour mark and records nothing; Green takes only the green mark,
		// reported in the Right slot.
		actor.Press(MUActAttr.Yellow);
		actor.Press(MUActAttr.Green);
		Assert.Equal(new[] { "Action Right 3" }, hits);
		// At 9.7 the runner is 1.7 units, 0.2125 s, past the red mark, which is then reported
		// missed with no press.
		actor.Run(9.7f, 0.0f);
		Assert.Equal(new[] { "Action Right 3", "Action Unknown 0" }, hits);
		actor.Run(13.7f, 0.0f);
		Assert.Equal("Rhythm Unknown 0", hits.Last());
	}

	// The show, run as the player runs it

	/// <summary>The taps of a perfect play of stage_011, in music seconds: button name, and the up time of a hold.</summary>
	static readonly (float time, string button, float up)[] PerfectPlay =
	{
		(1.0f, "_main", 0), (2.0f, "_main", 0), (2.5f, "_red", 0), (4.0f, "_green", 0), (4.5f, "_main", 0),
		(5.0f, "_yellow", 6.0f), (6.5f, "_main", 0), (8.5f, "_main", 0), (10.0f, "_main", 0), (11.0f, "_main", 0),
		(11.5f, "_red", 0), (12.0f, "_main", 0), (12.5f, "_main", 0), (13.0f, "_main", 0), (14.0f, "_yellow", 0),
		(15.0f, "_main", 0), (16.0f, "_green", 0),
	};

	/// <summary>
	/// Starts the show from a story scene as its start button does, presses each button on the
	/// first frame at or after its time plus late (holding a hold's button until its up time),
	/// and returns the result dialog's lines.
	/// </summary>
	private List<string> PlayShow(float late)
	{
		Host.RegisterScene("StoryRegular", typeof(ActionPartTestStory));
		Load("StoryRegular");
		var start = new MUACStartData { stageName = "stage_011", stageDisplayName = "はじまりの歌", difficulty = MUStageDifficulty.Type.Easy, performerId = MUChara.ID.Waon };
		MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, start, MUSceneTransitionType.ActionPart);
		RunUntil(() => MUACScene.instance != null && MUACScene.instance.isPlaying, 30f);

		var scene = MUACScene.instance;
		// The performer in the start data becomes the actor's charaId.
		Assert.Equal((int)MUChara.ID.Waon, scene.actor.charaId);
		var taps = new List<(float time, string button, float up)>(PerfectPlay);
		var ups = new List<(float time, string button)>();
		// The half-frame slack lets a tap fire on a frame whose music time is up to 1/120 s short
		// of it: with late 0.09, a tap at 1.0 fires once music time reaches about 1.0817.
		const float halfFrame = 0.5f / 60f;
		while (scene.isPlaying)
		{
			Host.RunFrame();
			float t = scene.musicTime.time - late + halfFrame;
			// FindAll returns a new list, so removing from taps inside this loop is allowed.
			foreach (var tap in taps.FindAll(p => p.time <= t))
			{
				taps.Remove(tap);
				var button = Host.Find(tap.button).GetComponent<MUActionButton>();
				// A hold is pressed with InvokePress and released with InvokeUp once t reaches its
				// up time; other taps go through the host.
				if (tap.up > 0)
				{
					button.InvokePress();
					ups.Add((tap.up, tap.button));
				}
				else
					Assert.StartsWith("tapped", Host.Tap(tap.button));
			}
			foreach (var up in ups.FindAll(p => p.time <= t))
			{
				ups.Remove(up);
				Host.Find(up.button).GetComponent<MUActionButton>().InvokeUp();
			}
		}
		Assert.Empty(taps);
		RunUntil(() => Screen().Any(line => line.Contains("SCORE")), 30f);
		return Screen();
	}

	[Theory]
	[InlineData(0.0f, 0.0f, 22810, "PERFECT 19 / EXCELLENT 0 / GOOD 0 / MISS 0")]
	[InlineData(0.09f, 0.0f, 16927, "PERFECT 1 / EXCELLENT 18 / GOOD 0 / MISS 0")]
	[InlineData(0.09f, 0.09f, 22810, "PERFECT 19 / EXCELLENT 0 / GOOD 0 / MISS 0")]
	public void AShowScoresEveryMarkTheRopeAndTheCoinsByTheTapsLessTheRhythmOffsetThenGoesBack(float late, float offset, int score, string levels)
	{
		StartServer();
		ReturningPlayer();
		// The 0.09 offset in the third case cancels the 0.09 s late taps, giving the same 22,810
		// as on-time play; without it, 18 of the 19 marks drop to Excellent and the score to
		// 16,927.
		MUACConfig.RhythmOffset.value = offset;
		var screen = PlayShow(late);
		// The expected result line joins its parts with a written backslash-n rather than line
		// breaks, and groups the score's thousands.
		Assert.Contains(screen, line => line.EndsWith(": はじまりの歌\\nSCORE " + score.ToString("N0", CultureInfo.InvariantCulture) + "\\nMAX COMBO 19\\n" + levels));
		// The in-play score label pads to seven digits, so 22810 reads 0022810.
		Assert.Contains("ActionPart/_ui/_textScore: " + score.ToString("0000000"), screen);
		Assert.Contains("ActionPart/_ui/_textCoinCount: 6", screen);
		Assert.Contains("ActionPart/_ui/_textMagicalBoxCount2: 1", screen);
		Assert.Contains("ActionPart/_ui/_uiComboCount/_count: 19", screen);

		// OK on the result dialog leads back to the story scene, and the action scene's instance
		// is cleared.
		Tap("OK");
		RunUntil(() => SceneManager.GetActiveScene().name == "StoryRegular" && !MUGameManager.instance.isTransitioningScene);
		Assert.Null(MUACScene.instance);
	}
}
