// Tests of the menu screens: mission, profile, friend, take-over and notifications, run as the player runs them with the server stand-in in-process; then rules of their data and server calls.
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

/// <summary>The menu screens' jobs: a returning player's device and the server stand-in, moving between scenes as the game does.</summary>
public abstract class MenuJobTest : GameRun
{
	protected MenuJobTest()
	{
		LocalNotification.Reset();
		StartServer();
	}

	public override void Dispose()
	{
		// The error log is copied before teardown, and the assertion comes after base.Dispose so
		// teardown still runs when an exception line is found.
		var errors = _errors.ToList();
		base.Dispose();
		Assert.DoesNotContain(errors, line => line.Contains("Exception"));
	}

	/// <summary>A call the user makes elsewhere in the game, before this run logs in again; its code.</summary>
	protected int UserCall(string api, JsonObject args)
	{
		// Logs in afresh each time, so the call carries a current accessToken; userId goes into
		// args as a string and args is changed in place.
		JsonNode login = Call("General/Login", new JsonObject())["data"];
		args["userId"] = ((int)login["userId"]).ToString();
		args["accessToken"] = (string)login["accessToken"];
		return (int)Call(api, args)["code"];
	}

	/// <summary>Opens the scene and logs in there as the title does, past the day's first checks.</summary>
	protected void LogIn(string scene)
	{
		// Server-side state is set and Conversion/Check is called before the scene loads, so the
		// in-scene login finds them already done.
		_server.loginBonus = false;
		UserCall("Conversion/Check", new JsonObject());
		Load(scene);
		bool done = false;
		// The callback ignores its code and policyVersion and only raises the flag; RunUntil then
		// advances the game until initialisation reports back.
		MUGameManager.instance.InitWithAssetBundle((code, policyVersion) => done = true, null);
		RunUntil(() => done);
	}

	/// <summary>Logs in, then moves to the scene as the game's buttons do.</summary>
	protected void Open(MUSceneID scene)
	{
		LogIn("Config");
		ChangeScene(scene);
	}

	/// <summary>Pages through a first-visit tutorial slide and closes it.</summary>
	protected void CloseSlides(int pages)
	{
		// With pages = 2 the loop runs once: it waits for "1/2" and calls OnPushNextArrow, then
		// the last step waits for "2/2" with the close button and presses it.
		for (int page = 1; page < pages; page++)
		{
			RunUntil(() => Shows(page + "/" + pages));
			Call("OnPushNextArrow");
		}
		RunUntil(() => Shows(pages + "/" + pages) && Shows("閉じる"));
		Press("閉じる");
	}

	/// <summary>Taps once the dialogs have settled (a hiding dialog still shows its old buttons).</summary>
	protected void Press(string name)
	{
		// Every Press therefore costs half a second of game time before the tap.
		Host.RunSeconds(0.5f);
		Tap(name);
	}

	/// <summary>Types into a field whose change is wired in the editor to its content's OnValueChanged.</summary>
	protected void TypeAndCheck(string field, string text)
	{
		// The returned string starts with "typed" when the field took the text; calling
		// OnValueChanged by name does the editor wiring's job, so validation messages are current
		// for the next assertion.
		Assert.StartsWith("typed", Host.Type(field, text));
		Call("OnValueChanged");
	}

	/// <summary>
	/// Matches the first Text whose label is exactly equal and climbs to its Button; First throws
	/// InvalidOperationException when no label matches.
	/// </summary>
	protected static bool Interactable(string label) => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.text == label).GetComponentInParent<UnityEngine.UI.Button>().interactable;
}

