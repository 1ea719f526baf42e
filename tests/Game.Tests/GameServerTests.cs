// Tests of the server stand-in: the login flow, changes seen by later calls, and the error codes the game handles.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Xunit;

public sealed class GameServerFixture : IDisposable
{
	public readonly GameServer.Server server = new GameServer.Server();
	private int _devices;

	public GameServerFixture()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Start(port);
	}

	public void Dispose() => server.Stop();

	/// <summary>Posts a call as MUServerApi sends it: the arguments, then appVersion, userId and accessToken.</summary>
	public JsonObject Call(string api, JsonObject args = null, Session s = null)
	{
		JsonObject body = args ?? new JsonObject();
		body["appVersion"] = "1.0.0";
		if (s != null && s.userId != 0) body["userId"] = s.userId.ToString();
		if (s != null && s.token != null) body["accessToken"] = s.token;
		JsonObject answer = GameRun.Post(server.baseUrl, api, body);
		string token = (string)(answer["data"] as JsonObject)?["accessToken"];
		if (s != null && token != null) s.token = token;
		return answer;
	}

	/// <summary>A new device with a created and logged-in user.</summary>
	public Session NewPlayer(string name = "テスト")
	{
		Session s = new Session { deviceId = "device-" + (++_devices) };
		Assert.Equal(0, Code(Call("User/Create", new JsonObject { ["deviceId"] = s.deviceId, ["os"] = "android", ["name"] = name, ["inviteCode"] = "" }, s)));
		JsonObject login = Call("General/Login", new JsonObject { ["deviceId"] = s.deviceId }, s);
		Assert.Equal(0, Code(login));
		s.userId = (int)login["data"]["userId"];
		return s;
	}

	public static int Code(JsonObject answer)
	{
		return (int)answer["code"];
	}

	public sealed class Session
	{
		public string deviceId, token;
		public int userId;
	}
}

public class GameServerTests : IClassFixture<GameServerFixture>
{
	private readonly GameServerFixture _f;

	public GameServerTests(GameServerFixture f)
	{
		_f = f;
	}

	private static int Code(JsonObject answer) => GameServerFixture.Code(answer);

	private static JsonObject Device(GameServerFixture.Session s) => new JsonObject { ["deviceId"] = s.deviceId, ["os"] = "android" };

	[Fact]
	public void LoginFlow_UnknownDeviceCreatePolicyAndToken()
	{
		GameServerFixture.Session s = new GameServerFixture.Session { deviceId = "login-flow" };
		Assert.Equal(9103, Code(_f.Call("User/Exists", Device(s), s)));
		Assert.Equal(9103, Code(_f.Call("General/Login", Device(s), s)));

		JsonObject created = _f.Call("User/Create", new JsonObject { ["deviceId"] = s.deviceId, ["os"] = "android", ["name"] = "はじめ", ["inviteCode"] = "" }, s);
		Assert.Equal(0, Code(created));
		Assert.Equal(0, Code(_f.Call("User/Exists", Device(s), s)));
		Assert.Equal(301, Code(_f.Call("User/Create", new JsonObject { ["deviceId"] = s.deviceId, ["os"] = "android", ["name"] = "ふたり", ["inviteCode"] = "" }, s)));

		// Creating agrees to the policy shown before it, so the first login succeeds.
		JsonObject login = _f.Call("General/Login", Device(s), s);
		Assert.Equal(0, Code(login));
		Assert.Equal("はじめ", (string)login["data"]["name"]);
		Assert.False(string.IsNullOrEmpty((string)login["data"]["accessToken"]));
		s.userId = (int)login["data"]["userId"];

		int version = _f.server.policyVersion;
		try
		{
			_f.server.policyVersion = version + 1;
			JsonObject policy = _f.Call("General/Login", Device(s), s);
			Assert.Equal(204, Code(policy));
			Assert.Equal(version + 1, (int)policy["data"]["policyVersion"]);
			Assert.Equal(205, Code(_f.Call("User/PolicyAgree", new JsonObject { ["deviceId"] = s.deviceId, ["policyVersion"] = version }, s)));
			Assert.Equal(0, Code(_f.Call("User/PolicyAgree", new JsonObject { ["deviceId"] = s.deviceId, ["policyVersion"] = version + 1 }, s)));
			JsonObject again = _f.Call("General/Login", Device(s), s);
			Assert.Equal(0, Code(again));
			Assert.Equal(s.userId, (int)again["data"]["userId"]);
		}
		finally
		{
			_f.server.policyVersion = version;
		}
	}

