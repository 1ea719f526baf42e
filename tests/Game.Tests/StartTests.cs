// Tests of the game's start: Splash → Title, the title's login flow, support menu and take-over dialog, server errors and the scene history, run as the player runs them, with the server stand-in in-process; then rules of the server client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A scene root for the history test: no BGM, no login, counts its starts.</summary>
public class StartTestScene : MUScene
{
	/// <summary>
	/// This class lives outside the game's assemblies, so the static reset of the harness leaves it
	/// alone. The constructor zeroes it for each test instead.
	/// </summary>
	public static int s_started;

	public override string bgmName => null;

	public override bool needInit => false;

	/// <summary>
	/// The count goes up only after the base start has run.
	/// </summary>
	public override void StartScene()
	{
		base.StartScene();
		s_started++;
	}
}

/// <summary>Opens JsonToSendJson of the game's server client.</summary>
public class StartTestServerApi : MUServerApi
{
	/// <summary>
	/// Exposes the protected JsonToSendJson so it can be tested directly.
	/// </summary>
	public string SendJson(string json) => JsonToSendJson(json);
}

public class StartTests : GameRun
{
	/// <summary>
	/// Every test in this class gets a server. The server-down test stops it and later starts a new
	/// one.
	/// </summary>
	public StartTests()
	{
		StartTestScene.s_started = 0;
		StartServer();
	}

	[Fact]
	public void SplashShowsItsLogosThenTheTitle()
	{
		Load("Splash");
		Assert.Contains("Splash/logo_company: <logo_company>", Screen());
		Assert.Contains("Splash/logo_title: <logo_title>", Screen());

		// The company logo is gone after three seconds, and the title then shows the version. The
		// scene order confirms the white loading fade sits between the two.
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

		Call("StartGame");
		RunUntil(() => Shows("同意する"));
		Assert.True(Shows("利用規約"));
		Tap("同意する");
		RunUntil(() => Shows("プレイヤー名入力"));
		Button decide = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.text == "決定").GetComponentInParent<Button>();
		// Decide stays disabled until a name is typed. The 12 typed characters are shown cut to
		// their first 10.
		Assert.False(decide.interactable);
		Assert.StartsWith("typed", Host.Type("NameInput", "テストテストテストテスト"));
		Assert.True(decide.interactable && Shows("[テストテストテストテ]"));
		Tap("決定");

		RunUntil(() => Shows("する"));
		Assert.Contains(Screen(), line => line.Contains("ファイルサイズ：258B"));
		// The user exists on the server once the name is decided, and the tutorial step is 0 at
		// this point. Taking the download fetches both packs, then the opening plays, the story
		// scene is requested, and the step becomes 1.
		Assert.Equal(0, (int)Call("User/Exists", new JsonObject { ["os"] = "android" })["code"]);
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
		int userId = ReturningPlayer();
		_server.loginBonus = false;
		Load("Title");
		// Before login the title shows no ID. Afterwards it is padded to nine digits, so user 5
		// would read 000000005.
		Assert.DoesNotContain(Screen(), line => line.Contains("ID "));

		Call("StartGame");
		RunUntil(() => Requested("Home"));
		Assert.Equal(userId, MUGameManager.instance.ownUserData.userId);
		Assert.Equal(10000, MUGameManager.instance.ownUserData.enne);