public class MissionProfileTests : MenuJobTest
{
	[Fact]
	public void MissionTabsAcceptOneClaimAllAndJumpToTheMissionsScene()
	{
		ReturningPlayer();
		// Costume 1001 is set on actor 1 through the server before the scene opens; code 0 is
		// expected, and the two claim buttons counted below follow from it.
		Assert.Equal(0, UserCall("MUServerApisEditCostume/ActorSetCostume", new JsonObject { ["actorid"] = 1, ["costumeids"] = new JsonArray(1001) }));
		Open(MUSceneID.Mission);
		CloseSlides(2);
		RunUntil(() => Shows("ログインしよう") && Shows("衣装を着替えよう"));
		Assert.Contains("Mission/Top/Tabs/normal/Badge/Number: 1", Screen());
		Assert.Equal(2, Screen().Count(line => line.EndsWith("Button/Label: 受け取り")));

		// After one claim the badge still reads 1; it goes away only after the claim-all further
		// down.
		Call("OnPushButton", "受け取り");
		RunUntil(() => Shows("課題達成") && !Shows("ログインしよう"));
		Assert.Contains("Mission/Top/Tabs/normal/Badge/Number: 1", Screen());
		Press("OK");

		Call("OnPushAllGetRewardButton");
		RunUntil(() => Shows("課題報酬受け取り"));
		Assert.Contains(Screen(), line => line.Contains("タカラット × <color=orange>20</color>"));
		Press("閉じる");
		RunUntil(() => !Shows("衣装を着替えよう"));
		Assert.DoesNotContain(Screen(), line => line.Contains("Tabs/normal/Badge"));
		// A second claim-all with nothing left claimable shows a message instead of a reward
		// dialog.
		Call("OnPushAllGetRewardButton");
		RunUntil(() => Shows("達成したミッションがありません"));
		Press("閉じる");

		// The tab is tapped and OnPushChangeMissionType is also called directly; the challenge
		// button is then checked by the Training scene being requested.
		Press("daily");
		Call("OnPushChangeMissionType", "daily");
		RunUntil(() => Shows("トレーニングしよう"));
		Call("OnPushButton", "チャレンジ");
		RunUntil(() => Requested("Training"));
	}

	[Fact]
	public void ProfileChangesTheFavouriteTheNameAndTheCommentAndShowsACostume()
	{
		int userId = ReturningPlayer();
		Open(MUSceneID.Profile);
		CloseSlides(2);
		RunUntil(() => Shows("ID:" + userId) && Shows("テスト"));
		Assert.True(Shows("<ch1001001101>") && Shows("111"));

		Call("OnPushSelectCastActorButton");
		RunUntil(() => Shows("お気に入り選択"));
		Call("OnPushRightArrow");
		Host.RunSeconds(1f);
		Press("設定");
		// The favourite starts as Momo, so waiting for any other value waits for the save; the
		// server's login data must then agree.
		RunUntil(() => MUGameManager.instance.ownUserData.favoriteActorId != MUChara.ID.Momo);
		MUChara.ID favorite = MUGameManager.instance.ownUserData.favoriteActorId;
		Assert.Equal((int)favorite, (int)Call("General/Login", new JsonObject())["data"]["favoriteActorId"]);
		// For favourite 2 this formats to "<ch2001002101>": the id, "001", the id padded to three
		// digits, then "101".
		RunUntil(() => Shows(string.Format("<ch{0}001{0:D3}101>", (int)favorite)));

		Call("OnPushChangeName");
		RunUntil(() => Shows("[テスト]"));
		// An empty name leaves the change button non-interactable; the next name is refused with
		// an error message, and only the third entry is saved.
		Assert.StartsWith("typed", Host.Type("NameInput", ""));
		Assert.False(Interactable("変更する"));
		Assert.StartsWith("typed", Host.Type("NameInput", "ばか"));
		Press("変更する");
		RunUntil(() => Shows("不適切な表現が含まれています。"));
		Press("OK");
		Call("OnPushChangeName");
		RunUntil(() => Shows("[テスト]"));
		Assert.StartsWith("typed", Host.Type("NameInput", "ミライ"));
		Press("変更する");
		RunUntil(() => Shows("　　　プレイヤー名を変更しました　　　") && Shows("ミライ"));
		Press("OK");

		Call("OnPushEditComment");
		RunUntil(() => Shows("変更する"));
		Assert.StartsWith("typed", Host.Type("CommentInput", "よろしくお願いします"));
		Press("変更する");
		RunUntil(() => Shows("　　　編集完了しました　　　") && Shows("[よろしくお願いします]"));
		Press("OK");

		// Tapping the first costume slot opens its detail view.
		Press("Costume1");
		RunUntil(() => Shows("衣装詳細"));
	}

