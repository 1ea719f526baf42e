// Tests of the game's start (issue 4): Splash → Title, the title's login flow, support menu and take-over dialog, server errors and the scene history, run as the player runs them, with the server stand-in in-process; then rules of the server client.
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

/// <summary>A scene root for the history test: no BGM, no login, counts its starts.</summary>
public class StartTestScene : MUScene
{
	public static int s_started;

	public override string bgmName => null;

	public override bool needInit => false;

	public override void StartScene()
	{
		base.StartScene();
		s_started++;
	}
}

/// <summary>Opens JsonToSendJson of the game's server client.</summary>
public class StartTestServerApi : MUServerApi
{
	public string SendJson(string json) => JsonToSendJson(json);
}

public class StartTests : IDisposable
{
	private readonly string _data = Path.Combine(Path.GetTempPath(), "mu-start-tests-" + Guid.NewGuid().ToString("N"));
	private readonly List<string> _log = new List<string>();
	private readonly List<string> _scenes = new List<string>();
	private GameServer.Server _server;

	public StartTests()
	{
		Environment.SetEnvironmentVariable("MU_DATA", _data);
		ResetStatics();
		StartTestScene.s_started = 0;
		Host.Reset();
		Application.logMessageReceived += (text, stack, type) => _log.Add(text);
		SceneManager.sceneLoaded += (scene, mode) => _scenes.Add(scene.name);
		Host.RegisterScenes(File.ReadAllText(FindUp("stubs/Player/scenes.prefab")));
		StartServer();
	}

	public void Dispose()
	{
		Host.Reset();
		_server?.Stop();
		ResetStatics();
		try { Directory.Delete(_data, true); } catch (IOException) { }
	}

	/// <summary>The game's caches of the device's paths, id and settings, so each test starts as a fresh install.</summary>
	private static void ResetStatics()
	{
		foreach (string field in new[] { "_internalFilesPath", "_internalCachePath", "_externalFilesPath", "_externalCachePath" })
			Static(typeof(PRITALIX.AndroidUtil), field, null);
		Static(typeof(MUDeviceId), "_id", null);
		Static(typeof(MUAssetBundleInfos), "s_latestIncludeNumber", -1);
		Static(typeof(MUGameSetting), "s_instance", null);
	}

