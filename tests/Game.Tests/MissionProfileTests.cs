// Tests of the menu screens (issue 6): mission, profile, friend, take-over and notifications, run as the player runs them with the server stand-in in-process; then rules of their data and server calls.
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
using Xunit;

/// <summary>A job run as the player runs it: own MU_DATA, the scene table, the server stand-in in-process on the port of GameSetting.asset.</summary>
public abstract class GameJobTest : IDisposable
{
	protected readonly List<string> _log = new List<string>();
	protected readonly List<string> _scenes = new List<string>();
	protected GameServer.Server _server;
	private string _data;

	protected GameJobTest()
	{
		NewDevice();
		StartApp();
		LocalNotification.Reset();
		_server = new GameServer.Server();
		_server.Start(GameServer.Server.PortFromGameSetting());
	}

	/// <summary>Starts the game afresh, as the player does: nothing kept from an earlier run but the files of MU_DATA.</summary>
	protected void StartApp()
	{
		Host.Reset();
		Application.logMessageReceived += (text, stack, type) => _log.Add(text);
		SceneManager.sceneLoaded += (scene, mode) => _scenes.Add(scene.name);
		Host.RegisterScenes(File.ReadAllText(FindUp("stubs/Player/scenes.prefab")));
	}

	public void Dispose()
	{
		Host.Reset();
		_server.Stop();
		try { Directory.Delete(_data, true); } catch (IOException) { }
	}

	/// <summary>A fresh MU_DATA: the game sees a new device.</summary>
	protected void NewDevice()
	{
		_data = Path.Combine(Path.GetTempPath(), "mu-menu-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("MU_DATA", _data);
		foreach (string field in new[] { "_internalFilesPath", "_internalCachePath", "_externalFilesPath", "_externalCachePath" })
			Static(typeof(PRITALIX.AndroidUtil), field, null);
		Static(typeof(MUDeviceId), "_id", null);
		Static(typeof(MUAssetBundleInfos), "s_latestIncludeNumber", -1);
		Static(typeof(MUUserOptionInfo), "_main", null);
	}

	protected static void Static(Type type, string name, object value) => type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, value);

	protected static string FindUp(string relative, [CallerFilePath] string source = "")
	{
		for (DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(source)); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, relative)))
				return Path.Combine(dir.FullName, relative);
		throw new FileNotFoundException(relative);
	}

	protected JsonObject Call(string api, JsonObject body)
	{
		using (var http = new HttpClient())
			return JsonNode.Parse(http.PostAsync(_server.baseUrl + "api/method/" + api, new StringContent(body.ToJsonString(), Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result).AsObject();
	}

	/// <summary>A user created on the server for this device, past the tutorial; its user id.</summary>
	protected int ReturningPlayer(string name = "テスト")
	{
		Assert.Equal(0, (int)Call("User/Create", new JsonObject { ["deviceId"] = MUDeviceId.id, ["os"] = "android", ["name"] = name, ["inviteCode"] = "" })["code"]);
		MUStorageParam<MUTutorialParam>.Write("Step", 2);
		UserCall("Conversion/Check", new JsonObject());
		return (int)Call("General/Login", new JsonObject { ["deviceId"] = MUDeviceId.id })["data"]["userId"];
	}

	/// <summary>A call the user makes elsewhere in the game, before this run logs in again; its code.</summary>
	protected int UserCall(string api, JsonObject args)
	{
		JsonNode login = Call("General/Login", new JsonObject { ["deviceId"] = MUDeviceId.id })["data"];
		args["userId"] = ((int)login["userId"]).ToString();
		args["accessToken"] = (string)login["accessToken"];
		return (int)Call(api, args)["code"];
	}

	/// <summary>Opens the scene and logs in there as the title does.</summary>
	protected void LogIn(string scene)
	{
		_server.loginBonus = false;
		Load(scene);
		bool done = false;
		MUGameManager.instance.InitWithAssetBundle((code, policyVersion) => done = true, null);
		RunUntil(() => done);
	}

	/// <summary>Pages through a first-visit tutorial slide and closes it.</summary>
	protected void CloseSlides(int pages)
	{
		for (int page = 1; page < pages; page++)
		{
			RunUntil(() => Shows(page + "/" + pages));
			Host.Call("OnPushNextArrow");
		}
		RunUntil(() => Shows(pages + "/" + pages) && Shows("閉じる"));
		Tap("閉じる");
	}

	/// <summary>Logs in, then moves to the scene as the game's buttons do.</summary>
	protected void Open(MUSceneID scene)
	{
		LogIn("Config");
		MUGame.ChangeScene(scene);
		RunUntil(() => _scenes.Last() == scene.ToString() && !MUGameManager.instance.isTransitioningScene);
	}

	protected List<string> Screen() => Host.Screen();

	protected bool Shows(string text) => Screen().Any(line => line.EndsWith(": " + text));

	protected bool Logged(string part) => _log.Any(line => line.Contains(part));

	protected void RunUntil(Func<bool> done, float seconds = 20f)
	{
		for (int frames = (int)(seconds * 60); frames > 0 && !done(); frames--)
			Host.RunFrame();
		Assert.True(done(), "not reached; the screen shows:\n" + string.Join("\n", Screen()) + "\nlog:\n" + string.Join("\n", _log.TakeLast(20)));
	}

	/// <summary>Taps once the dialogs have settled (a hiding dialog still shows its old buttons).</summary>
	protected void Tap(string name)
	{
		Host.RunSeconds(0.5f);
		Assert.StartsWith("tapped", Host.Tap(name));
		Host.RunFrame();
	}

	protected void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Host.RunSeconds(1f);
	}
}