	[Fact]
	public void Session_ExpiredTokenAnswers310AndLoginRenewsIt()
	{
		GameServerFixture.Session s = _f.NewPlayer();
		Assert.Equal(0, Code(_f.Call("User/GeneralInfo", null, s)));
		_f.server.ExpireSessions();
		Assert.Equal(310, Code(_f.Call("User/GeneralInfo", null, s)));
		Assert.Equal(0, Code(_f.Call("General/Login", Device(s), s)));
		Assert.Equal(0, Code(_f.Call("User/GeneralInfo", null, s)));
	}

	[Fact]
	public void Changes_AreSeenByLaterCalls()
	{
		GameServerFixture.Session s = _f.NewPlayer();

		Assert.Equal(0, Code(_f.Call("MUServerApisEditCostume/ActorSetCostume", new JsonObject { ["actorid"] = 2, ["position"] = new JsonArray(3), ["costumeids"] = new JsonArray(1001) }, s)));
		JsonNode actor2 = ((JsonArray)_f.Call("Actor/Status", null, s)["data"]["actors"])[1];
		Assert.Equal("[1001]", actor2["costumes"].ToJsonString());

		Assert.Equal(0, Code(_f.Call("Profile/SetNickName", new JsonObject { ["nickname"] = "新しい名前" }, s)));
		Assert.Equal(0, Code(_f.Call("Profile/SetComment", new JsonObject { ["comment"] = "よろしく" }, s)));
		Assert.Equal(0, Code(_f.Call("Profile/SetFavoriteActor", new JsonObject { ["actorId"] = 2 }, s)));
		JsonNode profile = _f.Call("Profile/ProfileGet", new JsonObject { ["profileUserId"] = s.userId }, s)["data"]["profile"];
		Assert.Equal("新しい名前", (string)profile["nickname"]);
		Assert.Equal("よろしく", (string)profile["comment"]);
		Assert.Equal(2, (int)profile["favoriteActor"]["actorId"]);
		Assert.Equal(1001, (int)profile["costumes"][0]["costumeId"]);

		// Making a costume uses materials and adds it to the owned list.
		Assert.Equal(0, Code(_f.Call("MakeCostume/MakeCostumed", new JsonObject { ["costumeId"] = 1002, ["actorId"] = 1, ["recipeId"] = 1 }, s)));
		Assert.Contains("\"costumeId\":1002", _f.Call("Costume/UserList", new JsonObject { ["diff"] = false }, s)["data"]["list"].ToJsonString());

		// A trade takes medals and counts the purchase.
		Assert.Equal(0, Code(_f.Call("Trade/Buy", new JsonObject { ["shopExchangeId"] = 3, ["count"] = 2 }, s)));
		JsonNode row = _f.Call("Trade/ExchangeList", new JsonObject { ["displayType"] = "other", ["actorId"] = 0 }, s)["data"]["list"][0];
		Assert.Equal(2, (int)row["buyCount"]);
		Assert.Equal(24, (int)row["userEexchangeTargetItemCount"]);

		// A finished story gives its reward once and counts for the story mission.
		JsonObject first = _f.Call("Novel/Finish", new JsonObject { ["novelNo"] = 101 }, s);
		Assert.NotNull(first["data"]["reward"]);
		Assert.Null(_f.Call("Novel/Finish", new JsonObject { ["novelNo"] = 101 }, s)["data"]["reward"]);
		Assert.Equal("finished", (string)_f.Call("Novel/Actor/List", new JsonObject { ["actorId"] = 1 }, s)["data"]["list"][0]["status"]);
		Assert.Equal(0, Code(_f.Call("Mission/MissionAccept", new JsonObject { ["missionId"] = 4 }, s)));
		Assert.DoesNotContain("\"missionId\":4", _f.Call("Mission/MissionList", new JsonObject { ["type"] = "daily" }, s).ToJsonString());
	}

	[Fact]
	public void Daily_ConversionAndLoginBonusOncePerDay()
	{
		GameServerFixture.Session s = _f.NewPlayer();
		JsonObject check = _f.Call("Conversion/Check", null, s);
		Assert.Equal(700, Code(check));
		Assert.Equal(1, (int)check["assetBundleIncludeNumber"]);
		Assert.Equal(0, Code(_f.Call("Conversion/Check", null, s)));

		JsonObject bonus = _f.Call("LoginBonus/Get", null, s);
		Assert.Equal(0, Code(bonus));
		Assert.Equal(1, (int)bonus["data"]["index"]);
		Assert.Equal(800, Code(_f.Call("LoginBonus/Get", null, s)));
		Assert.Equal(11000, (int)_f.Call("User/GeneralInfo", null, s)["data"]["enne"]);
	}

