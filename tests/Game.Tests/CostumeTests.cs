// Tests of the cast list, costume setting, costume gacha, make costume and training, run as the player runs them with the server stand-in in-process; then the rules of the costume sort and filter and of the output status.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CostumeTests : GameRun
{
	/// <summary>
	/// The error list is copied before base.Dispose resets the engine and statics, so only errors
	/// logged while the test ran are counted. The assertion comes after the teardown, so a failing
	/// test still stops the server and deletes the device folders.
	/// </summary>
	public override void Dispose()
	{
		var errors = _errors.ToList();
		base.Dispose();
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	/// <summary>The player's data as the server keeps it (a login of its own, at the end of a test).</summary>
	private JsonNode ServerUser()
	{
		// Call adds this device's id, so this is a second login of the same user. The token it
		// returns is used at once for Actor/Status, which gives the server's record rather than
		// the client's cached copy.
		string token = (string)Call("General/Login", new JsonObject())["data"]["accessToken"];
		return Call("Actor/Status", new JsonObject { ["accessToken"] = token })["data"];
	}

	/// <summary>A returning player (the server in-process) logs in at the title, then opens the scene as the game's menus do; first-visit tutorial slides are closed.</summary>
	private void Open(MUSceneID scene, object data = null)
	{
		// Only the first Open in a test starts the server, creates the returning player and logs
		// in at the title. Later Opens reuse that session and only change scene.
		if (_server == null)
		{
			StartServer();
			ReturningPlayer();
			Load("Title");
			// -9 is a sentinel that the Init callback overwrites. RunUntil fails after its 20
			// seconds unless login reports code 0.
			int code = -9;
			MUGameManager.instance.Init((c, policy) => code = c);
			RunUntil(() => code == 0);
		}
		ChangeScene(scene, data, MUSceneTransitionType.QuickStar);
		// At most five tutorial pages are handled. Each pass taps the close button if it is shown,
		// or otherwise advances with OnPushNextArrow, and the assertion below fails if any slide
		// dialog is still open.
		for (int page = 0; page < 5 && Screen().Any(line => line.Contains("MUTutorialSlideDialog(Clone)/Window/Page")); page++)
		{
			if (Shows("閉じる"))
				Tap("閉じる");
			else
				Call("OnPushNextArrow");
			Host.RunSeconds(1f);
		}
		Assert.DoesNotContain(Screen(), line => line.Contains("MUTutorialSlideDialog(Clone)"));
	}

	/// <summary>
	/// Returns null when no object of the type is active, so asserting on the result being null or
	/// not checks whether a screen is up.
	/// </summary>
	private static T Find<T>() where T : Component => Object.FindObjectOfType<T>();

	/// <summary>Taps the list's row at the index (rows share one name, so the tap goes to the row itself).</summary>
	private static void Select(MUUIListViewController list, int index)
	{
		// The index follows GetComponentsInChildren order. The frame run afterwards lets the list
		// react before the caller acts on the selection.
		UnityEngine.EventSystems.EventSystem.Tap(list.GetComponentsInChildren<MUUIListItemView>()[index].gameObject);
		Host.RunFrame();
	}

	[Fact]
	public void CastListGreysLockedActorsThenShowsTheSelectedActorWithVoiceAndOpensItsCostumes()
	{
		Open(MUSceneID.CastSetting);
		var rows = Find<MUCastListTopMenu>().GetComponentsInChildren<MUCastListActorListItemView>();
		// Eight actor rows: the first six buttons are enabled, the last two are disabled, and the
		// last row is tinted to half grey.
		Assert.Equal(8, rows.Length);
		Assert.Equal(new[] { true, true, true, true, true, true, false, false }, rows.Select(r => r.GetComponent<Button>().enabled));
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), rows[7].GetComponent<Image>().color);

		Call("OnPushCastSelect", "ayari");
		Host.RunSeconds(1f);
		// The top menu is gone once an actor is chosen. "ayari" resolves to actor id 2, and that
		// id is carried into EditCostume.
		Assert.False(Find<MUCastListTopMenu>() != null);
		Assert.Equal(2, Find<MUCastListActor>().currentId);
		Assert.Contains("CastSetting/Select/Image: <ayari_00100>", Screen());
		Call("OnPushVoiceButton");
		Assert.True(Shows("任せて"));

		Call("OnPushEditCostume");
		// The lookup waits until EditCostume is both active and no longer transitioning, because
		// the scene root's info is read right after.
		RunUntil(() => SceneManager.GetActiveScene().name == "EditCostume" && !MUGameManager.instance.isTransitioningScene);
		Host.RunSeconds(1f);
		Assert.Equal(2, Find<MUCostumeSettingScene>().info.actorid);
	}

	[Fact]
	public void CostumeSettingPreviewsEquipsSortsShowsDetailAndChangesCast()
	{
		// The scene data 1 is the actor id; it is still 1 until the cast change further down.
		Open(MUSceneID.EditCostume, 1);
		var scene = Find<MUCostumeSettingScene>();
		Assert.Equal(new List<int> { 1001 }, scene.info.currentcostumesid);
		Assert.True(Shows("スタンダードトップス"));

		// Tapping the first costume window only previews the pair 1004/1005 in siminfo. The change
		// button then equips it, and the client copy of actor 1 is polled until it matches.
		Tap("MUCostumeWindowInfo(Clone)");
		Host.RunSeconds(1f);
		Assert.Equal(new List<int> { 1004, 1005 }, scene.siminfo.GetCostumeidList());
		Assert.True(Find<MUCostumeComparisonStatusWindow>().GetComponentInChildren<MUUIButton>().interactable);
		Tap("_changeButton");
		RunUntil(() => MUGameManager.instance.ownUserData.GetActorData(1).costumes.SequenceEqual(new[] { 1004, 1005 }));
		Host.RunSeconds(1f);

		Call("SortTest");
		Host.RunSeconds(1f);
		// Filtering to rarity four leaves no windows for this actor. The filter is reset to all
		// rarities afterwards so the detail button can be found.
		Call("FilterRarityChange", "FilterRarityFour");
		Tap("決定");
		Host.RunSeconds(1f);
		Assert.Empty(Object.FindObjectsOfType<MUCostumeWindowInfo>());
		Call("SortTest");
		Host.RunSeconds(1f);
		Call("FilterRarityChange", "FilterAllRarity");
		Tap("決定");
		Host.RunSeconds(1f);

		Tap("_detailButton");
		Host.RunSeconds(1f);
		Assert.True(Shows("衣装詳細"));
		Assert.True(Shows("きらめき リズムが少し上がる"));
		Tap("閉じる");
		Host.RunSeconds(1f);

		Call("OnPressCastSelectButton");
		Host.RunSeconds(1f);
		Call("OnPushRightArrow");
		Host.RunSeconds(1f);
		Tap("選択");
		Host.RunSeconds(1f);
		// The right arrow and the select button move the scene to a different actor.
		Assert.NotEqual(1, scene.info.actorid);

		Open(MUSceneID.Home);
		// Home's favourite actor now wears the appearances of the equipped pair. The server, asked
		// through a login of its own, holds the same costume list.
		MUHomeActor favorite = Object.FindObjectsOfType<MUHomeActor>().First(a => a.favoriteActor);
		Assert.Equal(new ulong[] { 1001001201, 1001001301 }, new[] { favorite.appearances[0].id, favorite.appearances[1].id });
		Assert.Equal(new JsonArray(1004, 1005).ToJsonString(), ServerUser()["actors"].AsArray().First(a => (int)a["actorId"] == 1)["costumes"].ToJsonString());

		Open(MUSceneID.EditCostume, 1);
		// Reopening the scene for actor 1 and switching to the bottoms tab shows the worn marker.
		Call("OnPressChangeCloth", "Bottoms");
		Assert.True(Shows("スタンダードボトムス") && Shows("<icon_costume_worn>"));
	}

	[Fact]
	public void CostumeGachaPagesDrawsAMultiSkipsToTheResultThenRefusesASingleWithoutTacarat()
	{
		Open(MUSceneID.CreateCostume);
		Assert.True(Shows("30") && Shows("90") && Shows("0") && Shows("250"));
		Call("OnPushNextGachaWindow");
		Host.RunSeconds(1f);
		Assert.Equal(2, Find<MUCostumeGachaTopMenu>().GetCurrentGachaOrderNo());
		Call("OnPushPrevGachaWindow");
		Host.RunSeconds(1f);

		// The owned count is taken before the draw so the result can be compared with it.
		int owned = MUGameManager.instance.ownUserData.costumes.Count;
		Tap("Multi");
		Host.RunSeconds(1f);
		// Screen lines carry a newline as the two characters backslash and n, so the expected text
		// spells it that way: 90 spent for 3 draws leaves 100 - 90 = 10.
		Assert.True(Shows("タカラットを90個使って3回引きますか？\\n所持 100→10"));
		Tap("引く");
		RunUntil(() => Find<MUCostumeGachaCompletionManager>() != null);
		Call("Skip");
		RunUntil(() => Find<MUCostumeGachaResult>() != null && Find<MUCostumeGachaResult>().GetComponentsInChildren<MUItemIcon>().Length == 3);
		Host.RunSeconds(1f);
		// One result dialog after another is acknowledged until none remains.
		while (Shows("OK"))
		{
			Tap("OK");
			Host.RunSeconds(1f);
		}
		Assert.Equal(10, MUGameManager.instance.ownUserData.tacarat);
		Assert.True(MUGameManager.instance.ownUserData.costumes.Count > owned);
		Call("ShowDetailDialog", "Icon1");
		Host.RunSeconds(1f);
		Assert.True(Shows("衣装詳細"));
		Tap("閉じる");
		Host.RunSeconds(1f);

		Call("OnPushReturnButton");
		Host.RunSeconds(1f);
		Tap("Single");
		Host.RunSeconds(1f);
		// With 10 left, a single draw on the first gacha is refused, and the server still holds 10
		// free tacarat.
		Assert.True(Shows("タカラットが不足しています"));
		Assert.Equal(10, (int)ServerUser()["freeTacarat"]);

		Tap("閉じる");
		Call("OnPushNextGachaWindow");
		Host.RunSeconds(1f);
		Tap("Single");
		Host.RunSeconds(1f);
		// The second gacha charges 0 for one draw. After that free draw, the same button shows the
		// shortage dialog.
		Assert.True(Shows("タカラットを0個使って1回引きますか？\\n所持 10→10"));
		Tap("引く");
		RunUntil(() => Find<MUCostumeGachaCompletionManager>() != null);
		Call("Skip");
		RunUntil(() => Shows("<ui_label_result>"));
		Call("OnPushReturnButton");
		Host.RunSeconds(1f);
		Tap("Single");
		Host.RunSeconds(1f);
		Assert.True(Shows("タカラットが不足しています"));
	}

	[Fact]
	public void MakeCostumeSpendsMaterialsShowsTheCompletionAndRefusesARecipeWithoutEnough()
	{
		Open(MUSceneID.MakeCostume);
		Call("OnPushMakeCostumeButton");
		Host.RunSeconds(1f);
		// The tab "1" and rarity 1 list the first recipe, which is the one shown by name.
		Tap("1");
		Call("OnPushRarityButton", "1");
		Assert.True(Shows("フリルトップス"));

		// Each cycle selects the first recipe, confirms, waits for the completion scene, taps it
		// to move on, and closes the done dialog. The three-second wait lets the list settle
		// before the next pass.
		for (int made = 0; made < 2; made++)
		{
			Select(Find<MUMakeCostumeCreateCostume>().GetComponentInChildren<MUUIListViewController>(), 0);
			Call("OnPushMakeButton", "_lvc");
			Host.RunSeconds(1f);
			Tap("作製");
			RunUntil(() => Find<MUCreateCostumeCompletionManager>() != null);
			Host.RunSeconds(1f);
			Tap("MUCreateCostumeCompletionManager(Clone)");
			RunUntil(() => Shows("作製完了"));
			Tap("閉じる");
			Host.RunSeconds(3f);
		}
		// Two makes leave costume 1002 owned and one unit of item 11.
		Assert.NotNull(MUGameManager.instance.ownUserData.costumes.AtId(1002));
		Assert.Equal(1, MUGameManager.instance.ownUserData.items.AtId(11).have);

		// A third attempt shows the cannot-make dialog, and item 11 is unchanged at one.
		Select(Find<MUMakeCostumeCreateCostume>().GetComponentInChildren<MUUIListViewController>(), 0);
		Call("OnPushMakeButton", "_lvc");
		Host.RunSeconds(1f);
		Assert.True(Shows("作製できません"));
		Assert.Equal(1, MUGameManager.instance.ownUserData.items.AtId(11).have);
	}

	[Fact]
	public void TrainingRaisesStatusAndSpendsEnneUnlocksAStoryThenRefusesPastTheDailyCount()
	{
		Open(MUSceneID.Training, 1);
		var list = Find<MUTrainingListView>().GetComponentInChildren<MUUIListViewController>();
		// Five rows at first; selecting row 0 opens it out to seven.
		Assert.Equal(5, list.itemInfosCount);
		Select(list, 0);
		Call("OnSelectListItem");
		Host.RunSeconds(0.5f);
		Assert.Equal(7, list.itemInfosCount);

		var messages = new List<string>();
		// Four runs of row 1. For each second over ten seconds, every one of the three messages
		// shown at that moment is added, in the order of the array. Any close button is tapped, so
		// the list records dialogs in the order they appeared.
		for (int run = 0; run < 4; run++)
		{
			Select(list, 1);
			Call("OnSelectListItem");
			Host.RunSeconds(1f);
			Tap("実行");
			Host.RunSeconds(0.5f);
			for (int second = 0; second < 10; second++)
			{
				messages.AddRange(new[] { "トレーニング結果", "実行可能回数を超えています", "「第2話 約束」が解放されました" }.Where(Shows));
				if (Shows("閉じる"))
					Tap("閉じる");
				Host.RunSeconds(1f);
			}
			if (run == 0)
			{
				// After the first run, enne is 9900 and actor 1's rhythm is 111.
				Assert.Equal(9900, MUGameManager.instance.ownUserData.enne);
				Assert.Equal(111, MUGameManager.instance.ownUserData.GetActorData(1).rhythm);
			}
		}
		Assert.Equal(new[] { "トレーニング結果", "トレーニング結果", "「第2話 約束」が解放されました", "トレーニング結果", "実行可能回数を超えています" }, messages);
		// The second and third runs spent 200 between them (9900 → 9700), and the refused fourth
		// left enne unchanged.
		Assert.Equal(9700, MUGameManager.instance.ownUserData.enne);

		Call("OnPressCastSelectButton");
		Host.RunSeconds(1f);
		Call("OnPushRightArrow");
		Host.RunSeconds(1f);
		Tap("決定");
		Host.RunSeconds(1f);
		Assert.DoesNotContain("Training/_charawindow/_name: 建神 百", Screen());
		// After the cast change, the name is no longer shown and the list keeps its seven rows.
		Assert.Equal(7, list.itemInfosCount);
	}

	/// <summary>An owned costume whose master record (resource "ch" + appearance) is in the master cache.</summary>
	private static MUCostumeData Costume(int id, int actor, ulong appearance, int rarity, string attribute, int rhythm, int series = 1)
	{
		// The master record carries the given rarity, attribute, series and rhythm, with 10 for
		// each other stat.
		var master = new Dictionary<string, object>
		{
			["costumeId"] = (long)id, ["name"] = "c" + id, ["resourceId"] = "ch" + appearance, ["attribute"] = attribute, ["rarity"] = (long)rarity,
			["actorId"] = (long)actor, ["seriesId"] = (long)series, ["rhythm"] = (long)rhythm, ["technique"] = 10L, ["physical"] = 10L, ["charisma"] = 10L,
		};
		MUCostumeMasterData.AddCache(PRITALIX.JWData.Create<PRITALIX.JWDataList<MUCostumeMasterData>>(new List<object> { master }));
		// The owned record's level is id % 10, so for example costume 12 is level 2.
		return PRITALIX.JWData.Create<MUCostumeData>(new Dictionary<string, object> { ["costumeId"] = (long)id, ["level"] = (long)id % 10, ["rhythm"] = (long)rhythm, ["technique"] = 10L, ["physical"] = 10L, ["charisma"] = 10L });
	}

	[Fact]
	public void SortAndFilterKeepTheActorsCostumesOfTheTabInTheChosenOrder()
	{
		// The reset and the wiped PlayerPrefs make SortData start from its defaults, because a new
		// SortData reads back what Apply saved.
		Host.Reset();
		PlayerPrefs.DeleteAll();
		var sort = new GameObject("sort").AddComponent<MUCostumeSortFilter>();
		// Costumes 1, 2 and 3 land in Tops, 4 in Bottoms and 6 in Set. Costume 5 belongs to actor
		// 2, so it appears in no tab for actor 1.
		var all = new List<MUCostumeWindowInfo.CostumeWindowInfo>
		{
			new MUCostumeWindowInfo.CostumeWindowInfo(Costume(1, 1, 1001001201, 2, "sora", 30)),
			new MUCostumeWindowInfo.CostumeWindowInfo(Costume(2, 1, 1002001201, 4, "mizu", 10)),
			new MUCostumeWindowInfo.CostumeWindowInfo(Costume(3, 1, 1003001201, 3, "sora", 20)),
			new MUCostumeWindowInfo.CostumeWindowInfo(Costume(4, 1, 1004001301, 4, "sora", 40)),
			new MUCostumeWindowInfo.CostumeWindowInfo(Costume(5, 2, 2005001201, 4, "sora", 50)),
			new MUCostumeWindowInfo.CostumeWindowInfo(Costume(6, 1, 1006001101, 1, "hibiki", 60)),
		};
		var data = new MUCostumeSortFilter.SortData();
		int[] Ids(MUCostumeWindowInfo.CostumeType type) => sort.GetSortFilteredCostumesData(all, data, 1, type).Select(c => c.basedata.id).ToArray();

		// The default order runs rarity 4, 3, 2 and also rhythm 10, 20, 30, so these data can't
		// tell those two keys apart.
		Assert.Equal(new[] { 2, 3, 1 }, Ids(MUCostumeWindowInfo.CostumeType.Tops));
		Assert.Equal(new[] { 4 }, Ids(MUCostumeWindowInfo.CostumeType.Bottoms));
		Assert.Equal(new[] { 6 }, Ids(MUCostumeWindowInfo.CostumeType.Set));

		data.sort = (int)MUCostumeSortToggle.CostumeSortFilterType.SortLow;
		data.sorttype = (int)MUCostumeSortToggle.CostumeSortFilterType.SortRhythm;
		// By rhythm, low to high is 10, 20, 30 (ids 2, 3, 1); high to low reverses it.
		Assert.Equal(new[] { 2, 3, 1 }, Ids(MUCostumeWindowInfo.CostumeType.Tops));
		data.sort = (int)MUCostumeSortToggle.CostumeSortFilterType.SortHigh;
		Assert.Equal(new[] { 1, 3, 2 }, Ids(MUCostumeWindowInfo.CostumeType.Tops));

		data.filterattribute = (int)MUCostumeSortToggle.CostumeSortFilterType.FilterElementSora;
		// Sora drops mizu costume 2, and rarity three then keeps only costume 3, still in high
		// order.
		Assert.Equal(new[] { 1, 3 }, Ids(MUCostumeWindowInfo.CostumeType.Tops));
		data.rarityfilter = (int)MUCostumeSortToggle.CostumeSortFilterType.FilterRarityThree;
		Assert.Equal(new[] { 3 }, Ids(MUCostumeWindowInfo.CostumeType.Tops));

		data.Apply();
		var kept = new MUCostumeSortFilter.SortData();
		// After Apply, a fresh SortData reads all four choices back unchanged.
		Assert.Equal((data.sort, data.sorttype, data.rarityfilter, data.filterattribute), (kept.sort, kept.sorttype, kept.rarityfilter, kept.filterattribute));
	}

	[Fact]
	public void OutputStatusAddsCostumesTheMatchingAttributeAndTheSeriesBonus()
	{
		// The reset gives a fresh game manager, so ownUserData holds only the two costumes added
		// here.
		Host.Reset();
		var own = MUGameManager.instance.ownUserData;
		own.SafeAddCostume(Costume(11, 1, 1001001201, 2, "sora", 30, 7));
		own.SafeAddCostume(Costume(12, 1, 1001001301, 2, "mizu", 20, 7));
		var actor = PRITALIX.JWData.Create<MUActorData>(new Dictionary<string, object> { ["actorId"] = 1L, ["rhythm"] = new Dictionary<string, object> { ["param"] = 100L } });
		var series = PRITALIX.JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesListInfo>(new Dictionary<string, object> { ["costumeseriesid"] = 7L, ["rhythm"] = 5L, ["charisma"] = 3L });

		var plain = new MUOutputStatus.Status(actor, new List<int> { 11, 12 }, null, MUStarAttr.None);
		// Rhythm is 100 + 30 + 20 = 150. Each other stat is 10 + 10 = 20, since the actor gives
		// only rhythm.
		Assert.Equal((150, 20, 20, 20), (plain.rhythm, plain.technique, plain.physical, plain.charisma));
		var bonus = new MUOutputStatus.Status(actor, new List<int> { 11, 12 }, series, MUStarAttr.Sora);
		// These values fit the series bonus (rhythm 5, charisma 3) plus a tenth of the sora
		// costume's stats (30 → 3, 10 → 1): 150 + 5 + 3 = 158, 20 + 1 = 21, and 20 + 3 + 1 = 24.
		Assert.Equal((158, 21, 21, 24), (bonus.rhythm, bonus.technique, bonus.physical, bonus.charisma));
		var unknown = new MUOutputStatus.Status(null, new List<int> { 99 }, null, MUStarAttr.None);
		// A null actor and an unknown costume id give zero for every stat instead of failing.
		Assert.Equal(0, unknown.rhythm + unknown.technique + unknown.physical + unknown.charisma);
	}
}