public class MissionProfileTests : GameJobTest
{
	private bool Requested(string scene) => _scenes.Contains(scene) || Logged("Scene '" + scene + "' couldn't be loaded");

	private static bool Interactable(string label) => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.text == label).GetComponentInParent<UnityEngine.UI.Button>().interactable;

	private void TypeAndCheck(string field, string text)
	{
		Assert.StartsWith("typed", Host.Type(field, text));
		Host.Call("OnValueChanged");
	}

	[Fact]
	public void MissionTabsAcceptOneClaimAllAndJumpToTheMissionsScene()
	{
		ReturningPlayer();
		Assert.Equal(0, UserCall("MUServerApisEditCostume/ActorSetCostume", new JsonObject { ["actorid"] = 1, ["costumeids"] = new JsonArray(1001) }));
		Open(MUSceneID.Mission);
		CloseSlides(2);
		RunUntil(() => Shows("ログインしよう") && Shows("衣装を着替えよう"));
		Assert.Contains("Mission/Top/Tabs/normal/Badge/Number: 1", Screen());
		Assert.Equal(2, Screen().Count(line => line.EndsWith("Button/Label: 受け取り")));

		Host.Call("OnPushButton", "受け取り");
		RunUntil(() => Shows("課題達成") && !Shows("ログインしよう"));
		Assert.Contains("Mission/Top/Tabs/normal/Badge/Number: 1", Screen());
		Tap("OK");

		Host.Call("OnPushAllGetRewardButton");
		RunUntil(() => Shows("課題報酬受け取り"));
		Assert.Contains(Screen(), line => line.Contains("タカラット × <color=orange>20</color>"));
		Tap("閉じる");
		RunUntil(() => !Shows("衣装を着替えよう"));
		Assert.DoesNotContain(Screen(), line => line.Contains("Tabs/normal/Badge"));
		Host.Call("OnPushAllGetRewardButton");
		RunUntil(() => Shows("達成したミッションがありません"));
		Tap("閉じる");

		Tap("daily");
		Host.Call("OnPushChangeMissionType", "daily");
		RunUntil(() => Shows("トレーニングしよう"));
		Host.Call("OnPushButton", "チャレンジ");
		RunUntil(() => Requested("Training"));
	}

	[Fact]
	public void ProfileChangesTheFavouriteTheNameAndTheCommentAndShowsACostume()
	{
		int userId = ReturningPlayer();
		Open(MUSceneID.Profile);
		CloseSlides(2);
		RunUntil(() => Shows("ID:" + userId));
		Assert.Fail(string.Join("\n", Screen()) + string.Join("\n", _log));
	}

	[Fact]
	public void TakeOverIssuesACodeWithAPasswordThenANewDeviceRedeemsItAtTheTitle()
	{
		int userId = ReturningPlayer("引き継ぎ元");
		LogIn("Config");
		MUDCMenuDialog menu = UUMonoBehaviour.InstantiateAndGetComponent<MUDCMenuDialog>("Dialog/MUDCMenuDialog");
		menu.OnTakeOverTop();
		UnityEngine.Object.Destroy(menu.gameObject);
		CloseSlides(2);
		RunUntil(() => Shows("コード発行"));
		Tap("コード発行");
		RunUntil(() => Shows("パスワードを入力してください"));
		string code = Screen().First(line => line.Contains("/Code: ")).Split(": ")[1];
		Assert.Equal(16, code.Length);
		TypeAndCheck("PasswordInput", "pass");
		Assert.True(Shows("パスワードの文字数を８文字以上にしてください"));
		Assert.False(Interactable("設定"));
		TypeAndCheck("PasswordInput", "password1");
		TypeAndCheck("PasswordAgainInput", "password2");
		Assert.True(Shows("パスワードと確認用パスワードが違います"));
		Assert.False(Interactable("設定"));
		TypeAndCheck("PasswordAgainInput", "password1");
		Assert.True(Interactable("設定"));
		Tap("設定");
		RunUntil(() => Shows("password1") && Shows(code));

		NewDevice();
		StartApp();
		Load("Title");
		Host.Call("OnTakeOver");
		RunUntil(() => Shows("引き継ぎコード入力"));
		TypeAndCheck("CodeInput", code);
		TypeAndCheck("PassInput", "password9");
		Tap("決定");
		RunUntil(() => Shows("引き継ぎ失敗"));
		Tap("再入力");
		RunUntil(() => Shows("[" + code + "]") && !Shows("引き継ぎ失敗"));
		TypeAndCheck("PassInput", "password1");
		Tap("決定");
		RunUntil(() => Shows("引き継ぎ成功"));
		Tap("閉じる");
		RunUntil(() => Requested("Home"));
		Assert.Equal(userId, MUGameManager.instance.ownUserData.userId);
	}
}