	[Fact]
	public void Errors_TheRequestGivesCauseFor()
	{
		GameServerFixture.Session s = _f.NewPlayer();
		JsonObject create(string name) => new JsonObject { ["deviceId"] = "errors-" + name, ["os"] = "android", ["name"] = name, ["inviteCode"] = "" };
		Assert.Equal(400, Code(_f.Call("User/Create", create(""))));
		Assert.Equal(402, Code(_f.Call("User/Create", create("NGWORD"))));
		Assert.Equal(402, Code(_f.Call("Profile/SetNickName", new JsonObject { ["nickname"] = "ばか" }, s)));
		Assert.Equal(402, Code(_f.Call("Profile/SetComment", new JsonObject { ["comment"] = "ばか" }, s)));

		JsonObject buy(int exchange, int count) => new JsonObject { ["shopExchangeId"] = exchange, ["count"] = count };
		Assert.Equal(0, Code(_f.Call("Trade/Buy", buy(2, 1), s)));
		Assert.Equal(2002, Code(_f.Call("Trade/Buy", buy(2, 1), s)));
		Assert.Equal(22, Code(_f.Call("Trade/Buy", buy(4, 2), s)));

		Assert.Equal(3001, Code(_f.Call("Mission/MissionAccept", new JsonObject { ["missionId"] = 5 }, s)));

		JsonObject train = new JsonObject { ["actorid"] = 3, ["trainingid"] = 3 };
		_f.Call("MUServerApisTraining/TrainingActorList", new JsonObject { ["actorid"] = 3 }, s);
		for (int i = 0; i < 3; i++) Assert.Equal(0, Code(_f.Call("MUServerApisTraining/TrainingActorExe", train.DeepClone().AsObject(), s)));
		JsonObject over = _f.Call("MUServerApisTraining/TrainingActorExe", train, s);
		Assert.Equal(8001, Code(over));
		Assert.Equal(0, (int)over["data"]["groupTrainingList"][1]["trainingMaxCount"]);

		Assert.Equal(10, Code(_f.Call("Page", new JsonObject { ["name"] = "nothing" })));
		try
		{
			_f.server.forcedCode = 304;
			JsonObject ban = _f.Call("User/HomeData", null, s);
			Assert.Equal(304, Code(ban));
			Assert.False(string.IsNullOrEmpty((string)ban["msg"]));
			Assert.Equal(0, Code(_f.Call("User/CancelBan", new JsonObject { ["deviceId"] = s.deviceId }, s)));
			Assert.Equal(0, Code(_f.Call("User/HomeData", null, s)));
		}
		finally
		{
			_f.server.forcedCode = 0;
		}
		Assert.Equal(300, Code(_f.Call("User/HomeData")));
	}

	[Fact]
	public void TakeOver_MovesTheUserToTheNewDevice()
	{
		GameServerFixture.Session s = _f.NewPlayer("引き継ぎ");
		string id = (string)_f.Call("MUServerApisInheritingData/CreateId", null, s)["data"]["id"];
		Assert.Equal(9101, Code(_f.Call("MUServerApisInheritingData/SetIdAndPassword", new JsonObject { ["id"] = id, ["password"] = "" }, s)));
		Assert.Equal(0, Code(_f.Call("MUServerApisInheritingData/SetIdAndPassword", new JsonObject { ["id"] = id, ["password"] = "pass1234" }, s)));

		JsonObject takeOver(string device, string password) => new JsonObject { ["deviceId"] = device, ["os"] = "android", ["id"] = id, ["password"] = password };
		GameServerFixture.Session other = _f.NewPlayer();
		Assert.Equal(9109, Code(_f.Call("MUServerApisInheritingData/TakeOverData", takeOver(other.deviceId, "pass1234"))));
		Assert.Equal(9110, Code(_f.Call("MUServerApisInheritingData/TakeOverData", takeOver("new-device", "wrong"))));
		Assert.Equal(0, Code(_f.Call("MUServerApisInheritingData/TakeOverData", takeOver("new-device", "pass1234"))));
		Assert.Equal(9110, Code(_f.Call("MUServerApisInheritingData/TakeOverData", takeOver("newer-device", "pass1234"))));

		JsonObject login = _f.Call("General/Login", new JsonObject { ["deviceId"] = "new-device" });
		Assert.Equal(s.userId, (int)login["data"]["userId"]);
		Assert.Equal(9103, Code(_f.Call("User/Exists", Device(s))));
	}
}
