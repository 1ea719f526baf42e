// Tests of what the action part's show rests on: hit levels, score and combo, the music clock, the rhythm offset setting and the action buttons.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ActionPartTests : IDisposable
{
	static ActionPartTests()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MU_DATA")))
			Environment.SetEnvironmentVariable("MU_DATA", Path.Combine(Path.GetTempPath(), "mu-actionpart-tests-" + Environment.ProcessId));
	}

	public ActionPartTests() => Host.Reset();

	public void Dispose() => Host.Reset();

	// Hit levels

	[Theory]
	[InlineData(1.0f, MUNotesHitLevel.Perfect)]
	[InlineData(0.7f, MUNotesHitLevel.Perfect)]
	[InlineData(0.69f, MUNotesHitLevel.Excellent)]
	[InlineData(0.5f, MUNotesHitLevel.Excellent)]
	[InlineData(0.49f, MUNotesHitLevel.Good)]
	[InlineData(0.3f, MUNotesHitLevel.Good)]
	[InlineData(0.29f, MUNotesHitLevel.Miss)]
	[InlineData(0.0f, MUNotesHitLevel.Miss)]
	public void HitLevelFollowsTheAccuracyWindows(float accuracy, int level)
	{
		Assert.Equal(level, (int)new MUNotesHitLevel(accuracy));
	}

	[Fact]
	public void HitLevelsCompareClampAndComeFromKeys()
	{
		Assert.Equal(MUNotesHitLevel.Invalid, (int)new MUNotesHitLevel());
		Assert.Equal(MUNotesHitLevel.Miss, (int)new MUNotesHitLevel(-1));
		Assert.Equal(MUNotesHitLevel.Perfect, (int)new MUNotesHitLevel(9));
		Assert.True(new MUNotesHitLevel(MUNotesHitLevel.Good) < MUNotesHitLevel.Excellent);
		Assert.True(new MUNotesHitLevel(MUNotesHitLevel.Good) == MUNotesHitLevel.Good);
		MUNotesHitLevel excellent = MUNotesHitLevel.Excellent;
		excellent--;
		Assert.Equal(MUNotesHitLevel.Good, (int)excellent);
		Assert.Equal(MUNotesHitLevel.Excellent, MUNotesHitLevelUtil.GetHitLevelFromKey("excellent"));
		Assert.Equal(MUNotesHitLevel.Invalid, MUNotesHitLevelUtil.GetHitLevelFromKey("bad"));
	}

	// Score and combo

	[Fact]
	public void MarksAddPointsWithAComboBonusAndAMissBreaksTheCombo()
	{
		var playData = new MUACPlayData();
		var marks = new List<int>();
		playData.onGetMark += level => marks.Add(level);
		foreach (int level in new[] { MUNotesHitLevel.Perfect, MUNotesHitLevel.Perfect, MUNotesHitLevel.Good, MUNotesHitLevel.Miss, MUNotesHitLevel.Excellent })
			playData.AddMark(level);

		// 1000, 1000 +1%, 300 +2%, 0, 700
		Assert.Equal(1000 + 1010 + 306 + 700, playData.score);
		Assert.Equal(1, playData.combo);
		Assert.Equal(3, playData.maxCombo);
		Assert.Equal(new[] { 3, 3, 1, 0, 2 }, marks);
		Assert.Equal(2, playData.GetHitCount(MUNotesHitLevel.Perfect));
		Assert.Equal(1, playData.GetHitCount(MUNotesHitLevel.Miss));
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
		playData.AddMark(MUNotesHitLevel.Perfect);
		Assert.Equal(1500, playData.score - score);

		score = playData.score;
		playData.AddCoin();
		playData.AddMagicalBox(2);
		playData.AddMark(new MUNotesHitLevel());
		Assert.Equal(MUACPlayData.CoinPoint + MUACPlayData.MagicalBoxPoint * 3, playData.score - score);
		Assert.Equal(1, playData.coinCount);
		Assert.Equal(1, playData.GetMagicalBoxCount(2));
		Assert.Equal(61, playData.combo);
		Assert.Equal(63, changes);
	}

	// The music clock

	[Fact]
	public void MusicClockAnchorsOnTheFirstPlayedFrameAndFollowsTheFrames()
	{
		var audio = new GameObject("audio").AddComponent<MUCRIAudioBGM>();
		Assert.True(audio.SetAcb(Resources.Load<TextAsset>("ActionPart/Music/music_001")));
		Assert.Equal(18.0f, audio.GetLength(0));

		var clock = new MUMusicTime();
		clock.Update(Time.time, 0.0f);
		Assert.Equal(0.0f, clock.time);
		clock.Reset();
		clock.StartMusic(audio.GetLength(0));
		clock.Update(Time.time, audio.time);
		Assert.Equal(0.0f, clock.time);

		audio.Play(0, false);
		for (int i = 0; i < 120; i++)
		{
			Host.RunFrame();
			clock.Update(Time.time, audio.time);
		}
		Assert.Equal(2.0f, clock.time, 2);
		Assert.Equal(audio.time, clock.time, 2);
		Assert.Equal(2.0f / 18.0f, clock.normalizeTime, 2);

		clock.StartMusic(10.0f);
		Host.RunFrames(30);
		clock.Update(Time.time, 0.5f);
		Host.RunFrames(30);
		clock.Update(Time.time, 1.0f);
		Assert.Equal(1.0f, clock.time, 3);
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
		clock.Reset();
		clock.StartMusic(18.0f);
		run(60);
		Assert.Equal(2.0f, clock.time, 2);
		Assert.Equal(audio.time, clock.time, 2);
	}

	// Settings and buttons

	[Fact]
	public void RhythmOffsetIsASecondsSettingThatApplySaves()
	{
		MUACConfig.Delete("RhythmOffset");
		var offset = new MUACConfig.FloatValue("RhythmOffset");
		Assert.Equal(0.0f, offset.value);
		MUACConfig.RhythmOffset.value = 0.12f;
		MUACConfig.RhythmOffset.Apply();
		Assert.Equal(0.12f, MUACConfig.ReadFloat("RhythmOffset"), 3);
		MUACConfig.RhythmOffset.value = 0.0f;
		MUACConfig.RhythmOffset.Apply();
	}

	[Fact]
	public void ActionButtonsReportThePressedColourAndTheUp()
	{
		var buttons = new GameObject("buttons").AddComponent<MUActionButtons>();
		var pressed = new List<MUActAttr>();
		buttons.onPress += pressed.Add;
		var red = Host.Find("_red").GetComponent<MUActionButton>();
		var ups = 0;
		red.onUp += () => ups++;

		Assert.StartsWith("tapped", Host.Tap("_red"));
		Assert.Equal(1, ups);
		buttons.InvokeClick(MUActAttr.Green);
		buttons.InvokeClick(MUActAttr.None);
		Assert.Equal(new[] { MUActAttr.Red, MUActAttr.Green, MUActAttr.None }, pressed);
		Assert.True(Host.Find("_green").transform.Find("_pressed").gameObject.activeSelf);
		Host.RunSeconds(0.25f);
		Assert.False(Host.Find("_green").transform.Find("_pressed").gameObject.activeSelf);
	}
}