	/// <summary>
	/// Waits for the player's own ID in the search dialog before typing, so the text goes into the
	/// dialog's field.
	/// </summary>
	private void SearchId(string id)
	{
		Call("OnPushSearchButton");
		RunUntil(() => Shows("自分のID:" + MUGameManager.instance.ownUserData.userId));
		Assert.StartsWith("typed", Host.Type("IdInput", id));
		Press("検索");
	}

	[Fact]
	public void FriendSearchesAnIdShowsTheCardFollowsAndUnfollowsAndListsBoth()
	{
		ReturningPlayer();
		Open(MUSceneID.Friend);
		CloseSlides(2);
		// The player starts with two followers and follows nobody, so the follow list shows its
		// empty message.
		RunUntil(() => Shown("Friend/Top/Follower/Count") == "2");
		Assert.Equal("0", Shown("Friend/Top/Follow/Count"));
		Assert.True(Shows("プレイヤーがいません"));
		Call("OnPushFollowerListButton");
		RunUntil(() => Shows("ミナト") && Shows("ハル"));

		// An unknown ID gives a not-found message; 200002 opens a card at rank 5, and following it
		// flips the button text and raises the follow count to 1.
		SearchId("999");
		RunUntil(() => Shows("ID:999 のプレイヤーは見つかりませんでした"));
		Press("OK");
		SearchId("200002");
		RunUntil(() => Shows("しおり") && Shows("和音推しです"));
		Assert.Equal("フォローする", Shown("Friend/Detail/FollowButton/Text"));
		Assert.Equal("5", Shown("Friend/Detail/Rank"));
		Call("OnPushFollowButton");
		RunUntil(() => Shows("しおりさんをフォローしました"));
		Press("OK");
		RunUntil(() => Shown("Friend/Detail/FollowButton/Text") == "フォローを外す" && Shown("Friend/Top/Follow/Count") == "1");

		Call("OnPushReturnButton");
		Call("OnPushFollowListButton");
		// The follow list must now hold only the followed player, not the follower seen earlier;
		// unfollowing from its card sets the count back to 0.
		RunUntil(() => Shows("しおり") && !Shows("ミナト"));
		Press("しおり");
		RunUntil(() => Shows("和音推しです"));
		Call("OnPushFollowButton");
		RunUntil(() => Shows("しおりさんのフォローを外しました"));
		Press("OK");
		RunUntil(() => Shown("Friend/Top/Follow/Count") == "0" && Shown("Friend/Detail/FollowButton/Text") == "フォローする");
	}

	[Fact]
	public void TakeOverIssuesACodeWithAPasswordThenANewDeviceRedeemsItAtTheTitle()
	{
		int userId = ReturningPlayer("引き継ぎ元");
		LogIn("Config");
		// The menu dialog is created only to call OnTakeOverTop and is destroyed straight after.
		MUDCMenuDialog menu = UUMonoBehaviour.InstantiateAndGetComponent<MUDCMenuDialog>("Dialog/MUDCMenuDialog");
		menu.OnTakeOverTop();
		UnityEngine.Object.Destroy(menu.gameObject);
		CloseSlides(2);
		RunUntil(() => Shows("コード発行"));
		Press("コード発行");
		RunUntil(() => Shows("パスワードを入力してください"));
		// The code is read from the screen line ending "/Code: ", taking the part after ": ".
		string code = Screen().First(line => line.Contains("/Code: ")).Split(": ")[1];
		Assert.Equal(16, code.Length);
		TypeAndCheck("PasswordInput", "pass");
		// "pass" has four characters, under the eight-character minimum, and mismatched entries
		// also keep the button off; it turns on only when both fields match.
		Assert.True(Shows("パスワードの文字数を８文字以上にしてください"));
		Assert.False(Interactable("設定"));
		TypeAndCheck("PasswordInput", "password1");
		TypeAndCheck("PasswordAgainInput", "password2");
		Assert.True(Shows("パスワードと確認用パスワードが違います"));
		Assert.False(Interactable("設定"));
		TypeAndCheck("PasswordAgainInput", "password1");
		Assert.True(Interactable("設定"));
		Press("設定");
		RunUntil(() => Shows("password1") && Shows(code));

		// A new device redeems the code at the title: a wrong password fails, the retry keeps the
		// code in place, and success leads to Home with the original userId.
		NewDevice();
		Load("Title");
		Call("OnTakeOver");
		RunUntil(() => Shows("引き継ぎコード入力"));
		TypeAndCheck("CodeInput", code);
		TypeAndCheck("PassInput", "password9");
		Press("決定");
		RunUntil(() => Shows("引き継ぎ失敗"));
		Press("再入力");
		RunUntil(() => Shows("[" + code + "]") && !Shows("引き継ぎ失敗"));
		TypeAndCheck("PassInput", "password1");
		Press("決定");
		RunUntil(() => Shows("引き継ぎ成功"));
		Press("閉じる");
		RunUntil(() => Requested("Home"));
		Assert.Equal(userId, MUGameManager.instance.ownUserData.userId);
	}
}

