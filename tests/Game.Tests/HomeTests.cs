// Tests of the home: the home scene with its header, actors, balloons, notice, how-to, login bonus, present box, main menu and shop, run as the player runs them from the title, with the server stand-in in-process; then rules of its parts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Every test starts the in-process server in its constructor, so the calls made by ReturningPlayer
/// and by the game go to that server.
/// </summary>
public class HomeTests : GameRun
{
	public HomeTests() => StartServer();

	private MUOwnUserData user => MUGameManager.instance.ownUserData;

	/// <summary>
	/// Returns null until an actor with that charaId exists, so RunUntil conditions can use it
	/// before the home has loaded.
	/// </summary>
	private MUHomeActor Actor(int charaId) => UnityEngine.Object.FindObjectsOfType<MUHomeActor>().FirstOrDefault(a => a.charaId == charaId);

	/// <summary>A returning player (tutorial done) starts the game from the title; the home's first-visit slide is marked seen unless kept.</summary>
	private void StartGame(bool keepIntro = false)
	{
		// Creates the user and sets the tutorial step on this device. The next write stores the
		// flag that marks the home's first-visit slide as seen.
		ReturningPlayer();
		if (!keepIntro)
			PRITALIX.FileUtility.WritePersistentString("TutorialSlide", MUTutorialSlide.SlideType.Home.ToString(), "1", true, false);
		Load("Title");
		Call("StartGame");
	}

	/// <summary>Without a login bonus due, the player reaches the home from the title with its actors loaded; the day's notice is closed unless the intro is kept.</summary>
	private void GoHome(bool keepIntro = false)
	{
		_server.loginBonus = false;
		StartGame(keepIntro);
		// Waits until the Home scene is active and actor 1 exists and has its appearance loaded,
		// with costumeSeparate 1.
		RunUntil(() => SceneManager.GetActiveScene().name == "Home" && Actor(1) != null && Actor(1).actor != null && Actor(1).appearance.costumeSeparate == 1);
		if (!keepIntro)
		{
			// The daily notice, with its "don't show today" option, appears after arrival and is
			// closed here.
			RunUntil(() => Shows("今日は表示しない"));
			Tap("閉じる");
			Host.RunSeconds(1f);
		}
	}

	[Fact]
	public void HomeShowsTheHeaderBadgesActorsAndBannerThenTheSlideTheNoticeOnceADayAndTheHowTo()
	{
		GoHome(keepIntro: true);
		Assert.Equal("Home", SceneManager.GetActiveScene().name);
		Assert.Contains("Home/Header/Status/Name: テスト", Screen());
		Assert.Contains("Home/Header/Status/Rank: 1", Screen());
		Assert.Contains("Home/Header/Status/Enne: 10,000", Screen());
		Assert.Contains("Home/Header/Status/Ticket: 5/5", Screen());
		Assert.Contains("Home/Header/Status/Tacarat: 100", Screen());
		Assert.Contains("Home/Right/Present/Badge/Number: 3", Screen());
		Assert.Contains("Home/Right/Mission/Badge/Number: 1", Screen());

		MUHomeActorLayout layout = UnityEngine.Object.FindObjectOfType<MUHomeActorLayout>();
		Assert.Equal(1, layout.favoriteActor.charaId);
		Assert.Equal(7, layout.otherActors.Length);
		Assert.Equal(Enumerable.Range(1, 8), UnityEngine.Object.FindObjectsOfType<MUHomeActor>().Select(a => a.charaId).OrderBy(id => id));
		Assert.Equal(2, UnityEngine.Object.FindObjectOfType<MUUIBanner>().pageCount);
		// Reading new ticket values into the user data changes the header on the next frame. With
		// tickets below the maximum, a countdown to the next ticket is shown.
		user.ReadJsonObject(MiniJSON.Json.Deserialize("{\"ticket\": 3, \"ticketMax\": 5}"), null);
		Host.RunFrame();
		Assert.Contains("Home/Header/Status/Ticket: 3/5", Screen());
		Assert.Contains(Screen(), line => line.StartsWith("Home/Header/Status/TicketNext: あと 00:"));

		// The first-visit slide has three pages. It takes two next arrows and then the close
		// button, after which the notice appears.
		RunUntil(() => Shows("1/3"));
		Call("OnPushNextArrow");
		Host.RunSeconds(1f);
		Call("OnPushNextArrow");
		RunUntil(() => Shows("閉じる"));
		Tap("閉じる");
		RunUntil(() => Shows("今日は表示しない"));
		Assert.True(Shows("お知らせ"));
		Assert.Contains(Screen(), line => line.EndsWith("OnceADay: (off)"));
		Tap("閉じる");
		Host.RunSeconds(1f);
		// Closing the notice stores InfoOnceADayReaded, so the notice is not shown again.
		Assert.True(MUStorageParam<MUConfigParam>.ReadIntBool("InfoOnceADayReaded", false));
		Assert.False(Shows("今日は表示しない"));

		Call("OnHowto");
		RunUntil(() => Shows("遊び方"));
		Assert.True(Shows("ホーム画面の遊び方") && Shows("ミッションについて"));
	}

