// The tests' harness: each test runs the game as a fresh install on a new device (its own MU_DATA, the game's statics as the program starts with them, the engine reset, the player's scene table), with the server stand-in in-process when asked, and acts and looks as the player does.
using System;
using System.Collections;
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

public abstract class GameRun : IDisposable
{
	private const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private static readonly HttpClient s_http = new HttpClient();
	private static readonly List<Action> s_startingStatics = new List<Action>();

	protected readonly List<string> _log = new List<string>();
	protected readonly List<string> _errors = new List<string>();
	protected readonly List<string> _scenes = new List<string>();
	private readonly List<string> _devices = new List<string>();
	protected GameServer.Server _server;
	protected string _data;

	protected GameRun() => NewDevice();

	public virtual void Dispose()
	{
		Host.Reset();
		_server?.Stop();
		foreach (Action reset in s_startingStatics)
			reset();
		Environment.SetEnvironmentVariable("MU_DATA", null);
		foreach (string data in _devices)
			try { Directory.Delete(data, true); } catch (IOException) { }
	}

	/// <summary>Keeps what every static of the game and its plug-ins holds before any test runs, to put back for each test.</summary>
	[ModuleInitializer]
	internal static void KeepTheStartingStatics()
	{
		Assembly[] game = { typeof(MUGameManager).Assembly, typeof(MetapsAnalyticsScript).Assembly };
		var seen = new HashSet<Type>();
		foreach (Type type in game.SelectMany(a => a.GetTypes()))
			for (Type t = type; t != null && game.Contains(t.Assembly); t = t.BaseType)
				if (!t.ContainsGenericParameters && !t.IsDefined(typeof(CompilerGeneratedAttribute)) && seen.Add(t))
					foreach (FieldInfo field in t.GetFields(Declared | BindingFlags.Static).Where(f => !f.IsLiteral))
						s_startingStatics.Add(Starting(field, field.GetValue(null), game));
	}

	/// <summary>Puts the field back: its value, emptied if it started as an empty collection, or the fields of the game object it holds read-only.</summary>
	private static Action Starting(FieldInfo field, object value, Assembly[] game)
	{
		MethodInfo clear = value is IEnumerable items && !items.GetEnumerator().MoveNext() ? value.GetType().GetMethod("Clear", Type.EmptyTypes) : null;
		var members = new List<(FieldInfo, object)>();
		if (field.IsInitOnly && clear == null && value != null && !value.GetType().IsValueType && game.Contains(value.GetType().Assembly))
			for (Type t = value.GetType(); t != null; t = t.BaseType)
				members.AddRange(t.GetFields(Declared | BindingFlags.Instance).Select(f => (f, f.GetValue(value))));
		return () =>
		{
			if (!field.IsInitOnly)
				field.SetValue(null, value);
			clear?.Invoke(value, null);
			foreach ((FieldInfo member, object start) in members)
				member.SetValue(value, start);
		};
	}

	/// <summary>A new device with the game freshly installed: an empty MU_DATA, then the app started.</summary>
	protected void NewDevice()
	{
		_data = Path.Combine(Path.GetTempPath(), "mu-tests-" + Guid.NewGuid().ToString("N"));
		_devices.Add(_data);
		Environment.SetEnvironmentVariable("MU_DATA", _data);
		StartApp();
	}

	/// <summary>Starts the game afresh as the player does: nothing is kept from an earlier run but the files of MU_DATA.</summary>
	protected void StartApp()
	{
		Host.Reset();
		foreach (Action reset in s_startingStatics)
			reset();
		_log.Clear();
		_errors.Clear();
		_scenes.Clear();
		Application.logMessageReceived += (text, stack, type) =>
		{
			_log.Add(text);
			if (type == LogType.Error || type == LogType.Exception)
				_errors.Add(text);
		};
		SceneManager.sceneLoaded += (scene, mode) => _scenes.Add(scene.name);
		Host.RegisterScenes(File.ReadAllText(FindUp("stubs/Player/scenes.prefab")));
	}

	/// <summary>The server stand-in in-process on the port of GameSetting.asset.</summary>
	protected void StartServer(string dataDir = null)
	{
		_server = new GameServer.Server(dataDir);
		_server.Start(GameServer.Server.PortFromGameSetting());
	}

	/// <summary>A file of the repository, found from this source file's place in it.</summary>
	protected static string FindUp(string relative, [CallerFilePath] string source = "")
	{
		for (DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(source)); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, relative)))
				return Path.Combine(dir.FullName, relative);
		throw new FileNotFoundException(relative);
	}

	public static JsonObject Post(string baseUrl, string api, JsonObject body) =>
		JsonNode.Parse(s_http.PostAsync(baseUrl + "api/method/" + api, new StringContent(body.ToJsonString(), Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result).AsObject();

	/// <summary>A call to the server from this device (its deviceId unless the body names one).</summary>
	protected JsonObject Call(string api, JsonObject body)
	{
		body["deviceId"] ??= MUDeviceId.id;
		return Post(_server.baseUrl, api, body);
	}

	/// <summary>A user created on the server for this device on an earlier day, at the given tutorial step; its user id.</summary>
	protected int ReturningPlayer(string name = "テスト", int tutorialStep = 2)
	{
		Assert.Equal(0, (int)Call("User/Create", new JsonObject { ["os"] = "android", ["name"] = name, ["inviteCode"] = "" })["code"]);
		MUStorageParam<MUTutorialParam>.Write("Step", tutorialStep);
		return (int)Call("General/Login", new JsonObject())["data"]["userId"];
	}

	protected List<string> Screen() => Host.Screen();

	protected bool Shows(string text) => Screen().Any(line => line.EndsWith(": " + text));

	protected string Shown(string path) => Screen().Where(line => line.StartsWith(path + ": ")).Select(line => line.Substring(path.Length + 2)).FirstOrDefault();

	protected bool Logged(string part) => _log.Any(line => line.Contains(part));

	/// <summary>The scene was loaded, or its load was asked for while the scene has no root class yet.</summary>
	protected bool Requested(string scene) => _scenes.Contains(scene) || Logged("Scene '" + scene + "' couldn't be loaded");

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

	/// <summary>What a button or animation wired in the editor to the method does (the player's call command).</summary>
	protected void Call(string method, string name = null)
	{
		Assert.NotEmpty(Host.Call(method, name));
		Host.RunFrame();
	}

	protected void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Host.RunSeconds(1f);
	}

	/// <summary>Changes scene as the game's menus do and waits until the new scene has settled.</summary>
	protected void ChangeScene(MUSceneID scene, object data = null, MUSceneTransitionType transition = MUSceneTransitionType.Fade)
	{
		MUGameManager.instance.ChangeScene(scene, data, transition);
		RunUntil(() => MUGameManager.instance.currentScene == scene && !MUGameManager.instance.isTransitioningScene);
		Host.RunSeconds(1f);
	}
}