	private static void Static(Type type, string name, object value) => type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, value);

	/// <summary>A file of the repository, found from this source file's place in it.</summary>
	private static string FindUp(string relative, [CallerFilePath] string source = "")
	{
		for (DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(source)); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, relative)))
				return Path.Combine(dir.FullName, relative);
		throw new FileNotFoundException(relative);
	}

	private void StartServer()
	{
		_server = new GameServer.Server();
		_server.Start(GameServer.Server.PortFromGameSetting());
	}

	private JsonObject Call(string api, JsonObject body)
	{
		using (var http = new HttpClient())
			return JsonNode.Parse(http.PostAsync(_server.baseUrl + "api/method/" + api, new StringContent(body.ToJsonString(), Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result).AsObject();
	}

	/// <summary>A user created on the server for the game's device id, as on an earlier day; its user id.</summary>
	private int ReturningPlayer(int tutorialStep)
	{
		Assert.Equal(0, (int)Call("User/Create", new JsonObject { ["deviceId"] = MUDeviceId.id, ["os"] = "android", ["name"] = "テスト", ["inviteCode"] = "" })["code"]);
		MUStorageParam<MUTutorialParam>.Write("Step", tutorialStep);
		return (int)Call("General/Login", new JsonObject { ["deviceId"] = MUDeviceId.id })["data"]["userId"];
	}

	private List<string> Screen() => Host.Screen();

	private bool Shows(string text) => Screen().Any(line => line.EndsWith(": " + text));

	private bool Logged(string part) => _log.Any(line => line.Contains(part));

	/// <summary>The scene was loaded, or its load was asked for while the scene has no root class yet.</summary>
	private bool Requested(string scene) => _scenes.Contains(scene) || Logged("Scene '" + scene + "' couldn't be loaded");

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

	private void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Host.RunSeconds(1f);
	}

	[Fact]
	public void SplashShowsItsLogosThenTheTitle()
	{
		Load("Splash");
		Assert.Contains("Splash/logo_company: <logo_company>", Screen());
		Assert.Contains("Splash/logo_title: <logo_title>", Screen());

		Host.RunSeconds(3f);
		Assert.DoesNotContain("Splash/logo_company: <logo_company>", Screen());
		RunUntil(() => Shows("Ver." + Application.version));
		Assert.Equal(new[] { "Splash", "LoadingWhiteFade", "Title" }, _scenes);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TitleNewDeviceAgreesNamesDownloadsThePacksThenPlaysTheOpeningAndAsksForTheTutorialStory()
	{
		Load("Title");
		Assert.Contains("Title/_userIdText: Ver." + Application.version, Screen());

		Host.Call("StartGame");
		RunUntil(() => Shows("同意する"));
		Assert.True(Shows("利用規約"));
		Tap("同意する");
		RunUntil(() => Shows("プレイヤー名入力"));
		Button decide = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.text == "決定").GetComponentInParent<Button>();
		Assert.False(decide.interactable);
		Assert.StartsWith("typed", Host.Type("NameInput", "テスト"));
		Assert.True(decide.interactable);
		Tap("決定");

		RunUntil(() => Shows("する"));
		Assert.Contains(Screen(), line => line.Contains("ファイルサイズ：258B"));
		Assert.Equal(0, (int)Call("User/Exists", new JsonObject { ["deviceId"] = MUDeviceId.id, ["os"] = "android" })["code"]);
		Assert.Equal(0, MUStorageParam<MUTutorialParam>.ReadInt("Step", -1));
		Tap("する");
		RunUntil(() => Shows("完了"));
		Assert.Equal("BatchDownload", SceneManager.GetActiveScene().name);
		Assert.True(Shows("2 / 2") && Shows("100<size=40>%</size>"));
		Tap("完了");
		RunUntil(() => _scenes.Contains("SplashMovie"));
		RunUntil(() => Requested("AdventurePart"));
		Assert.Equal(1, MUStorageParam<MUTutorialParam>.ReadInt("Step", -1));
	}

	[Fact]
	public void TitleReturningPlayerLogsInAndGoesHomeThenShowsTheId()
	{
		int userId = ReturningPlayer(2);
		_server.loginBonus = false;
		Load("Title");
		Assert.DoesNotContain(Screen(), line => line.Contains("ID "));

		Host.Call("StartGame");
		RunUntil(() => Requested("Home"));
		Assert.Equal(userId, MUGameManager.instance.ownUserData.userId);
		Assert.Equal(10000, MUGameManager.instance.ownUserData.enne);

		Load("Title");
		Assert.Contains("Title/_userIdText: Ver." + Application.version + "\\nID " + userId.ToString("000000000"), Screen());
	}

	[Fact]
	public void TitleSupportMenuDownloadsClearsTheCacheAndOpensTakeOver()
	{
		Load("Title");
		Host.Call("OnPushMenuButton");
		RunUntil(() => Shows("キャッシュ削除"));
		Assert.True(Shows("一括ダウンロード") && Shows("お問い合わせ"));

		Host.Call("OnDownload");
		RunUntil(() => Shows("する"));
		Tap("する");
		RunUntil(() => Shows("完了"));
		Tap("完了");
		RunUntil(() => _scenes.Count(scene => scene == "Title") == 2 && !MUGameManager.instance.isTransitioningScene);
		Host.Call("OnPushMenuButton");
		RunUntil(() => Shows("キャッシュ削除"));
		Host.Call("OnDownload");
		RunUntil(() => Shows("全てダウンロード済みです"));
		Tap("OK");
		Assert.True(MUAssetBundleInfos.ExistsStorage());

		Host.Call("OnCacheClear");
		RunUntil(() => Shows("キャッシュ削除しますか？"));
		Tap("はい");
		RunUntil(() => Shows("キャッシュが削除されました"));
		Assert.False(MUAssetBundleInfos.ExistsStorage());
		Assert.Equal(0, MUStorageParam<MUGameParam>.ReadInt("CacheClear", 0));
		Tap("OK");

		Host.Call("OnTakeOver");
		RunUntil(() => Shows("引き継ぎコード入力"));
	}

	[Fact]
	public void ServerDownShowsANetworkErrorWhoseRetryGoesOn()
	{
		_server.Stop();
		_server = null;
		Load("Title");
		Host.Call("StartGame");
		RunUntil(() => Shows("リトライ"));
		Assert.True(Shows("通信エラー (-1)"));

		StartServer();
		Tap("リトライ");
		RunUntil(() => Shows("利用規約"));
	}

	[Fact]
	public void AnExpiredSessionLogsInAgainAndRetries()
	{
		ReturningPlayer(2);
		Load("Title");
		int loginCode = -9;
		MUGameManager.instance.Init((code, policy) => loginCode = code);
		RunUntil(() => loginCode == 0);

		_server.ExpireSessions();
		int homeCode = -9;
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.HomeData((api, response) => homeCode = response.code));
		RunUntil(() => homeCode != -9);
		Assert.Equal(0, homeCode);
		Host.RunFrame();
		Assert.Equal(0, (int)typeof(MUGameManager).GetField("_wwwCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MUGameManager.instance));
	}

	[Fact]
	public void GoingBackReturnsToThePreviousScene()
	{
		Host.RegisterScene("Profile", typeof(StartTestScene));
		Host.RegisterScene("Config", typeof(StartTestScene));
		Load("Profile");
		Assert.Equal(1, StartTestScene.s_started);

		MUGameManager manager = MUGameManager.instance;
		manager.ChangeScene(MUSceneID.Config);
		RunUntil(() => manager.currentScene == MUSceneID.Config);
		Assert.True(manager.CanGoBackToPrevScene());

		Assert.True(manager.GoBackToPrevScene());
		RunUntil(() => manager.currentScene == MUSceneID.Profile && !manager.isTransitioningScene);
		Assert.Equal("Profile", SceneManager.GetActiveScene().name);
		Assert.Contains("LoadingFade", _scenes);

		Assert.True(manager.GoForwardToNextScene(MUSceneTransitionType.None));
		RunUntil(() => SceneManager.GetActiveScene().name == "Config");
		Assert.False(manager.isTransitioningScene);
		Assert.True(manager.GoBackToPrevScene());
		RunUntil(() => SceneManager.GetActiveScene().name == "Profile");
		Assert.Equal(5, StartTestScene.s_started);
	}

	[Fact]
	public void SendJsonAddsTheVersionAndTheLoggedInUser()
	{
		Load("Title");
		StartTestServerApi api = new GameObject("probe").AddComponent<StartTestServerApi>();
		string version = "\"appVersion\":\"" + Application.version + "\"";
		Assert.Equal("{" + version + "}", api.SendJson(""));
		Assert.Equal("{" + version + "}", api.SendJson("{}"));
		Assert.Equal("{\"a\":1," + version + "}", api.SendJson("{\"a\":1}"));
		MUGameManager.instance.ownUserData.ReadJsonObject(new Dictionary<string, object> { ["userId"] = 5L }, null);
		Assert.Equal("{\"a\":1," + version + ",\"userId\":\"5\"}", api.SendJson("{\"a\":1}"));
	}

	[Fact]
	public void ResponseCodesOfMaintenanceAndNetworkErrorsShowDialogsAndNeverReachTheHandler()
	{
		Load("Title");
		var codes = new List<int>();
		var shown = new List<string>();
		foreach (int code in new[] { 0, 100, -1, 11 })
		{
			var api = new Weltavan.ServerApi.SApis.Tips.List((a, r) => codes.Add(r.code));
			api.OnSend();
			api.OnResponse(new UUServerApi.Response(MUServerApi.instance, api, null, 0, code, null, new Dictionary<string, object> { ["msg"] = "ただいまメンテナンス中です。" }));
			Host.RunSeconds(0.5f);
			shown.Add(Shows("ただいまメンテナンス中です。") ? "maintenance" : Shows("通信エラー (-1)") ? "network" : "");
		}
		Assert.Equal(new[] { 0, 11 }, codes);
		Assert.Equal(new[] { "", "maintenance", "network", "network" }, shown);
		Assert.False(Logged("wwwCount is zero"));
	}
}
