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
		Host.Reset();
		LocalNotification.Reset();
		Application.logMessageReceived += (text, stack, type) => _log.Add(text);
		SceneManager.sceneLoaded += (scene, mode) => _scenes.Add(scene.name);
		Host.RegisterScenes(File.ReadAllText(FindUp("stubs/Player/scenes.prefab")));
		_server = new GameServer.Server();
		_server.Start(GameServer.Server.PortFromGameSetting());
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
		return (int)Call("General/Login", new JsonObject { ["deviceId"] = MUDeviceId.id })["data"]["userId"];
	}

	/// <summary>Logs in from the title as the player does, and stays on the title.</summary>
	protected void LogIn()
	{
		_server.loginBonus = false;
		Load("Title");
		Host.Call("StartGame");
		RunUntil(() => MUGameManager.instance.ownUserData.userId != 0);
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

	protected void Tap(string name)
	{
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
