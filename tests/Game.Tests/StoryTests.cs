// Tests of the story screens (regular, rehearsal, event and the event top), the waiting room, the trade and the character story, run as the player runs them with the server stand-in in-process; then rules where a branch could break.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Stands in for the novel player and the action part in these tests: keeps the data a scene is opened with.</summary>
public class StoryTestScene : MUScene
{
	/// <summary>
	/// Holds the data of the last SetupScene call. It is static because the game creates the scene
	/// object itself, and the test can reach the data only through the class.
	/// </summary>
	public static object s_data;

	public override string bgmName => null;

	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		// The data is recorded, then passed on unchanged with both callbacks, so loading and
		// completion stay with the base scene.
		s_data = data;
		base.SetupScene(data, progress, completion);
	}
}

public class StoryTests : GameRun
{
	public StoryTests()
	{
		Host.RegisterScene("AdventurePart", typeof(StoryTestScene));
		Host.RegisterScene("ActionPart", typeof(StoryTestScene));
		// xUnit builds a new instance for each test, but a static field outlives it. Clearing it
		// here stops one test's recorded data from satisfying the next test's wait.
		StoryTestScene.s_data = null;
	}

	/// <summary>A copy of the server's data changed by edit (file name → its JSON), on this device; its folder.</summary>
	private string ServerData(Action<Dictionary<string, JsonNode>> edit)
	{
		// CreateDirectory returns the folder even if it already exists, so a second call rewrites
		// the same files.
		string dir = Directory.CreateDirectory(Path.Combine(_data, "server")).FullName;
		// Every .json file next to misc.json is parsed and keyed by its name without the
		// extension, so items.json is edited through data["items"].
		var files = Directory.GetFiles(Path.GetDirectoryName(FindUp("stubs/GameServer/data/misc.json")), "*.json").ToDictionary(f => Path.GetFileNameWithoutExtension(f), f => JsonNode.Parse(File.ReadAllText(f)));
		// The edit changes only the parsed nodes in memory. The stub folder is read but never
		// written.
		edit(files);
		// Unchanged files are written too, so the returned folder is a complete data set for
		// StartServer.
		foreach (var file in files)
			File.WriteAllText(Path.Combine(dir, file.Key + ".json"), file.Value.ToJsonString());
		return dir;
	}

	/// <summary>Logs in a player who has finished the tutorial (on the server as it is unless already started), then opens the scene from the game's own ChangeScene.</summary>
	private void Open(MUSceneID scene, object data = null)
	{
		// A test that calls StartServer(ServerData(...)) first keeps its edited server. Otherwise
		// the default data is used.
		if (_server == null)
			StartServer();
		// The flag is cleared before ReturningPlayer logs in, so it is already set for that login.
		_server.loginBonus = false;
		ReturningPlayer();
		Load("Title");
		ChangeScene(scene, data);
	}

	/// <summary>From the story scene's music to its cast selection.</summary>
	private void SelectCast(string scene)
	{
		Call("OnPushSelectMusic");
		// After the cast label appears, one more second of host time runs before the caller reads
		// the cast screen.
		RunUntil(() => Shown(scene + "/_uiCanvas/_sceneLabel") == "<label_selectcast>");
		Host.RunSeconds(1f);
	}

	/// <summary>Confirms the show, the confirmation showing the text, and starts it.</summary>
	private void StartShow(string shown = "公演確認")
	{
		Call("OnPushSelectCastButton");
		// With the default argument, both checks look for the title. A caller's text, such as
		// "チケット 5 → 4", makes the wait also require that line in the dialog.
		RunUntil(() => Shows("公演確認") && Shows(shown));
		Tap("公演スタート");
	}

	/// <summary>The data the action part was opened with, once it has.</summary>
	private MUACStartData ShowStarted()
	{
		// The cast below works only because the constructor maps ActionPart to StoryTestScene. A
		// wrong data type throws InvalidCastException.
		RunUntil(() => MUGameManager.instance.currentScene == MUSceneID.ActionPart);
		return (MUACStartData)StoryTestScene.s_data;
	}