public class MenuRuleTests
{
	[Fact]
	public void MissionDataReadsKindsScenesAndCategoriesAndTheTopListsCompletedFirst()
	{
		var data = PRITALIX.JWData.CreateWithJsonString<MUMissionJWData.MissionDataManager>(@"{""completion"": ""done"", ""missionList"": {""normal"": [
			{""missionId"": 1, ""count"": 0, ""max"": 2, ""achievedCount"": 0, ""jumpFor"": ""Training"", ""missionType"": ""normal"", ""reward"": {""contentKind"": ""takaratto"", ""num"": 5}},
			{""missionId"": 2, ""count"": 2, ""max"": 2, ""achievedCount"": 1, ""jumpFor"": ""Nowhere"", ""missionType"": ""normal"", ""reward"": {""contentKind"": ""rmaterial"", ""num"": 1}}],
			""daily"": [], ""weekly"": [], ""limited"": []}}");
		// The key in Unity's Object.ToString form ("name (Type)") finds the same list as plain
		// "normal"; "daily" gives an empty list and the unknown "monthly" gives null.
		List<MUMissionJWData.MissionData> normal = data.missionDataList.GetMissionData("normal (UnityEngine.UI.Toggle)");
		Assert.Equal(new[] { 1, 2 }, normal.Select(m => m.missionId));
		Assert.Equal(MUItemData.ItemType.Takaratto, normal[0].rewardData.contentKind);
		Assert.Equal(MUItemData.ItemType.rMaterial, normal[1].rewardData.contentKind);
		// An unknown jumpFor such as "Nowhere" reads as the enum's default value, and the list
		// keeps the JSON order, 1 then 2.
		Assert.Equal(MUSceneID.Training, normal[0].jumpFor);
		Assert.Equal(default(MUSceneID), normal[1].jumpFor);
		Assert.Empty(data.missionDataList.GetMissionData("daily"));
		Assert.Null(data.missionDataList.GetMissionData("monthly"));

		var manager = new MUMissionTop.MissionManager();
		manager.UpdateMission(normal, "normal");
		// The manager keys lists by the exact string, so this empty list is kept under its own key
		// and "normal" is left unchanged.
		manager.UpdateMission(new List<MUMissionJWData.MissionData>(), "normal (UnityEngine.UI.Toggle)");
		Assert.Same(normal, manager.GetMissionList("normal"));
		Assert.Null(manager.GetMissionList("daily"));
	}

	[Fact]
	public void TakeOverInputNeedsASixteenCharacterCodeAndAnEightCharacterPassword()
	{
		// Reset before and after, so the component's state does not reach other tests.
		Host.Reset();
		var content = new GameObject("content").AddComponent<MUDCInheritingData>();
		// Only the 16-character code with the 8-character password passes; a 15-character code, a
		// 7-character password or an empty code each keep the decide button off.
		foreach (var (code, pass, ok) in new[] { ("0123456789ABCDEF", "pass1234", true), ("0123456789ABCDE", "pass1234", false), ("0123456789ABCDEF", "pass123", false), ("", "pass1234", false) })
		{
			content.SetContent(code, pass);
			Assert.Equal(ok, content.decidebuttonActive());
		}
		Host.Reset();
	}
}