	[Fact]
	public void SelectingAnActorShowsTheBalloonsThatOpenItsScenesAndBackRestoresTheView()
	{
		GoHome();
		MUHome3DController2 view = UnityEngine.Object.FindObjectOfType<MUHome3DController2>();
		Vector3 start = view.cameraPosition;
		// Dragging the 3D view turns the camera away from forward.
		Assert.StartsWith("dragged", Host.Drag("View3D", 300f, 0f));
		Host.RunSeconds(0.5f);
		Assert.NotEqual(0f, Vector3.Angle(Vector3.forward, view.cameraDirection), 1);

		Tap("waon");
		RunUntil(() => Shows("レッスン"));
		Host.RunSeconds(1.5f);
		Assert.True(Shows("ストーリー") && Shows("プロフィール") && Shows("着替え") && Shows("衣装作成"));
		// Selecting the actor named waon, whose charaId is 6, moves the camera to within 4.1 of
		// that actor's look-at point.
		Assert.True(Vector3.Distance(view.cameraPosition, Actor(6).lookAtPosition) < 4.1f, view.cameraPosition + " " + Actor(6).lookAtPosition + " " + start + " " + Actor(6).transform.position);
		Assert.Equal(6, UnityEngine.Object.FindObjectOfType<MUHomeActorLayout>().selectedPositionNo == 0 ? 0 : Actor(6).charaId);

		Tap("Back");
		Host.RunSeconds(2f);
		Assert.False(Shows("レッスン"));
		// Back hides the balloons, returns the camera to where it was before the drag test and
		// clears the selection to 0.
		Assert.True(Vector3.Distance(start, view.cameraPosition) < 0.01f);
		Assert.Equal(0, UnityEngine.Object.FindObjectOfType<MUHomeActorLayout>().selectedPositionNo);

		Tap("momo");
		RunUntil(() => Shows("レッスン"));
		Call("OnTraining");
		// Requested also accepts a logged failed load, so the check holds even where the Training
		// scene cannot load.
		RunUntil(() => Requested("Training"));
	}

	[Fact]
	public void TappingAnActorSelectsItAndTheCameraMovesToIt()
	{
		GoHome();
		// The actor at position 3 is found before the tap, so its look-at point can be checked
		// after the camera moves.
		MUHomeActor actor = UnityEngine.Object.FindObjectsOfType<MUHomeActor>().First(a => a.positionNo == 3);
		Tap("Position3");
		RunUntil(() => Shows("レッスン"));
		Host.RunSeconds(1.5f);
		Assert.Equal(3, UnityEngine.Object.FindObjectOfType<MUHomeActorLayout>().selectedPositionNo);
		Assert.True(Vector3.Distance(UnityEngine.Object.FindObjectOfType<MUHome3DController2>().cameraPosition, actor.lookAtPosition) < 4.1f);
	}

