// Tests of the story screens (regular, rehearsal, event and the event top), the waiting room, the trade and the character story (issue 8), run as the player runs them with the server stand-in in-process; then rules where a branch could break.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Stands in for the novel player and the action part in these tests: keeps the data a scene is opened with.</summary>
public class StoryTestScene : MUScene
{
	public static object s_data;

	public override string bgmName => null;

	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		s_data = data;
		base.SetupScene(data, progress, completion);
	}
}

public class StoryTests : IDisposable
{
	private readonly string _data = Path.Combine(Path.GetTempPath(), "mu-story-tests-" + Guid.NewGuid().ToString("N"));
	private readonly List<string> _log = new List<string>();
	private readonly List<string> _scenes = new List<string>();
	private readonly GameServer.Server _server = new GameServer.Server();

	public StoryTests()
	{
		Environment.SetEnvironmentVariable("MU_DATA", _data);
		foreach (string field in new[] { "_internalFilesPath", "_internalCachePath", "_externalFilesPath", "_externalCachePath" })
			Static(typeof(PRITALIX.AndroidUtil), field, null);
		Static(typeof(MUDeviceId), "_id", null);
		Static(typeof(MUAssetBundleInfos), "s_latestIncludeNumber", -1);
		Host.Reset();
		Application.logMessageReceived += (text, stack, type) => _log.Add(text);
		SceneManager.sceneLoaded += (scene, mode) => _scenes.Add(scene.name);
		Host.RegisterScenes(File.ReadAllText(FindUp("stubs/Player/scenes.prefab")));
		Host.RegisterScene("AdventurePart", typeof(StoryTestScene));
		Host.RegisterScene("ActionPart", typeof(StoryTestScene));
		StoryTestScene.s_data = null;
		_server.Start(GameServer.Server.PortFromGameSetting());
		_server.loginBonus = false;
	}

	public void Dispose()
	{
		Host.Reset();
		_server.Stop();
		try { Directory.Delete(_data, true); } catch (IOException) { }
	}

	private static void Static(Type type, string name, object value) => type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, value);

	private static string FindUp(string relative, [CallerFilePath] string source = "")
	{
		for (DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(source)); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, relative)))
				return Path.Combine(dir.FullName, relative);
		throw new FileNotFoundException(relative);
	}

	private JsonNode Call(string api, JsonObject body)
	{
		body["deviceId"] = MUDeviceId.id;
		using (var http = new HttpClient())
			return JsonNode.Parse(http.PostAsync(_server.baseUrl + "api/method/" + api, new StringContent(body.ToJsonString(), Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result);
	}

	/// <summary>Logs in a player who has finished the tutorial, then opens the scene from the game's own ChangeScene.</summary>
	private void Open(MUSceneID scene, object data = null)
	{
		Assert.Equal(0, (int)Call("User/Create", new JsonObject { ["os"] = "android", ["name"] = "テスト", ["inviteCode"] = "" })["code"]);
		MUStorageParam<MUTutorialParam>.Write("Step", 2);
		SceneManager.LoadScene("Title");
		Host.RunFrame();
		MUGameManager.instance.ChangeScene(scene, data);
		RunUntil(() => MUGameManager.instance.currentScene == scene && !MUGameManager.instance.isTransitioningScene);
		Host.RunSeconds(1f);
	}

	private List<string> Screen() => Host.Screen();

	private bool Shows(string text) => Screen().Any(line => line.EndsWith(": " + text));

	private string Shown(string path) => Screen().Where(line => line.StartsWith(path + ": ")).Select(line => line.Substring(path.Length + 2)).FirstOrDefault();

	private void RunUntil(Func<bool> done, float seconds = 20f)
	{
		for (int frames = (int)(seconds * 60); frames > 0 && !done(); frames--)
			Host.RunFrame();
		Assert.True(done(), "not reached; the screen shows:\n" + string.Join("\n", Screen()) + "\nlog:\n" + string.Join("\n", _log.TakeLast(20)));
	}

	private void Tap(string name)
	{
		Assert.StartsWith("tapped", Host.Tap(name));
		Host.RunFrame();
	}

	private void Call(string method, string name = null)
	{
		Assert.NotEmpty(Host.Call(method, name));
		Host.RunFrame();
	}

	private int Have(int itemId)
	{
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
		Assert.Equal("30", Shown("Trade/_havemedal"));
		Assert.True(Shows("布") && Shows("ブーストドリンク"));

		Tap("ブーストドリンク");
		Call("OnSelectedItem");
		RunUntil(() => Shows("アイテム交換確認"));
		Call("UpdateCount", "1");
		Call("UpdateCount", "1");
		Assert.Equal("3", Shown("Trade/_dialogroot/MUContentDialog(Clone)/Window/Content/MUDCTradeConfirmation(Clone)/_currentSelect"));
		Assert.Equal("0", Shown("Trade/_dialogroot/MUContentDialog(Clone)/Window/Content/MUDCTradeConfirmation(Clone)/_medalafter"));
		Call("UpdateCount", "1");
		Call("UpdateCount", "-1");
		Assert.Equal("2", Shown("Trade/_dialogroot/MUContentDialog(Clone)/Window/Content/MUDCTradeConfirmation(Clone)/_currentSelect"));
		Tap("交換する");
		RunUntil(() => Shows("交換完了"));
		Tap("閉じる");
		RunUntil(() => Shown("Trade/_havemedal") == "10");
		Assert.Equal(3, Have(31));
		Assert.Equal(10, Have(4));

		Call("OnPressCharactorTabBurron", "Momo");
		Call("OnPressTabButton", "Music");
		RunUntil(() => Shows("楽曲「はじまりの歌」"));
		Button row = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.text == "楽曲「はじまりの歌」").GetComponentInParent<Button>();
		Assert.False(row.interactable);
		Assert.Equal(0.5f, row.GetComponent<CanvasGroup>().alpha);
		Assert.Equal("<color=red>20</color>個", row.GetComponentsInChildren<Text>().First(t => t.name == "_itemvalue").text);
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

		Tap("響のステージ 後編");
		Host.RunSeconds(1f);
		Assert.Equal(MUSceneID.StoryEventTop, MUGameManager.instance.currentScene);

		Tap("響のステージ 前編");
		RunUntil(() => MUGameManager.instance.currentScene == MUSceneID.AdventurePart);
		var setup = (MUCharacterStoryManager.SetupData)StoryTestScene.s_data;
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
		Call("OnSelectedListItem", "_listViewController");
		RunUntil(() => MUGameManager.instance.currentScene == MUSceneID.AdventurePart);
		var setup = (MUCharacterStoryManager.SetupData)StoryTestScene.s_data;
		Assert.Equal(1, setup.characterID);
		Assert.Equal("momo_001", setup.storyValue);
		Assert.Equal("第1話 はじまり", setup.name);
		Assert.False(setup.isTutorial);
	}

	[Fact]
	public void StoryRegularPicksSingerAndPerformerShowsMissionsAndStartsTheShowWithTickets()
	{
		Open(MUSceneID.StoryRegular);
		Assert.True(false, string.Join("\n", Screen()) + "\nLOG\n" + string.Join("\n", _log));
	}
}