		Load("Title");
		Assert.Contains("Title/_userIdText: Ver." + Application.version + "\\nID " + userId.ToString("000000000"), Screen());
	}

	[Fact]
	public void AUserUnderCautionPromisesAndTheNextLoginGoesThrough()
	{
		// The server flags this user. Login stops at the promise dialog, and after it is accepted
		// the next StartGame reaches Home.
		_server.cautionUsers.Add(ReturningPlayer());
		_server.loginBonus = false;
		Load("Title");
		Call("StartGame");
		RunUntil(() => Shows("約束する"));
		Assert.True(Shows("ご利用制限中") && !Requested("Home"));

		Tap("約束する");
		RunUntil(() => Shows("ご利用制限解除"));
		Tap("OK");
		Call("StartGame");
		RunUntil(() => Requested("Home"));
	}

	[Fact]
	public void TitleSupportMenuDownloadsClearsTheCacheAndOpensTakeOver()
	{
		Load("Title");
		Call("OnPushMenuButton");
		RunUntil(() => Shows("キャッシュ削除"));
		Assert.True(Shows("一括ダウンロード") && Shows("お問い合わせ"));

		Call("OnDownload");
		RunUntil(() => Shows("する"));
		Tap("する");
		RunUntil(() => Shows("完了"));
		Tap("完了");
		// After the download the title is loaded a second time. A second download attempt then
		// reports that everything is already downloaded.
		RunUntil(() => _scenes.Count(scene => scene == "Title") == 2 && !MUGameManager.instance.isTransitioningScene);
		Call("OnPushMenuButton");
		RunUntil(() => Shows("キャッシュ削除"));
		Call("OnDownload");
		RunUntil(() => Shows("全てダウンロード済みです"));
		Tap("OK");
		Assert.True(MUAssetBundleInfos.ExistsStorage());

		Call("OnCacheClear");
		RunUntil(() => Shows("キャッシュ削除しますか？"));
		Tap("はい");
		RunUntil(() => Shows("キャッシュが削除されました"));
		Assert.False(MUAssetBundleInfos.ExistsStorage());
		// Clearing the cache removes the stored bundle info and leaves the CacheClear flag at 0.
		Assert.Equal(0, MUStorageParam<MUGameParam>.ReadInt("CacheClear", 0));
		Tap("OK");

		Call("OnTakeOver");
		RunUntil(() => Shows("引き継ぎコード入力"));
	}

	[Fact]
	public void ServerDownShowsANetworkErrorWhoseRetryGoesOn()
	{
		_server.Stop();
		// Dispose skips a null server; StartServer below puts a new one in its place.
		_server = null;
		Load("Title");
		Call("StartGame");
		RunUntil(() => Shows("リトライ"));
		Assert.True(Shows("通信エラー (-1)"));

		StartServer();
		Tap("リトライ");
		RunUntil(() => Shows("利用規約"));
	}

	[Fact]
	public void AnExpiredSessionLogsInAgainAndRetries()
	{
		ReturningPlayer();
		Load("Title");
		int loginCode = -9;
		MUGameManager.instance.Init((code, policy) => loginCode = code);
		RunUntil(() => loginCode == 0);

		// With every session expired, HomeData still ends with code 0, as the client logs in again
		// and retries. One more frame lets the request counter, read by reflection, fall back to
		// 0.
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
		// Both scenes use StartTestScene, so starts are counted across them. Profile, Config,
		// Profile, Config and Profile make 5.
		Host.RegisterScene("Profile", typeof(StartTestScene));
		Host.RegisterScene("Config", typeof(StartTestScene));
		Load("Profile");
		Assert.Equal(1, StartTestScene.s_started);

		MUGameManager manager = MUGameManager.instance;
		ChangeScene(MUSceneID.Config);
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
	public void ARedirectWhileTheNextSceneLoadsEndsOnceOnTheNewScene()
	{
		Host.RegisterScene("Profile", typeof(StartTestScene));
		Host.RegisterScene("Config", typeof(StartTestScene));
		Host.RegisterScene("Friend", typeof(StartTestScene));
		Load("Profile");
		MUGameManager manager = MUGameManager.instance;
		manager.ChangeScene(MUSceneID.Config);
		// The redirect comes once Profile is unloaded and Config is loading. Config never starts,
		// so only Profile and Friend count, for a total of 2.
		RunUntil(() => !SceneManager.GetSceneByName("Profile").IsValid());

		manager.ForcedChangeScene(MUSceneID.Friend);
		RunUntil(() => !manager.isTransitioningScene);
		Host.RunSeconds(1f);
		Assert.Equal(MUSceneID.Friend, manager.currentScene);
		Assert.False(SceneManager.GetSceneByName("Config").IsValid());
		Assert.Equal(2, StartTestScene.s_started);
		Assert.False(Logged("Scene to unload is invalid"));

		// A redirect while the loading scene still fades in.
		manager.ChangeScene(MUSceneID.Config);
		RunUntil(() => SceneManager.GetSceneByName("LoadingFade").isLoaded);
		// One frame after LoadingFade is loaded, the redirect lands while it still fades in. Only
		// Profile starts again, which brings the count to 3.
		Host.RunFrame();
		manager.ForcedChangeScene(MUSceneID.Profile);
		RunUntil(() => !manager.isTransitioningScene);
		Host.RunSeconds(1f);
		Assert.Equal(MUSceneID.Profile, manager.currentScene);
		Assert.Equal(new[] { "Profile", "LoadingFade", "Config", "Friend", "LoadingFade", "Profile" }, _scenes);
		Assert.Equal(3, StartTestScene.s_started);
	}

	[Fact]
	public void SendJsonAddsTheVersionAndTheLoggedInUser()
	{
		Load("Title");
		StartTestServerApi api = new GameObject("probe").AddComponent<StartTestServerApi>();
		string version = "\"appVersion\":\"" + Application.version + "\"";
		// An empty string and "{}" both give just appVersion. Existing fields keep their place
		// ahead of it, and a set userId is appended as a string.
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
		// No dialog is closed between codes, so one shown for an earlier code can still count for
		// a later one. Only codes 0 and 11 reach the handler.
		foreach (int code in new[] { 0, 100, -1, 11 })
		{
			var api = new Weltavan.ServerApi.SApis.Tips.List((a, r) => codes.Add(r.code));
			api.OnSend();
			// Each response follows its OnSend, as a sent request would. The end of the test
			// asserts that "wwwCount is zero" was never logged.
			api.OnResponse(new UUServerApi.Response(MUServerApi.instance, api, null, 0, code, null, new Dictionary<string, object> { ["msg"] = "ただいまメンテナンス中です。" }));
			Host.RunSeconds(0.5f);
			shown.Add(Shows("ただいまメンテナンス中です。") ? "maintenance" : Shows("通信エラー (-1)") ? "network" : "");
		}
		Assert.Equal(new[] { 0, 11 }, codes);
		Assert.Equal(new[] { "", "maintenance", "network", "network" }, shown);
		Assert.False(Logged("wwwCount is zero"));
	}
}