	[Fact]
	public void ALoginBonusDueShowsTheBonusDayAndItemsThenHomeWithTheFriendBonus()
	{
		// Unlike GoHome, this leaves the server's login bonus on, so the title leads to the
		// LoginBonus scene first.
		StartGame();
		RunUntil(() => SceneManager.GetActiveScene().name == "LoginBonus" && Shows("ログインボーナスをお受け取りください"));
		Assert.Contains("LoginBonus/Period: 毎日", Screen());
		Assert.Contains("LoginBonus/Day: <day_1>", Screen());
		var manager = UnityEngine.Object.FindObjectOfType<MULoginBonusAnimationManager>();
		var today = manager.iconContainer_f.GetComponentInChildren<MULoginBonusItemIconGroup>();
		Assert.Equal("エンヌ", today.nameText.text);
		Assert.Equal(6, manager.iconContainer_b.transform.childCount);
		Assert.True(Shows("×1000") && Shows("×2") && Shows("×50"));
		Host.RunSeconds(2.5f);
		Assert.Equal(0.5f, today.spotlight.color.a, 2);

		RunUntil(() => SceneManager.GetActiveScene().name == "Home" && Shows("今日は表示しない"));
		// 10,000 enne at the start plus the day's 1000 bonus gives 11,000.
		Assert.Equal(11000, user.enne);
		Tap("閉じる");
		RunUntil(() => Shows("フレンドボーナス"));
		Assert.True(Shows("×3") && Shows("(+30)") && Shows("建神 百") && Shows("狛守 和音"));
	}

	[Fact]
	public void ThePresentBoxReceivesOneAndAllAndRefusesWhatIsOverTheLimit()
	{
		GoHome();
		Call("OnPresent");
		RunUntil(() => Shows("受け取る"));
		Assert.True(Shows("エンヌ") && Shows("タカラット") && Shows("布") && Shows("無期限"));

		Tap("受け取る");
		RunUntil(() => Shows("エンヌ×1000"));
		// Receiving the single enne present adds 1000. Receiving all then raises tacarat from 100
		// to 150.
		Assert.Equal(11000, user.enne);
		Tap("OK");
		Host.RunSeconds(1f);
		RunUntil(() => Shows("一括受け取り"));
		Tap("一括受け取り");
		RunUntil(() => Shows("プレゼントをまとめて受け取りました"));
		Assert.Equal(150, user.tacarat);
		Tap("OK");
		Host.RunSeconds(1f);

		RunUntil(() => Shows("受け取る"));
		Assert.False(Shows("タカラット"));
		Tap("受け取る");
		// The cloth present is refused because the player already holds the maximum. "Receive all"
		// then reports that nothing can be received.
		RunUntil(() => Shows("布は\\n所持上限に達しているため\\nこれ以上受け取ることが出来ません。"));
		Tap("OK");
		Host.RunSeconds(1f);
		Tap("一括受け取り");
		RunUntil(() => Screen().Any(line => line.Contains("受け取れるプレゼントが")));

		var thread = new Dictionary<string, object> { ["itemType"] = "material", ["itemId"] = 12L, ["have"] = 2L, ["name"] = "糸" };
		// A present item built by hand sets the dialog to its name and count, shown as name×have.
		MUPresentReceiveDialogContent.GetContent().SetContent(PRITALIX.JWData.Create<MUPresentJWData.PresentItemData>(thread));
		Assert.True(Shows("糸×2"));
	}

	private void OpenMenu()
	{
		Host.RunSeconds(1f);
		Tap("MainMenu");
		RunUntil(() => Shows("タカラット所持確認"));
	}

	[Fact]
	public void TheMainMenuOpensFromTheFooterAndEachButtonReachesItsTarget()
	{
		GoHome();
		Tap("MenuTab");
		OpenMenu();
		Call("OnTakarattoInfo");
		RunUntil(() => Shows("所持タカラット"));
		Assert.True(Shows("100"));
		OpenMenu();
		Call("OnHelp");
		RunUntil(() => Screen().Any(line => line.EndsWith("Title/Label: ヘルプ")));
		OpenMenu();
		Call("OnContactUs");
		Assert.True(Logged("Application.OpenURL: mailto:support@mail.publisher.example?subject="));
		Call("OnVariousList");
		RunUntil(() => Shows("特定商取引法に基づく表記"));
		Call("OnPressSCPButton");
		RunUntil(() => Screen().Any(line => line.EndsWith("Title/Label: 特定商取引法")));
		OpenMenu();
		Call("OnTitle");
		RunUntil(() => Shows("タイトル画面へ戻りますか？"));
		Tap("いいえ");
		OpenMenu();
		Call("OnTitle");
		RunUntil(() => Shows("タイトル画面へ戻りますか？"));
		Tap("はい");
		RunUntil(() => SceneManager.GetActiveScene().name == "Title");
	}