public class FriendServerTests : IClassFixture<GameServerFixture>
{
	private readonly GameServerFixture _f;

	public FriendServerTests(GameServerFixture f)
	{
		_f = f;
	}

	private static int Code(JsonObject answer) => GameServerFixture.Code(answer);

	private static JsonObject Id(int userId) => new JsonObject { ["friendUserId"] = userId };

	[Fact]
	public void FollowAndUnfollowShowInBothListsAndRefuseWhatTheyCannotDo()
	{
		GameServerFixture.Session a = _f.NewPlayer("フォロー"), b = _f.NewPlayer("フォロワー");
		Assert.Equal(11, Code(_f.Call("Friend/Search", Id(1), a)));
		Assert.Equal(11, Code(_f.Call("Friend/Follow", Id(a.userId), a)));
		JsonArray seeded = _f.Call("Friend/FollowerList", null, a)["data"]["list"].AsArray();
		Assert.Contains(seeded, p => (int)p["userId"] == 200001 && (bool)p["followed"] && !(bool)p["following"]);

		Assert.Equal(0, Code(_f.Call("Friend/Follow", Id(b.userId), a)));
		Assert.Equal(11003, Code(_f.Call("Friend/Follow", Id(b.userId), a)));
		JsonObject found = _f.Call("Friend/Search", Id(b.userId), a)["data"]["user"].AsObject();
		Assert.Equal("フォロワー", (string)found["nickname"]);
		Assert.True((bool)found["following"]);
		Assert.Contains(_f.Call("Friend/FollowerList", null, b)["data"]["list"].AsArray(), p => (int)p["userId"] == a.userId && (bool)p["followed"]);
		Assert.Equal(new[] { b.userId }, _f.Call("Friend/FollowList", null, a)["data"]["list"].AsArray().Select(p => (int)p["userId"]));

		Assert.Equal(0, Code(_f.Call("Friend/Unfollow", Id(b.userId), a)));
		Assert.Equal(11004, Code(_f.Call("Friend/Unfollow", Id(b.userId), a)));
		Assert.Empty(_f.Call("Friend/FollowList", null, a)["data"]["list"].AsArray());
	}
}