	/// <summary>The data the novel player was opened with, once it has.</summary>
	private MUCharacterStoryManager.SetupData NovelStarted()
	{
		RunUntil(() => MUGameManager.instance.currentScene == MUSceneID.AdventurePart);
		return (MUCharacterStoryManager.SetupData)StoryTestScene.s_data;
	}

	private int Have(int itemId)
	{
		// -1 marks "no answer yet", since real counts are zero or more. The callback overwrites it
		// and RunUntil pumps until it does.
		int have = -1;
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.MakeCostume.ItemData((api, response) =>
			have = PRITALIX.JWData.Create<MUItemDataList>(response.data).itemList.First(i => i.id == itemId).have));
		RunUntil(() => have >= 0);
		return have;
	}

	[Fact]
	public void TradeExchangesWithAQuantityAndRefusesWhatTheMedalsCannotPay()
	{
		Open(MUSceneID.Trade);
		// Medals start at 30.
		Assert.Equal("30", Shown("Trade/_havemedal"));
		Assert.True(Shows("布") && Shows("ブーストドリンク"));

		Tap("ブーストドリンク");
		Call("OnSelectedItem");
		RunUntil(() => Shows("アイテム交換確認"));
		// The count starts at 1, so two increments reach 3. The medals after reach 0, which means
		// each drink costs 10: 30 − 3×10 = 0.
		Call("UpdateCount", "1");
		Call("UpdateCount", "1");
		Assert.Equal("3", Shown("Trade/_dialogroot/MUContentDialog(Clone)/Window/Content/MUDCTradeConfirmation(Clone)/_currentSelect"));
		Assert.Equal("0", Shown("Trade/_dialogroot/MUContentDialog(Clone)/Window/Content/MUDCTradeConfirmation(Clone)/_medalafter"));
		// At 3 no medals remain, so this increment is refused. If it had raised the count to 4,
		// the decrement would give 3 rather than the 2 checked below.
		Call("UpdateCount", "1");
		Call("UpdateCount", "-1");
		Assert.Equal("2", Shown("Trade/_dialogroot/MUContentDialog(Clone)/Window/Content/MUDCTradeConfirmation(Clone)/_currentSelect"));
		Tap("交換する");
		RunUntil(() => Shows("交換完了"));
		Tap("閉じる");
		// Trading 2 drinks leaves 30 − 2×10 = 10 medals.
		RunUntil(() => Shown("Trade/_havemedal") == "10");
		Assert.Equal(3, Have(31));
		// Item 4's count equals the 10 medals shown.
		Assert.Equal(10, Have(4));

		Call("OnPressCharactorTabBurron", "Momo");
		Call("OnPressTabButton", "Music");
		RunUntil(() => Shows("楽曲「はじまりの歌」"));
		// This song costs 20 medals, more than the 10 left. Its row is disabled, dimmed to half
		// alpha, and shows the price in red.
		Button row = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.text == "楽曲「はじまりの歌」").GetComponentInParent<Button>();
		Assert.False(row.interactable);
		Assert.Equal(0.5f, row.GetComponent<CanvasGroup>().alpha);
		Assert.Equal("<color=red>20</color>個", row.GetComponentsInChildren<Text>().First(t => t.name == "_itemvalue").text);
	}

	[Fact]
	public void TradeOpensForAUserWithNoMedalItem()
	{
		// The first entry of the items list is removed before the server starts. The trade screen
		// must still open, showing 0.
		StartServer(ServerData(data => data["items"]["items"].AsArray().RemoveAt(0)));
		Open(MUSceneID.Trade);
		Assert.Equal("0", Shown("Trade/_havemedal"));
	}

	[Fact]
	public void EventTopShowsTheStoriesAndRewardsAndOpensAStoryInTheNovelPlayer()
	{
		Open(MUSceneID.StoryEventTop);
		Assert.Equal("響のステージ", Shown("StoryEventTop/_eventName"));
		Assert.True(Shows("響のステージ 前編") && Shows("響のステージ 後編"));
		Assert.True(Shows("イベントポイント100で解放"));
		Assert.Equal("アルストロメリア", Shown("StoryEventTop/_pointReward/_itemName"));
		Assert.Equal("ステージドレス", Shown("StoryEventTop/_rankingReward/_itemName"));

		// The second part is locked behind 100 event points. Tapping it leaves the scene unchanged
		// after a second.
		Tap("響のステージ 後編");
		Host.RunSeconds(1f);
		Assert.Equal(MUSceneID.StoryEventTop, MUGameManager.instance.currentScene);

		Tap("響のステージ 前編");
		var setup = NovelStarted();
		// Event stories open the novel player with character 0 and novel number 901.
		Assert.Equal(0, setup.characterID);
		Assert.Equal("event_001", setup.storyValue);
		Assert.Equal("901", setup.novelNo);
		Assert.Equal("響のステージ 前編", setup.name);
	}

	[Fact]
	public void CharacterStoryListsTheActorsStoriesAndOpensOneInTheNovelPlayer()
	{
		Open(MUSceneID.CharacterStory, new MUCharacterStoryManager.SetupData { characterID = 1 });
		Assert.True(Shows("第1話 はじまり"));
		Assert.True(Shows("人気度2以上でストーリー解放"));

		Tap("第1話 はじまり");
		// The tap only selects the row; this call on the list view controller opens it.
		Call("OnSelectedListItem", "_listViewController");
		var setup = NovelStarted();
		Assert.Equal(1, setup.characterID);
		Assert.Equal("momo_001", setup.storyValue);
		Assert.Equal("第1話 はじまり", setup.name);
		Assert.False(setup.isTutorial);
	}

	[Fact]
	public void StoryRegularPicksSingerAndPerformerShowsMissionsAndStartsTheShowWithTickets()
	{
		Open(MUSceneID.StoryRegular);
		Assert.True(Shows("はじまりの歌 EASY") && Shows("水のワルツ NORMAL"));
		Assert.Equal("紗曲 なな瀬", Shown("StoryRegular/_topMenuCanvas/_singerName"));
		// Choosing NORMAL changes the singer shown. The test then returns to EASY, the difficulty
		// the show below starts with.
		Tap("水のワルツ NORMAL");
		Assert.Equal("NORMAL", Shown("StoryRegular/_topMenuCanvas/_musicUnit/_difficulty"));
		Assert.Equal("幻芭 ゆら", Shown("StoryRegular/_topMenuCanvas/_singerName"));
		Tap("はじまりの歌 EASY");

		Call("OnPushSelectSingerActor");
		RunUntil(() => Shows("シンガー選択"));
		Tap("黒憧 ましろ");
		Tap("決定");
		Host.RunSeconds(1f);
		Assert.Equal("黒憧 ましろ", Shown("StoryRegular/_topMenuCanvas/_singerName"));
		// The stage photo follows the singer: singer 4 gives stage_013, which the show's start
		// data repeats.
		Assert.Equal("<stage_013>", Shown("StoryRegular/_topMenuCanvas/_musicUnit/_stagePhoto"));
		Host.RunSeconds(1f);

		SelectCast("StoryRegular");
		Assert.Equal("建神 百", Shown("StoryRegular/_selectCastCanvas/_performerName"));
		Assert.Equal("ステージ仲間 ケン", Shown("StoryRegular/_selectCastCanvas/_singerName"));
		Assert.Equal("112", Shown("StoryRegular/_selectCastCanvas/_rhythm"));

		Call("OnPushSelectCastActor");
		RunUntil(() => Shows("パフォーマー選択"));
		Host.RunSeconds(1f);
		// The right arrow moves off the default performer, so the chosen name must differ from 建神
		// 百.
		Call("OnPushRightArrow");
		Host.RunSeconds(1f);
		Tap("決定");
		Host.RunSeconds(1f);
		string performer = Shown("StoryRegular/_selectCastCanvas/_performerName");
		Assert.NotEqual("建神 百", performer);

		Call("OnPushShowStatusDetailButton");
		RunUntil(() => Shows("ステータス詳細"));
		Assert.Equal(performer, Shown("StoryRegular/_uiCanvas/_uiMenu/MUContentDialog(Clone)/Window/Content/MUSelectPerformanceStatusDetailDialogContent(Clone)/_performerName"));
		Tap("閉じる");
		Host.RunSeconds(1f);

		Call("OnPushMusicMission");
		// The mission dialog gets a longer 30-second wait. Collecting its reward leaves item 11 at
		// 7.
		RunUntil(() => Shows("達成報酬獲得"), 30f);
		Assert.True(Shows("50コンボ以上達成") && Shows("1回プレイ"));
		Assert.Equal(7, Have(11));
		Tap("閉じる");
		Host.RunSeconds(1f);
		Tap("閉じる");
		Host.RunSeconds(1f);

		// The confirmation must show the ticket going from 5 to 4.
		StartShow("チケット 5 → 4");
		var start = ShowStarted();
		Assert.Equal(1, start.repertoireId);
		Assert.Equal(MUStageDifficulty.Type.Easy, start.difficulty);
		Assert.Equal("はじまりの歌", start.stageDisplayName);
		Assert.Equal(4, start.singerId);
		Assert.Equal("stage_013", start.stageName);
		Assert.Equal("ステージ仲間 ケン", start.singerOwnerName);
		Assert.Equal(performer, MUChara.Infos.GetName((int)start.performerId));
	}

	[Fact]
	public void StoryRehearsalAndEventReachTheStartOfAShowWithTheirSingers()
	{
		Open(MUSceneID.StoryRehearsal);
		Assert.True(Shows("はじまりの歌 EASY") && Shows("水のワルツ NORMAL"));
		// Rehearsal shows no singer name, and its show starts with singer 0 on stage_011.
		Assert.Null(Shown("StoryRehearsal/_topMenuCanvas/_singerName"));
		SelectCast("StoryRehearsal");
		Assert.Equal("建神 百", Shown("StoryRehearsal/_selectCastCanvas/_performerName"));
		StartShow();
		var rehearsal = ShowStarted();
		Assert.Equal(3, rehearsal.repertoireId);
		Assert.Equal(0, rehearsal.singerId);
		Assert.Equal("stage_011", rehearsal.stageName);

		ChangeScene(MUSceneID.StoryEvent);
		Assert.True(Shows("響くメロディ EASY"));
		Assert.Equal("立歌 響", Shown("StoryEvent/_topMenuCanvas/_singerName"));
		Call("OnPushBoostItem");
		RunUntil(() => Shows("イベントブースト確認"));
		Assert.True(Shows("ブーストドリンク ×1  イベントポイントが増える"));
		Tap("閉じる");
		Host.RunSeconds(1f);

		// OnPushEarlyUpdateActor is called before the cast screen. Afterwards the event singer is
		// still 15, both on screen and in MUStoryEventActor.
		Call("OnPushEarlyUpdateActor");
		SelectCast("StoryEvent");
		Assert.Equal("立歌 響", Shown("StoryEvent/_selectCastCanvas/_singerName"));
		Assert.Equal(15, UnityEngine.Object.FindObjectOfType<MUStoryEventActor>().GetSingerId());
		StartShow();
		var show = ShowStarted();
		Assert.Equal(5, show.repertoireId);
		Assert.Equal(15, show.singerId);
		Assert.Equal(1, show.eventRenditionId);
		// The event show carries its rendition id 1 and marks the singer as an NPC.
		Assert.Equal(MUSinger.Type.Npc, show.singerType);
	}

	[Fact]
	public void WaitingRoomPlaysVoicesAndMusicAndChangesTheCast()
	{
		Open(MUSceneID.WaitingRoom);
		Assert.Equal(2, UnityEngine.Object.FindObjectOfType<MUWaitingRoom3D>().GetActorId());
		Call("OnPushPlayVoice");
		Host.RunSeconds(2f);
		Assert.True(Shows("ごきげんよう") && Shows("おつかれさま"));
		// While the voice list is open, no Buttons/Voice object exists.
		Assert.Null(Host.Find("Buttons/Voice"));
		Call("OnPush", "ごきげんよう");
		Host.RunSeconds(1.5f);
		Assert.True(MUGameManager.instance.PlayVoicePlaying());
		// The voice lasts 3 seconds. After 1.5 seconds the clock reads 00:01/00:03, and 3 seconds
		// later the stop icon is gone.
		Assert.True(Shows("<icon_stop>") && Shows("00:01/00:03"));
		Host.RunSeconds(3f);
		Assert.False(Shows("<icon_stop>"));

		Call("OnPushReturn");
		Host.RunSeconds(2f);
		Call("OnPushPlayMusic");
		Host.RunSeconds(2f);
		Assert.True(Shows("月夜のセレナーデ"));
		// Pushing the same song three times checks play, then stop, then play again.
		Call("OnPush", "月夜のセレナーデ");
		Host.RunSeconds(1f);
		Assert.Equal("music_003", MUGameManager.instance.audioBGM.clip.name);
		Assert.True(MUGameManager.instance.audioBGM.isPlaying);
		Call("OnPush", "月夜のセレナーデ");
		Host.RunSeconds(1f);
		Assert.False(MUGameManager.instance.audioBGM.isPlaying);
		Call("OnPush", "月夜のセレナーデ");
		Host.RunSeconds(1f);
		Assert.True(MUGameManager.instance.audioBGM.isPlaying && Shows("<icon_stop>"));
		Call("OnPushClearButton");
		Host.RunSeconds(2f);

		Call("OnPushChangeCast");
		RunUntil(() => Shows("キャラ選択"));
		Host.RunSeconds(1f);
		Assert.True(Shows("建神 百") && Shows("<wr_cast_waon>"));
		// The cast list includes some actors and leaves out 布袋 はつ飛. Choosing 狛守 和音 turns actor 2
		// into 6, and the voice list then changes.
		Assert.False(Shows("布袋 はつ飛"));
		Tap("狛守 和音");
		Call("OnPushCast", "_lvc");
		Tap("決定");
		Host.RunSeconds(5f);
		Assert.Equal(6, UnityEngine.Object.FindObjectOfType<MUWaitingRoom3D>().GetActorId());
		Call("OnPushPlayVoice");
		Host.RunSeconds(2f);
		Assert.True(Shows("こんにちは"));
		Assert.False(Shows("ごきげんよう"));
	}

	[Fact]
	public void ShowsAreRefusedWithoutTicketsAndEventsOutsideTheirPeriod()
	{
		StartServer(ServerData(data =>
		{
			// Zero tickets and an event end date in the past drive the refusals below.
			data["misc"]["start"]["ticket"] = 0;
			data["stories"]["eventRendition"]["endDate"] = "2021-01-01 00:00:00";
		}));
		Open(MUSceneID.StoryRegular);
		StartShow();
		RunUntil(() => Shows("チケット不足"));
		Tap("チケット購入へ");
		RunUntil(() => Shows("チケットショップ"));
		Assert.True(Shows("チケット 1枚  タカラット×5"));
		// The ticket shop opens over the current screen; the scene stays StoryRegular.
		Assert.Equal(MUSceneID.StoryRegular, MUGameManager.instance.currentScene);

		MUGameManager.instance.ChangeScene(MUSceneID.StoryEvent);
		RunUntil(() => Shows("イベント開催期間外"));
		Host.RunSeconds(1f);
		// The period notice must appear exactly once, counted over screen lines ending in ":
		// イベント開催期間外".
		Assert.Single(Screen(), line => line.EndsWith(": イベント開催期間外"));
		Assert.False(Shows("響くメロディ EASY"));

		MUGameManager.instance.ChangeScene(MUSceneID.StoryEventTop);
		RunUntil(() => MUGameManager.instance.currentScene == MUSceneID.StoryEventTop && Shows("イベント開催期間外"));
		Assert.False(Shows("響のステージ 前編"));
	}

	[Fact]
	public void RepertoiresReadTheirSingersPerformersStagesAndTheLastPlay()
	{
		var data = PRITALIX.JWData.CreateWithJsonString<MUSelectPerformanceJWData.RepertoireListData>(
			"{\"repertoireList\": [{\"repertoireId\": 1, \"starAttr\": \"mizu\", \"singerList\": \"3,4\", \"performerList\": [1, 2], \"music\": {\"title\": \"曲\", \"stageList\": [{\"difficulty\": \"normal\", \"cost\": 2, \"stageResource\": [{\"singerId\": 3, \"resourceId\": \"stage_1\"}]}]}}, {\"repertoireId\": 2, \"singerList\": \"\"}],"
			+ " \"logData\": {\"repertoireId\": 2, \"performerId\": 6, \"singerId\": 0}}");
		var first = data.repertoireList[0];
		// singerList arrives as the string "3,4" and is split into ints. performerList arrives as
		// a JSON array.
		Assert.Equal(new List<int> { 3, 4 }, first.GetSingerList());
		Assert.Equal(new List<int> { 1, 2 }, first.GetPerformerList());
		Assert.Equal(MUStarAttr.Mizu, first.starAttr);
		Assert.Equal(MUStageDifficulty.Type.Normal, first.music.stageList[0].difficulty);
		Assert.Equal("stage_1", first.music.stageList[0].stageResourceList[0].resourceId);
		// An empty singerList string and a missing performerList both read as empty lists.
		Assert.Empty(data.repertoireList[1].GetSingerList());
		Assert.Empty(data.repertoireList[1].GetPerformerList());
		Assert.Equal(6, data.logData.performerId);

		var npc = PRITALIX.JWData.CreateWithJsonString<MUSelectPerformanceJWData.PlayNPCSingerData>("{\"singerId\": 15, \"costumes\": [900913153], \"singerType\": \"npc\"}");
		// singerId arrives as the number 15 and is read as the string "15".
		Assert.Equal("15", npc.singerId);
		Assert.Equal(MUSinger.Type.Npc, npc.singerType);
	}

	[Fact]
	public void TradeRowsOfOneCharacterListSoldOutLastAndNeedTheirPriceAndStock()
	{
		var rows = new List<MUTradeData.ListItemInfo>();
		// Each tuple is (actor, price, stock, bought), and every row is marked against 30 medals.
		// 1/5 has sold its one item, 1/40 costs more than 30, and 6/5 belongs to another actor.
		foreach (var (actor, price, stock, bought) in new[] { (1, 5, 1, 1), (1, 10, 3, 0), (6, 5, 1, 0), (1, 40, 2, 0) })
		{
			var row = new MUTradeData.ListItemInfo { actorid = actor, itemvalue = price, itemcount = stock, buycount = bought, itemname = actor + "/" + price };
			row.SetTradeable(30);
			rows.Add(row);
		}
		// The arguments are 30 medals and actor 1, so actor 6's row is filtered out.
		var sorted = new GameObject("sort").AddComponent<MUTradeItemSortFilter>().GetSortFilterdItems(rows, 30, 1).Cast<MUTradeData.ListItemInfo>().ToList();
		// The sold-out 1/5 sorts last, after 1/40, even though 1/40 is unaffordable. Only 1/10 is
		// tradeable.
		Assert.Equal(new[] { "1/10", "1/40", "1/5" }, sorted.Select(r => r.itemname));
		Assert.Equal(new[] { true, false, false }, sorted.Select(r => r.istradeable));
	}
}
