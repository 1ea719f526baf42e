// Tests of the novel player: the scenario format's rules (command keys, the preload scan, speakers, narration, labels, choices, an unknown speaker, a missing script), the tutorial story, a numbered story and the debug ADV player run as the player runs them with the server stand-in in-process, and the sample and test scenes started by class name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdvTests : GameRun
{
	private const string Window = "AdventurePart/Manager/TalkWindow/";

	/// <summary>
	/// Each test gets a scenario folder under the test data's Resources, registered with the host
	/// so that scripts written by Open load by name, and a started server whose login bonus is
	/// turned off before any player logs in.
	/// </summary>
	public AdvTests()
	{
		Directory.CreateDirectory(Path.Combine(_data, "Resources", "scenario"));
		Host.AddResourceFolder(Path.Combine(_data, "Resources"));
		StartServer();
		_server.loginBonus = false;
	}

	/// <summary>Waits until the player waits for a tap, taps empty space as a player does to go on, and lets the next entry play.</summary>
	private void Next(float seconds = 2f)
	{
		// The story scene has PRIVITRAManager and the debug scene has PRIVITRADebugManager.
		// Casting the first to MonoBehaviour gives both sides of ?? one type, so one helper serves
		// both players.
		MonoBehaviour player = (MonoBehaviour)GameObject.FindObjectOfType<PRIVITRAManager>() ?? GameObject.FindObjectOfType<PRIVITRADebugManager>();
		// _isWork is private, so it is read by reflection. The loop below waits until it turns
		// false, which is when the current entry has finished and the player waits for a tap.
		FieldInfo working = player.GetType().GetField("_isWork", BindingFlags.Instance | BindingFlags.NonPublic);
		RunUntil(() => !(bool)working.GetValue(player));
		// Tapping Main Camera hits no option button, so the tap only advances the story.
		Tap("Main Camera");
		// Most calls keep the two-second default so that the next entry has played before the test
		// looks at the screen. Next(0f) returns at once, for a test that then polls for a
		// short-lived mark itself.
		Host.RunSeconds(seconds);
	}

	/// <summary>Logs in a player, then opens the novel player from the game's own ChangeScene with a story of the given name, written from the lines when given.</summary>
	private void Open(MUCharacterStoryManager.SetupData data, params string[] script)
	{
		// With no lines nothing is written, so the story must already exist under storyValue, as
		// the tutorial and the numbered story do. Lines are joined with "\n" and end with one.
		if (script.Length > 0)
			File.WriteAllText(Path.Combine(_data, "Resources", "scenario", data.storyValue + ".txt"), string.Join("\n", script) + "\n");
		ReturningPlayer();
		Load("Title");
		ChangeScene(MUSceneID.AdventurePart, data);
	}

	/// <summary>
	/// Setup for an unnumbered story: character 1, the given script name and an empty novelNo,
	/// unlike the numbered story below, which passes "101".
	/// </summary>
	private static MUCharacterStoryManager.SetupData Story(string name) => new MUCharacterStoryManager.SetupData { characterID = 1, storyValue = name, novelNo = string.Empty, name = "テスト" };

	/// <summary>
	/// Keeps only the screen lines under the log's Content object and cuts each one after the first
	/// ": ". For example, "AdventurePart/Manager/Log/Content/X: abc" gives "abc". The list is empty
	/// while the log is closed.
	/// </summary>
	private List<string> LogEntries() => Screen().Where(l => l.StartsWith("AdventurePart/Manager/Log/Content/")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToList();

	private PRIVITRAAudioManager Audio() => GameObject.FindObjectOfType<PRIVITRAAudioManager>();

	// Rules: the command keys and the preload scan

	[Fact]
	public void CommandsReadTheirKeysAndThePreloadScanFindsTheAssets()
	{
		// Keys are read before "=", and spaces around it are trimmed, so "pos = left" gives
		// "left". An unknown key is passed over. isWait comes out true and isNext false without
		// being set.
		var cd = BriviTia.CharData.CreateCharData(new List<string> { "fakeName=？？？", "pos = left", "voice=nao_0001＆Nao_0002", "talkSpeed=0.5", "isDummy=true", "unknown=1" }, 0.03f);
		Assert.Equal(("？？？", "left", 0.5f, true, true, false), (cd.fakeName, cd.pos, cd.talkSpeed, cd.isDummy, cd.isWait, cd.isNext));
		// The voice value is split on the full-width ＆, and case is kept.
		Assert.Equal(new[] { "nao_0001", "Nao_0002" }, cd.voiceList);

		// select and root are both split on "|", giving the choice texts and their jump labels in
		// the same order.
		var mw = BriviTia.ModalWindowData.CreateModalWindowData(new List<string> { "select=はい|いいえ", "root=yes|no" });
		Assert.Equal(new[] { "はい", "いいえ" }, mw.selectList);
		Assert.Equal(new[] { "yes", "no" }, mw.rootList);
		// A pair written with ":" instead of "=" is not read, so no choices come out.
		Assert.Empty(BriviTia.ModalWindowData.CreateModalWindowData(new List<string> { "select:はい|いいえ" }).selectList);

		// Key names match in any case (NAME, FadeSpeed). type=fade gives FADE, and isDeleteChara
		// is true without being set.
		var bg = BriviTia.BackGroundData.CreateBackGroundData(new List<string> { "NAME=bg_0001", "type=fade", "FadeSpeed=0.5", "place=教室" }, null);
		Assert.Equal(("bg_0001", BriviTia.BackGroundData.FADE_TYPE.FADE, 0.5f, "教室", true), (bg.bgName, bg.type, bg.fadeSpeed, bg.place, bg.isDeleteChara));
		Assert.Equal(BriviTia.BackGroundData.FADE_TYPE.CROSS_FADE, BriviTia.BackGroundData.CreateBackGroundData(new List<string> { "type=crossfade" }, null).type);
		// repeat is read as an int. The delay "x" does not parse, so delay stays 0.
		var se = BriviTia.SEData.CreateSEData(new List<string> { "name=se_door", "repeat=2", "delay=x" });
		Assert.Equal(("se_door", 2, 0f, false, true), (se.seName, se.repeat, se.delay, se.isWait, se.isNext));

		// The scan reads the shipped sample script, split into lines as the player splits them.
		List<string> sample = File.ReadAllText(FindUp("src/Resources/scenario/st0100010.txt")).Split('\n').ToList();
		ADBundleData need = PRIVITRAReadNeedBandleData.ReadResourcesBundleData(sample);
		// The lists are sorted ordinally because the scan's order is not checked. Each expected
		// array names every asset once, so a duplicate or a missed asset fails.
		Assert.Equal(new[] { "bgm_adv01", "se_door" }, need.soundList.OrderBy(s => s, StringComparer.Ordinal));
		Assert.Equal(new[] { "bg_0000", "bg_0001" }, need.backgroundList.OrderBy(s => s, StringComparer.Ordinal));
		Assert.Equal(new[] { "nao_0001", "waon_0001", "waon_0002" }, need.voiceList.OrderBy(s => s, StringComparer.Ordinal));
	}

	// Rules: how script lines play

	[Fact]
	public void LinesPlayAsNarrationAndSpeechWhileCommentsAndLabelsAreSkipped()
	{
		// The script has a comment, narration, an unused label, a speaker with fakeName, a speaker
		// with a name image, an unknown speaker, and a speaker line ending in "\r". Blank lines
		// end each entry, and =end ends the story.
		Open(Story("advtest_lines"),
			"// a comment",
			"放課後の教室。",
			"",
			"*unused",
			"@蜜目　凪緒, fakeName=？？？",
			"こんにちは。",
			"またね。",
			"",
			"@狛守　和音",
			"一緒に帰ろう。",
			"",
			"@謎の人",
			"だれ？",
			"",
			"@建神　百\r",
			"またあした。\r",
			"",
			"=end");
		// The comment line and the label are skipped, so the first entry shown is the narration,
		// with no name label.
		Assert.Equal("放課後の教室。\\n", Shown(Window + "Text"));
		Assert.Null(Shown(Window + "NameLabel"));

		Next();
		Assert.Equal("こんにちは。\\nまたね。", Shown(Window + "Text"));
		// fakeName replaces the name in the label, while the portrait still comes from the real
		// speaker.
		Assert.Equal("？？？", Shown(Window + "NameLabel"));
		Assert.Equal("<nao_00100/kihon>", Shown("AdventurePart/Manager/Characters/蜜目　凪緒"));

		Next();
		Assert.Equal("一緒に帰ろう。\\n", Shown(Window + "Text"));
		// This speaker is shown by a name image rather than by the text label.
		Assert.Equal("<name_waon>", Shown(Window + "NameImage"));
		Tap("Log");
		Call("LogOption");
		// Each log entry is the name followed by the lines. The first speaker is logged under its
		// fakeName, and narration is logged with an empty name.
		Assert.Equal(new[] { "\\n放課後の教室。\\n\\n", "\\n？？？\\nこんにちは。\\nまたね。\\n", "\\n狛守　和音\\n一緒に帰ろう。\\n\\n" }, LogEntries());
		Call("OnPushCloseButton");
		Assert.Empty(_errors);

		Next();
		// The unknown speaker has no portrait. The second tap shows that play goes on past it.
		Next(); // a speaker with no portrait does not stop the story
		// The portrait is still found when the speaker line ends in "\r", so the story plays with
		// "\r\n" line endings.
		Assert.Equal("<momo_00100/kihon>", Shown("AdventurePart/Manager/Characters/建神　百")); // lines ending in "\r\n"
		Next();
		Assert.Empty(_errors);
		// After =end the game asks the server for Home.
		RunUntil(() => Requested("Home"));
	}

	[Fact]
	public void AChoiceJumpsToItsLabel()
	{
		// The choice offers 右 and 左 with labels right and left. The right branch ends in jumplabel
		// so that it passes over the left branch.
		Open(Story("advtest_choice"),
			"=modalwindow, select=右|左, root=right|left",
			"*right",
			"右へ進んだ。",
			"",
			"=jumplabel, label=end",
			"*left",
			"左へ進んだ。",
			"",
			"*end",
			"おしまい。");
		Assert.True(Shows("右") && Shows("左"));
		// A PlayerPrefs key named after a choice's text is set only once that choice is taken.
		Assert.False(PlayerPrefs.HasKey("右"));

		Call("OnPush", "右");
		RunUntil(() => Shown(Window + "Text") == "右へ進んだ。\\n");
		// Taking a choice removes the other one from the screen.
		Assert.False(Shows("左"));
		Assert.True(PlayerPrefs.HasKey("右"));

		Next();
		// jumplabel moves past the left branch straight to おしまい.
		RunUntil(() => Shown(Window + "Text") == "おしまい。\\n", 5f);
		Assert.Empty(_errors);
	}

	[Fact]
	public void AMissingScriptEndsTheStory()
	{
		Open(Story("advtest_first"), "こんにちは。");
		// The second script was never written. Asking the running player for it logs an error that
		// names its path and opens the 通信エラー dialog, whose button leads back to the title.
		MUGameManager.instance.ChangeScene(MUSceneID.AdventurePart, Story("advtest_missing"));
		RunUntil(() => Shows("通信エラー"));
		Assert.Contains(_errors, e => e.Contains("scenario/advtest_missing"));
		Tap("タイトルヘ戻る");
		// The title counts as reached only once it is the last scene loaded and no transition is
		// still running.
		RunUntil(() => _scenes.Last() == "Title" && !MUGameManager.instance.isTransitioningScene);
	}

	// Jobs

	[Fact]
	public void TheTutorialStoryPlaysToItsEndThenGoesToTheMissions()
	{
		var data = new MUCharacterStoryManager.SetupData();
		// SetTutorialData fills the setup, and Open writes no script, so the tutorial's own file
		// plays.
		data.SetTutorialData();
		Open(data);
		RunUntil(() => Shows("放課後の教室。窓から夕日が差し込んでいる。\\n"));
		Assert.Equal("<bg_0001>", Shown("AdventurePart/Manager/BackGround/Main"));
		Assert.Equal("教室", Shown("AdventurePart/Manager/OtherInfo/placeLabel/Text"));
		// The first entry starts the BGM, which is still playing, and the door sound effect.
		Assert.Equal(("bgm_adv01", true, "se_door"), (Audio().bgm.CurrentAudioSource.clip.name, Audio().bgm.CurrentAudioSource.isPlaying, Audio().se.clip.name));

		// Next(0f) returns at once, so the "♪" mark can be caught while the voiced line is still
		// being shown. It is gone once the line is complete.
		Next(0f);
		RunUntil(() => Shows("♪"), 1f);
		Assert.Equal("<nao_00100/kihon>", Shown("AdventurePart/Manager/Characters/蜜目　凪緒"));
		RunUntil(() => Shows("こんにちは。<b>今日</b>はいい天気ね。\\n"), 5f);
		Assert.False(Shows("♪"));
		Assert.Equal("nao_0001", Audio().voice.clip.name);
		Next();
		Assert.Equal("<waon_00100/kihon>", Shown("AdventurePart/Manager/Characters/狛守　和音"));
		Next();
		Assert.True(Shows("一緒に帰る") && Shows("先に帰る"));

		Call("OnPush", "一緒に帰る");
		RunUntil(() => Shows("ええ、行きましょう。\\n"));
		Assert.Equal("<nao_00100/egao>", Shown("AdventurePart/Manager/Characters/蜜目　凪緒"));
		Next();
		RunUntil(() => Requested("Mission"));
		// On leaving for Mission, either the audio manager is gone or its BGM has stopped.
		Assert.False(Audio() != null && Audio().bgm.CurrentAudioSource.isPlaying);
	}

	[Fact]
	public void ANumberedStoryLogsFastForwardsSkipsAndShowsItsFirstReward()
	{
		// novelNo "101" makes this a numbered story. Opening it tracks a single Start event.
		Open(new MUCharacterStoryManager.SetupData { characterID = 1, storyValue = "st0100010", novelNo = "101", name = "第1話 はじまり" });
		RunUntil(() => Shows("放課後の教室。窓から夕日が差し込んでいる。\\n"));
		Assert.Equal(new[] { "AdventurePart/Start" }, MetapsAnalyticsScript.trackedEvents);

		Tap("Fast");
		Call("FastOption");
		// Fast forward plays through to the choice within five seconds.
		RunUntil(() => Shows("一緒に帰る"), 5f);
		Tap("Log");
		Call("LogOption");
		Assert.Contains("\\n狛守　和音\\n凪緒ちゃん、待って！\\n一緒に帰ろう？\\n", LogEntries());
		Call("OnPushCloseButton");
		// Closing the log clears its entries and turns the Log option off.
		Assert.Empty(LogEntries());
		Assert.Equal("(off)", Shown("AdventurePart/Manager/Options/Log"));

		Call("SkipOption");
		// The skip prompt names the speaker and the story title set in the setup.
		Assert.True(Shows("建神　百\\n\\n「第1話 はじまり」\\n\\nこのストーリーをスキップしますか？\\n"));
		Tap("はい");
		// Skipping still grants the first reward and tracks a Skip event after Start.
		RunUntil(() => Shows("初回報酬"));
		Assert.True(Shows("タカラット"));
		Assert.Equal(new[] { "AdventurePart/Start", "AdventurePart/Skip" }, MetapsAnalyticsScript.trackedEvents);
		// Finishing novel 101 again returns no reward, so the first reward is given once.
		Assert.Null(Call("Novel/Finish", new JsonObject { ["novelNo"] = 101 })["data"]["reward"]);
		Tap("閉じる");
		RunUntil(() => Requested("Home"));
	}

	[Fact]
	public void TheDebugPlayerListsTheScriptsPlaysOneAndReturnsToTheList()
	{
		Load("DebugADVPart");
		// The debug scene lists each script by name. Tapping one and pressing OnPushADVScript
		// plays it in place of the list.
		Assert.True(Shows("st0100010"));

		Tap("st0100010");
		Call("OnPushADVScript");
		RunUntil(() => Shows("放課後の教室。窓から夕日が差し込んでいる。\\n"));
		Assert.False(Shows("st0100010"));
		// The first call opens the error log, which has no entries, and the second closes it.
		Call("ErrorLogOption");
		Assert.DoesNotContain(Screen(), l => l.StartsWith("DebugADVPart/ErrorLog/Content/"));
		Call("ErrorLogOption");

		// Up to five taps until the choice appears, since the number of entries before it is not
		// fixed here.
		for (int i = 0; i < 5 && !Shows("先に帰る"); i++)
			Next();
		Assert.True(Shows("一緒に帰る") && Shows("先に帰る"));
		Call("OnPush", "先に帰る");
		RunUntil(() => Shows("ごめんなさい、今日は用事があるの。\\n"));
		Next();
		// At the end of the script the debug scene loads again, giving a second DebugADVPart
		// entry, and the list returns.
		RunUntil(() => _scenes.Count(s => s == "DebugADVPart") == 2);
		Host.RunSeconds(1f);
		Assert.True(Shows("st0100010"));
		Assert.Empty(_errors);
	}

	// The sample and test scenes

	[Fact]
	public void TheSampleAndTestScenesStartByClassNameWithoutErrors()
	{
		// The screen of each scene is kept, so that the checks after the loop can look at any of
		// them.
		var shown = new Dictionary<string, List<string>>();
		foreach (string name in new[] { "MUDTestScene", "MenuTest", "TestTalk", "UUTestAssetBundle", "TestTouchPosition", "Particle", "DrawLines", "SampleInfo",
			"MUMainMenu", "MUSDCharacter", "MUBaseScene", "ButtonLog", "MUKeyEvent", "UIMoveController", "UIMoveControllerPointer", "UICutinButton", "BGController",
			"MUDGenPrefab", "TweenView", "Example01Scene", "Example02Scene", "Example03Scene", "MyScrollViewScene", "UUUICarouselPager", "MUIcon", "MUActorViewer", "MUUIMainMenuManager" })
		{
			// A scene that is not registered yet is registered under its class name and then
			// loaded.
			Assert.True(Host.IsSceneRegistered(name) || Host.RegisterScene(name, name), name);
			SceneManager.LoadScene(name);
			Host.RunSeconds(2f);
			shown[name] = Screen();
			if (name == "TestTouchPosition")
			{
				Tap("TestTouchPosition");
				// A tap on the scene spawns exactly one particle clone under it.
				Assert.Single(GameObject.FindObjectOfType<TestTouchPosition>().GetComponentsInChildren<Transform>(), t => t.name == "_particlePrefab(Clone)");
			}
			if (name == "MUMainMenu")
			{
				// The character image shown names which MUSDCharacter is on screen, and the window
				// text must come from that character's talkList.
				MUSDCharacter speaker = GameObject.FindObjectsOfType<MUSDCharacter>().Single(c => Shown("MUMainMenu/Character") == "<" + c.charID + "_normal>");
				Assert.Contains(Shown("MUMainMenu/Window/_text"), speaker.talkList);
			}
			if (name == "Example02Scene" || name == "Example03Scene")
			{
				Tap("Cell 2");
				Tap("Cell 4");
				// After cells 2 and 4 are tapped, the screen lists Cell 2 through Cell 6: Range(2,
				// 5) gives five numbers from 2.
				Assert.Equal(Enumerable.Range(2, 5).Select(i => "Cell " + i), Screen().Select(l => l.Substring(l.IndexOf(": ") + 2)));
			}
			if (name == "MUKeyEvent" || name == "MenuTest" || name == "MUActorViewer")
			{
				int down = 0;
				// ?. is used because only some of these three scenes may hold a MUKeyEvent.
				GameObject.FindObjectOfType<MUKeyEvent>()?.onDown.AddListener(() => down++);
				foreach (string key in new[] { "Return", "Space", "Period" })
				{
					Assert.StartsWith("pressed", Host.Key(key));
					Host.RunSeconds(0.5f);
				}
				// Across the three keys, onDown fires once in the MUKeyEvent scene and never in
				// the other two.
				Assert.Equal(name == "MUKeyEvent" ? 1 : 0, down);
				if (name == "MUActorViewer")
					Assert.Equal((1, MUActor.MotionID.ActLeft), (GameObject.FindObjectOfType<MUActorViewer>().actor.appearance.chara, GameObject.FindObjectOfType<MUActorViewer>().motion));
			}
			if (name == "MUUIMainMenuManager")
			{
				// The 会話テスト button on the main menu loads MenuTest.
				Call("OnPush", "会話テスト");
				RunUntil(() => _scenes.Last() == "MenuTest");
			}
			// Errors are checked after each scene, and the message names that scene.
			Assert.True(_errors.Count == 0, name + ": " + string.Join("\n", _errors));
		}
		Assert.Contains("MenuTest/Window/_text: あああああああ", shown["MenuTest"]);
		Assert.Contains("TestTalk/_modalWindowRange/hoge/Text: hoge", shown["TestTalk"]);
		Assert.Contains("UUTestAssetBundle/_progressText: 1.000", shown["UUTestAssetBundle"]);
		Assert.Contains(shown["UUTestAssetBundle"], l => l.StartsWith("UUTestAssetBundle/_resultText: " + _server.baseUrl + "files/debug/upload/voice/voi_001_0001 "));
		Assert.Contains("SampleInfo: [http://itween.pixelplacement.com]", shown["SampleInfo"]);
		// "anger" is logged exactly three times across all the scenes.
		Assert.Equal(3, _log.Count(l => l == "anger"));
		Assert.Equal(new[] { "Example01Scene/ScrollView/Slot2/message: Cell 0", "Example01Scene/ScrollView/Slot3/message: Cell 1" }, shown["Example01Scene"]);
		Assert.Contains("MyScrollViewScene/ScrollView/Slot4/message: Cell 2", shown["MyScrollViewScene"]);
		Assert.Contains("MUUIMainMenuManager/Characters/SD/momo: <momo>", shown["MUUIMainMenuManager"]);
		Assert.Contains("TweenView/_easeName: linear", shown["TweenView"]);
	}
}