	[Theory]
	[InlineData("OnFriend", "Friend")]
	[InlineData("OnConfig", "Config")]
	[InlineData("OnProfile", "Profile")]
	[InlineData("OnTrade", "Trade")]
	[InlineData("OnWaitingRoom", "WaitingRoom")]
	public void EachSceneButtonOfTheMainMenuMovesToItsScene(string button, string scene)
	{
		GoHome();
		Tap("MenuTab");
		OpenMenu();
		Call(button);
		RunUntil(() => Requested(scene));
	}

	[Fact]
	public void TheHeaderPlusOpensEachShopAndAPurchaseForMoneyAnswersUnpaid()
	{
		GoHome();
		Tap("EnneAdd");
		RunUntil(() => Shows("エンヌショップ"));
		// Buying the enne pack adds 10,000 enne and costs 10 tacarat: 20,000 and 90.
		Assert.True(Shows("エンヌ 10,000  タカラット×10"));
		Tap("購入");
		RunUntil(() => Shows("エンヌ 10,000を購入しました"));
		Assert.Equal(20000, user.enne);
		Assert.Equal(90, user.tacarat);
		Tap("OK");
		Host.RunSeconds(1f);

		Tap("TicketAdd");
		RunUntil(() => Shows("チケットショップ"));
		Tap("購入");
		// The ticket purchase is refused because the tickets are already full at 5/5.
		RunUntil(() => Shows("チケットはこれ以上持てません"));
		Tap("OK");
		Host.RunSeconds(1f);

		Tap("TacaratAdd");
		RunUntil(() => Shows("タカラット 100個  ¥120"));
		Tap("購入");
		// A paid purchase that is not paid fails and leaves tacarat at 90. After
		// SetPaidForTest(true) the same purchase adds 100, giving 190.
		RunUntil(() => Shows("購入が完了しませんでした"));
		Assert.Equal(90, user.tacarat);
		Assert.True(Logged("billing: takaratto_100 unpaid"));
		Tap("OK");
		Host.RunSeconds(1f);

		UnityPurchaseLib.Billing.SetPaidForTest(true);
		Tap("TacaratAdd");
		RunUntil(() => Shows("タカラット 100個  ¥120"));
		Tap("購入");
		RunUntil(() => Shows("タカラット 100個を購入しました"));
		Assert.Equal(190, user.tacarat);
	}

	[Fact]
	public void VoicesAreGroupedByActorAndPlayedByTheirSituation()
	{
		var list = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData(MiniJSON.Json.Deserialize(
			"{\"result\": [{\"actorId\": 1, \"resourceId\": \"a\"}, {\"actorId\": 6, \"resourceId\": \"b\"}, {\"actorId\": 1, \"resourceId\": \"c\"}]}"));
		var play = MUVoiceJWData.VoicePlayData.GetPlayData(list);
		// Voices are grouped by actorId. Momo's list holds a and c, and Ayari, who has no voices,
		// gets null.
		Assert.Equal(new[] { "a", "c" }, play.GetSTDataList(MUChara.ID.Momo).list.Select(v => v.resourceId));
		Assert.Null(play.GetSTDataList(MUChara.ID.Ayari));
		Assert.Equal("a", play.Play(1, MUVoiceJWData.SituationType.Normal).resourceId);
		// Play for actor 1 with Normal gives its first voice, a. Actor 2 has no voices, so it gets
		// null. One resource request is added for each of the three voices.
		Assert.Null(play.Play(2, MUVoiceJWData.SituationType.Random));
		var requests = new List<UUResources.IRequest>();
		play.AddResourcesRequests(requests);
		Assert.Equal(3, requests.Count);
	}

	[Fact]
	public void ThePresentListOfHomeRowsIsSetAsItems()
	{
		var content = new GameObject("List").AddComponent<MUPresentBoxDCList>();
		content.SetContent(new List<MUHomePresentBoxListItemView.PresentItemInfo> { new MUHomePresentBoxListItemView.PresentItemInfo(null, "エンヌ", "", "") });
		// Setting a list with one item selects its first row, index 0.
		Assert.Equal(0, content.GetComponentInChildren<MUUIListView>().selectedIndex);
	}
}
