// Stands in for the game's server: one handler for each API the game's Weltavan.ServerApi.SApis classes call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// MUServerApi.ResponseCode values answered here.
		private const int NOT_FOUND_MASTER = 10, NOT_FOUND_USER_DATA = 11, MONEY_LACK = 21, MEDAL_LACK = 22;
		private const int POLICY_UPDATE = 204, POLICY_VERSION_ERROR = 205, USER_EXISTS = 301;
		private const int NAME_EMPTY = 400, NAME_LENGTH = 401, NAME_FORBIDDEN = 402;
		private const int CONVERSION_DAY = 700, GIVED_LOGIN_BONUS = 800, EVENT_NOT_IN_SESSION = 1011;
		private const int SHOP_OUT_OF_TERM = 2001, SHOP_LIMIT = 2002, MISSION_ACCEPT_INVALID = 3001, TRAINING_COUNT_OVER = 8001;
		private const int GEM_LACK = 20, ITEM_LIMIT = 500, SHOP_TICKET_MAX = 2004, PURCHASE_DATA_ERROR = 9001;
		private const int TAKEOVER_PW_INVALID = 9101, TAKEOVER_DEVICE_INVALID = 9102, USER_NOT_EXISTS = 9103, TAKEOVER_USER_PLAYING = 9109, TAKEOVER_NOT_EXIST = 9110;
		private const int FRIEND_FOLLOW_MAX = 11001, FRIEND_FOLLOWER_MAX = 11002, FRIEND_ALREADY_FOLLOW = 11003, FRIEND_NOT_FOLLOW = 11004;
		
		private void Register()
		{
			// ---- user, login, settings ----
			Api("User/Exists", c => _devices.ContainsKey(c.Str("deviceId") ?? "") ? null : Fail(c, USER_NOT_EXISTS), false);
			Api("User/Create", c =>
			{
				string device = c.Str("deviceId"), name = c.Str("name");
				
				if (string.IsNullOrEmpty(device) || _devices.ContainsKey(device)) return Fail(c, USER_EXISTS);
				int nameCode = NameCode(name);
				if (nameCode != 0) return Fail(c, nameCode);
				
				// The game shows the policy before it creates a user and never sends PolicyAgree on that path.
				return O("accessToken", NewToken(NewUser(device, c.Str("os"), name.Trim())));
			}, false);
			Api("User/PolicyAgree", c =>
			{
				User u;
				if (!_devices.TryGetValue(c.Str("deviceId") ?? "", out u)) return Fail(c, USER_NOT_EXISTS);
				if (c.Int("policyVersion") != policyVersion) return Fail(c, POLICY_VERSION_ERROR);
				u.agreedPolicy = policyVersion;
				return O("accessToken", NewToken(u));
			}, false);
			Api("User/CancelBan", c =>
			{
				User u;
				if (!_devices.TryGetValue(c.Str("deviceId") ?? "", out u)) return Fail(c, USER_NOT_EXISTS);
				cautionUsers.Remove(u.id);
				return null;
			}, false);
			Api("General/Login", c =>
			{
				User u;
				if (!_devices.TryGetValue(c.Str("deviceId") ?? "", out u)) return Fail(c, USER_NOT_EXISTS);
				if (u.agreedPolicy < policyVersion) return Fail(c, POLICY_UPDATE, O("policyVersion", policyVersion));
				Count(u, "login");
				JsonObject user = UserJson(u, false);
				user["accessToken"] = NewToken(u);
				return user;
			}, false);
			Api("User/GeneralInfo", c => UserJson(c.user, false));
			Api("Actor/Status", c => UserJson(c.user, true));
			Api("User/HomeData", c => O(
				"mission", A("missions", "missions").Count(m => Claimable(c.user, m)),
				"present", c.user.presents.Count,
				"newInfoFlg", c.user.infoDay != Today(),
				"carousel", M("misc")["carousel"].AsArray().Select(b => { JsonObject o = Clone(b); o["imageUrl"] = Url((string)b["imageUrl"]); return (JsonNode)o; })));
			Api("Config/Get", c => M("misc")["config"], false);
			Api("Conversion/Check", c =>
			{
				c.root["assetBundleIncludeNumber"] = M("misc")["assetBundles"]["latestIncludeNumber"].DeepClone();
				if (c.user == null || c.user.conversionDay == Today()) return null;
				c.user.conversionDay = Today();
				return Fail(c, CONVERSION_DAY);
			}, false);
			Api("LoginBonus/Get", c =>
			{
				User u = c.user;
				if (!loginBonus || u.bonusDay == Today()) return Fail(c, GIVED_LOGIN_BONUS);
				JsonObject bonus = M("items")["loginBonus"].AsObject();
				JsonArray items = bonus["items"].AsArray();
				u.bonusDay = Today();
				u.bonusIndex = u.bonusIndex % items.Count + 1;
				JsonNode today = items[u.bonusIndex - 1];
				Grant(u, (string)today["itemType"], ToInt(today["itemId"]), ToInt(today["num"]));
				JsonObject data = Clone(bonus);
				data["index"] = u.bonusIndex;
				return data;
			});
			Api("AssetBundle/List", c => AssetBundleList(), false);
			Api("LoadingScreen/List", c => O("result", M("misc")["loadingScreens"].AsArray().Where(s => (string)s["purpose"] == c.Str("purpose"))), false);
			Api("Page", c =>
			{
				string name = c.Str("name") ?? "";
				if (M("misc")["pages"][name] == null) return Fail(c, NOT_FOUND_MASTER);
				if (name == "info" && c.user != null) c.user.infoDay = Today();
				return O("url", baseUrl + "page/" + name);
			}, false);
			Api("CostumeGacha/GachaPage", c => O("url", baseUrl + "page/gacha/" + c.Str("name")), false);
			Api("Tips/List", c => O("list", M("misc")["tips"]), false);
			Api("Voice/SituationList", c => O("result", M("misc")["voices"].AsArray().Where(v => (string)v["situation"] == c.Str("situation"))), false);
			
			// ---- actors and costumes ----
			Api("Actor/List", c => O("list", A("actors", "profiles").Select(p => O("actorId", p["actorId"], "idx", p["idx"], "unlocked", p["unlocked"] != null ? ToInt(p["unlocked"]) : 1, "name", p["name"]))));
			Api("CastList/ActorMainList", c =>
			{
				Count(c.user, "cast");
				return O("list", A("actors", "profiles").Select(p =>
				{
					JsonObject o = Clone(p);
					o["unlocked"] = p["unlocked"] != null ? ToInt(p["unlocked"]) : 1;
					o["favor"] = Favor(c.user, ToInt(p["actorId"]));
					o["unread"] = 0;
					return (JsonNode)o;
				}));
			});
			Api("Costume/UserList", c => O(
				"list", c.user.costumes.Values,
				"master", c.user.costumes.Keys.Select(id => Costume(id)).Where(m => m != null)));
			Api("Costume/MasterList", c => O("list", c.Ints("costumeIds").Select(id => Costume(id)).Where(m => m != null)), false);
			Api("MUServerApisEditCostume/MasterSeriesList", c => O("result", O("actorid", c.user.favoriteActorId, "result", M("costumes")["series"])));
			Api("MUServerApisEditCostume/ActorSetCostume", c =>
			{
				JsonObject actor;
				List<int> ids = c.Ints("costumeids");
				if (!c.user.actors.TryGetValue(c.Int("actorid"), out actor)) return Fail(c, NOT_FOUND_MASTER);
				if (ids.Count == 0 || ids.Any(id => !c.user.costumes.ContainsKey(id))) return Fail(c, NOT_FOUND_USER_DATA);
				actor["costumes"] = N(ids);
				Count(c.user, "costume");
				return null;
			});
			Api("WaitingRoom/ActorRoomList", c =>
			{
				int actorId = c.Int("actorId");
				JsonObject actor;
				List<int> worn = c.user.actors.TryGetValue(actorId, out actor) ? actor["costumes"].AsArray().Select(ToInt).ToList() : new List<int>();
				JsonObject room = M("misc")["waitingRoom"].AsObject();
				return O("result", O(
					"musicList", room["music"].AsArray().Where(m => ToInt(m["actorId"]) == actorId),
					"voiceList", room["voices"].AsArray().Where(v => ToInt(v["actorId"]) == actorId),
					"costumeList", O("tops", worn.Count > 1 ? worn[0] : 0, "bottoms", worn.Count > 1 ? worn[1] : 0, "set", worn.Count == 1 ? worn[0] : 0)));
			});
			
			// ---- costume gacha ----
			Api("CostumeGacha/SeriesList", c => O("seriesList", A("costumes", "gachaSeries").Select(g =>
			{
				JsonObject series = Clone(g, "lineup", "materialGroupId");
				foreach (JsonNode button in series["gachaButtonList"].AsArray())
					button["isFirstFree"] = (bool)button["isFirstFree"] && !c.user.gachaDrawn.Contains(ToInt(button["gachaId"]));
				return (JsonNode)series;
			})));
			Api("CostumeGacha/Draw", c =>
			{
				User u = c.user;
				JsonNode series = A("costumes", "gachaSeries").FirstOrDefault(g => g["gachaButtonList"].AsArray().Any(b => ToInt(b["gachaId"]) == c.Int("gachaId")));
				if (series == null) return Fail(c, NOT_FOUND_MASTER);
				JsonNode button = series["gachaButtonList"].AsArray().First(b => ToInt(b["gachaId"]) == c.Int("gachaId"));
				int cost = (bool)button["isFirstFree"] && !u.gachaDrawn.Contains(c.Int("gachaId")) ? 0 : ToInt(button["mainUseAmount"]);
				if (u.freeTacarat + u.paidTacarat < cost) return Fail(c, GEM_LACK);
				
				int fromFree = Math.Min(cost, u.freeTacarat);
				u.freeTacarat -= fromFree;
				u.paidTacarat -= cost - fromFree;
				u.gachaDrawn.Add(c.Int("gachaId"));
				Count(u, "gacha");
				
				// Each draw picks from the series lineup by weight; a costume drawn again rises a grade (ten more levels) up to grade 3, past that its series' materials come instead.
				JsonArray lineup = series["lineup"].AsArray(), drawn = new JsonArray(), grades = new JsonArray(), materials = new JsonArray();
				for (int i = 0; i < ToInt(button["drawCount"]); i++)
				{
					int pick = _random.Next(lineup.Sum(l => ToInt(l["weight"])));
					JsonNode entry = lineup.First(l => (pick -= ToInt(l["weight"])) < 0);
					int costumeId = ToInt(entry["costumeId"]);
					JsonObject costume;
					
					if (!u.costumes.TryGetValue(costumeId, out costume))
					{
						costume = AddCostume(u, costumeId);
						u.grades[costumeId] = 1;
					}
					else
					{
						int before = u.grades.GetValueOrDefault(costumeId, 1), after = Math.Min(before + 1, 3);
						u.grades[costumeId] = after;
						costume["maxLevel"] = ToInt(costume["maxLevel"]) + (after - before) * 10;
						grades.Add(O("costumeId", costumeId, "before", ToInt(costume["maxLevel"]) - (after - before) * 10, "after", costume["maxLevel"]));
						
						foreach (JsonNode m in after == before ? ContentGroup(ToInt(series["materialGroupId"]))?["itemList"]?.AsArray() ?? new JsonArray() : new JsonArray())
						{
							JsonNode item = Find("items", "items", "itemId", ToInt(m["itemId"]));
							Grant(u, (string)item["itemType"], ToInt(m["itemId"]), ToInt(m["num"]));
							materials.Add(O("itemId", m["itemId"], "itemType", item["itemType"], "name", item["name"], "resourceId", item["resourceId"], "num", m["num"]));
						}
					}
					
					drawn.Add(costume.DeepClone());
				}
				
				return O("result", O(
					"masterList", drawn.Select(d => ToInt(d["costumeId"])).Distinct().Select(id => Costume(id)),
					"costumeList", drawn, "gradeList", grades, "givedMaterialList", materials, "extraBonusList", new JsonArray(),
					"freeTacarat", u.freeTacarat, "paidTacarat", u.paidTacarat));
			});
			
			// ---- make costume, items ----
			Api("MakeCostume/RecipeData", c => O("costumeDataList", A("items", "recipes").GroupBy(r => ToInt(r["actorId"])).Select(g => O(
				"actorId", g.Key,
				"costumeList", g.Select(r =>
				{
					JsonNode m = Costume(ToInt(r["costumeId"]));
					return (JsonNode)O("recipeId", r["recipeId"], "costumeId", r["costumeId"], "actorId", r["actorId"], "name", m["name"], "resourceId", m["resourceId"], "rarity", m["rarity"], "materialList", r["materialList"]);
				})))));
			Api("MakeCostume/ItemData", c => O("result", A("items", "items").Select(i => ItemJson(i, "have", Have(c.user, ToInt(i["itemId"]))))));
			Api("MakeCostume/MakeCostumed", c =>
			{
				User u = c.user;
				JsonNode recipe = Find("items", "recipes", "recipeId", c.Int("recipeId"));
				if (recipe == null || ToInt(recipe["costumeId"]) != c.Int("costumeId")) return Fail(c, NOT_FOUND_MASTER);
				JsonArray materials = recipe["materialList"].AsArray();
				if (materials.Any(m => Have(u, ToInt(m["itemId"])) < ToInt(m["num"]))) return Fail(c, NOT_FOUND_USER_DATA);
				
				foreach (JsonNode m in materials)
				{
					u.items[ToInt(m["itemId"])] -= ToInt(m["num"]);
				}
				
				Count(u, "make");
				int costumeId = ToInt(recipe["costumeId"]);
				JsonObject costume;
				
				if (!u.costumes.TryGetValue(costumeId, out costume))
				{
					u.grades[costumeId] = 1;
					return O("result", O("costumeData", AddCostume(u, costumeId), "givedMaterialId", 0));
				}
				
				// A costume made again rises a grade (ten more levels) up to grade 3; past that its materials come back.
				int before = u.grades[costumeId], after = Math.Min(before + 1, 3);
				int given = before == after ? ToInt(recipe["contentGroupId"]) : 0;
				u.grades[costumeId] = after;
				costume["maxLevel"] = ToInt(costume["maxLevel"]) + (after - before) * 10;
				
				foreach (JsonNode i in ContentGroup(given)?["itemList"]?.AsArray() ?? new JsonArray())
				{
					Grant(u, "material", ToInt(i["itemId"]), ToInt(i["num"]));
				}
				
				return O("result", O("grade", O("before", before, "after", after), "costumeData", costume, "givedMaterialId", given));
			});
			Api("Item/ContentGroup", c =>
			{
				JsonNode group = ContentGroup(c.Int("contentGroupId"));
				if (group == null) return Fail(c, NOT_FOUND_MASTER, O("result", new JsonArray()));
				return O("result", new[] { O("contentGroupId", group["contentGroupId"], "itemList", group["itemList"].AsArray().Select(i =>
					ItemJson(Find("items", "items", "itemId", ToInt(i["itemId"])), "num", ToInt(i["num"])))) });
			}, false);
			
			// ---- presents and shop ----
			Api("Present/List", c => O("list", Presents(c.user).Select(p => (JsonNode)PresentJson(p))));
			Api("Present/Receive", c =>
			{
				JsonNode p = Presents(c.user).FirstOrDefault(x => ToInt(x["presentId"]) == c.Int("presentId"));
				if (p == null) return Fail(c, NOT_FOUND_USER_DATA);
				if (!Receivable(c.user, p)) return Fail(c, ITEM_LIMIT);
				return O("item", Receive(c.user, p));
			});
			Api("Present/ReceiveAll", c =>
			{
				List<JsonNode> done = Presents(c.user).Where(p => Receivable(c.user, p)).ToList();
				return O("count", done.Count, "list", done.Select(p => Receive(c.user, p)).ToList());
			});
			Api("Shop/List", c => O("list", A("items", "shop").Where(s => (string)s["displayType"] == c.Str("displayType"))));
			Api("Shop/Buy", c =>
			{
				JsonNode s = Find("items", "shop", "shopItemId", c.Int("shopItemId"));
				if (s == null) return Fail(c, NOT_FOUND_MASTER);
				User u = c.user;
				int price = ToInt(s["price"]), num = ToInt(s["num"]);
				if ((string)s["priceType"] == "money")
				{
					if (string.IsNullOrEmpty(c.Str("receipt"))) return Fail(c, PURCHASE_DATA_ERROR);
					u.paidTacarat += num;
				}
				else
				{
					if (u.freeTacarat + u.paidTacarat < price) return Fail(c, GEM_LACK);
					if ((string)s["displayType"] == "ticket" && u.ticket + num > u.ticketMax) return Fail(c, SHOP_TICKET_MAX);
					int free = Math.Min(price, u.freeTacarat);
					u.freeTacarat -= free;
					u.paidTacarat -= price - free;
					Grant(u, (string)s["displayType"] == "ennu" ? "money" : "ticket", 0, num);
				}
				return UserJson(u, false);
			});
			
			// ---- missions ----
			Api("Mission/MissionList", c =>
			{
				string type = c.Str("type") ?? "all";
				JsonObject lists = new JsonObject();
				
				foreach (string t in new[] { "normal", "daily", "weekly", "limited" })
				{
					lists[t] = N(A("missions", "missions").Where(m => (type == "all" || type == t) && (string)m["missionType"] == t && !c.user.claimed.Contains(ToInt(m["missionId"])))
						.Select(m => (JsonNode)MissionJson(c.user, m)));
				}
				
				return O("completion", M("missions")["completion"], "missionList", lists);
			});
			Api("Mission/MissionAccept", c =>
			{
				JsonNode m = Find("missions", "missions", "missionId", c.Int("missionId"));
				if (m == null || !Claimable(c.user, m)) return Fail(c, MISSION_ACCEPT_INVALID);
				Claim(c.user, m);
				return null;
			});
			Api("Mission/MissionAcceptAll", c =>
			{
				List<JsonNode> done = A("missions", "missions").Where(m => Claimable(c.user, m)).ToList();
				done.ForEach(m => Claim(c.user, m));
				return O("count", done.Count, "list", done.Select(m => O("reward", m["reward"])));
			});
			
			// ---- trade ----
			Api("Trade/ExchangeList", c => O("list", A("items", "exchanges")
				.Where(e => (string)e["displayType"] == c.Str("displayType") && (c.Int("actorId") == 0 || ToInt(e["actorId"]) == 0 || ToInt(e["actorId"]) == c.Int("actorId")))
				.Select(e =>
				{
					JsonObject o = Clone(e);
					o["buyCount"] = c.user.bought.GetValueOrDefault(ToInt(e["shopExchangeId"]));
					o["userEexchangeTargetItemCount"] = Have(c.user, ToInt(e["exchangeSendItemId"]));
					return (JsonNode)o;
				})));
			Api("Trade/Buy", c =>
			{
				User u = c.user;
				int count = c.Int("count");
				JsonNode e = Find("items", "exchanges", "shopExchangeId", c.Int("shopExchangeId"));
				if (e == null) return Fail(c, NOT_FOUND_MASTER);
				int id = ToInt(e["shopExchangeId"]), medal = ToInt(e["exchangeSendItemId"]), price = ToInt(e["exchangeSendItemCount"]) * count;
				if (!InTerm(e)) return Fail(c, SHOP_OUT_OF_TERM);
				if (count < 1 || u.bought.GetValueOrDefault(id) + count > ToInt(e["saleCount"])) return Fail(c, SHOP_LIMIT);
				if (Have(u, medal) < price) return Fail(c, MEDAL_LACK);
				u.items[medal] -= price;
				u.bought[id] = u.bought.GetValueOrDefault(id) + count;
				Grant(u, (string)e["reward"]["contentKind"], ToInt(e["reward"]["contentId"]), ToInt(e["reward"]["num"]) * count);
				Count(u, "trade");
				return null;
			});
			
			// ---- stories ----
			Api("Novel/Actor/List", c => O("list", A("stories", "novels").Where(n => ToInt(n["actorId"]) == c.Int("actorId")).Select(n => (JsonNode)NovelJson(c.user, n, true))));
			Api("Novel/Event/List", c => O("list", A("stories", "novels").Where(n => c.Int("eventRenditionId") != 0 && ToInt(n["eventRenditionId"]) == c.Int("eventRenditionId")).Select(n => (JsonNode)NovelJson(c.user, n, false))));
			Api("Novel/Start", c =>
			{
				JsonNode n = Find("stories", "novels", "novelNo", c.Int("novelNo"));
				if (n == null) return Fail(c, NOT_FOUND_MASTER);
				if (NovelStatus(c.user, n) == "yet") c.user.novels[c.Int("novelNo")] = "playing";
				return null;
			});
			Api("Novel/Finish", c =>
			{
				JsonNode n = Find("stories", "novels", "novelNo", c.Int("novelNo"));
				if (n == null) return Fail(c, NOT_FOUND_MASTER);
				bool first = NovelStatus(c.user, n) != "finished";
				c.user.novels[c.Int("novelNo")] = "finished";
				Count(c.user, "novel");
				if (first) Grant(c.user, (string)n["reward"]["contentKind"], ToInt(n["reward"]["contentId"]), ToInt(n["reward"]["num"]));
				return NovelJson(c.user, n, first);
			});
			Api("Play/List", c => Repertoires(c.user, "regular"));
			Api("Play/Rehearsal/List", c => Repertoires(c.user, "rehearsal"));
			Api("Play/Event/List", c =>
			{
				JsonObject data = Repertoires(c.user, "event");
				data["eventSpecial"] = N(M("stories")["eventRendition"]["eventSpecial"]);
				return data;
			});
			Api("Play/Event/Info", c => InTerm(M("stories")["eventRendition"]) ? M("stories")["eventRendition"] : Fail(c, EVENT_NOT_IN_SESSION));
			Api("Play/Event/Reward", c => M("stories")["eventReward"]);
			Api("Play/Event/BoostItemList", c => O("list", A("items", "items").Where(i => (string)i["itemType"] == "boost").Select(i => (JsonNode)ItemJson(i, "num", Have(c.user, ToInt(i["itemId"]))))));
			Api("Play/Event/UseBoostItem", c =>
			{
				int itemId = c.Int("itemId");
				if (Have(c.user, itemId) < 1) return Fail(c, NOT_FOUND_USER_DATA);
				c.user.items[itemId]--;
				return null;
			});
			Api("Play/SingerList", c =>
			{
				List<JsonNode> singers = A("stories", "singers").Where(s => c.Int("singerId") == 0 || ToInt(s["singerId"]) == c.Int("singerId")).ToList();
				return singers.Count == 0 ? Fail(c, NOT_FOUND_MASTER, O("list", new JsonArray())) : O("list", singers);
			});
			Api("Play/Mission", c =>
			{
				JsonNode master = M("stories")["songMissions"][c.Int("repertoireMissionId").ToString()];
				if (master == null) return Fail(c, NOT_FOUND_MASTER);
				// A mission is got once the record reaches its value; the first answer that shows it got marks it new and grants its reward.
				JsonObject data = Clone(master), set = data["missionDataList"].AsObject();
				foreach (var (list, record) in new[] { ("scoreList", "maxScore"), ("comboList", "maxCombo"), ("playList", "playCount") })
				{
					for (int i = 0; i < set[list].AsArray().Count; i++)
					{
						JsonNode m = set[list][i];
						m["isGet"] = ToInt(set[record]) >= ToInt(m["value"]);
						m["isNewGet"] = (bool)m["isGet"] && c.user.songMissions.Add(c.Int("repertoireMissionId") + "/" + list + "/" + i);
						if ((bool)m["isNewGet"]) Grant(c.user, "material", ToInt(m["reward"]["itemId"]), ToInt(m["reward"]["num"]));
					}
				}
				return data;
			});
			
			// ---- training ----
			Api("MUServerApisTraining/TrainingActorGet", c => O("actorid", c.user.trainingActorId));
			Api("MUServerApisTraining/TrainingActorList", c =>
			{
				if (!c.user.actors.ContainsKey(c.Int("actorid"))) return Fail(c, NOT_FOUND_MASTER);
				c.user.trainingActorId = c.Int("actorid");
				return O("groupTrainingList", Trainings(c.user));
			});
			Api("MUServerApisTraining/TrainingActorExe", c =>
			{
				User u = c.user;
				JsonObject actor;
				JsonNode group = A("misc", "trainings").FirstOrDefault(g => g["trainingList"].AsArray().Any(t => ToInt(t["trainingId"]) == c.Int("trainingid")));
				if (group == null || !u.actors.TryGetValue(c.Int("actorid"), out actor)) return Fail(c, NOT_FOUND_MASTER);
				JsonNode training = group["trainingList"].AsArray().First(t => ToInt(t["trainingId"]) == c.Int("trainingid"));
				string runKey = c.Int("actorid") + "/" + group["trainingGroupName"];
				int level = ToInt(training["effectfintype"]), favorBefore = ToInt(actor["favor"]);
				List<string> unlocked = new List<string>();
				
				int code = TrainingsLeft(u, group, runKey) <= 0 ? TRAINING_COUNT_OVER
					: u.enne < ToInt(training["useMoney"]) ? MONEY_LACK
					: favorBefore < ToInt(training["restrictedFavor"]) ? NOT_FOUND_USER_DATA : 0;
				
				if (code == 0)
				{
					string effect = (string)training["effecttype"];
					u.enne -= ToInt(training["useMoney"]);
					u.trainingRuns[runKey] = u.trainingRuns.GetValueOrDefault(runKey) + 1;
					
					foreach (string stat in new[] { "rhythm", "technique", "physical", "charisma" }.Where(s => effect == "special" || effect == s))
					{
						actor[stat]["param"] = ToInt(actor[stat]["param"]) + 10 * level;
					}
					
					actor["favor"] = Math.Min(favorBefore + level, ToInt(actor["maxFavor"]));
					Count(u, "training");
					unlocked = A("stories", "novels").Where(n => ToInt(n["actorId"]) == c.Int("actorid") && (string)n["unlockType"] == "favor"
						&& favorBefore < ToInt(n["unlockValue"]) && ToInt(actor["favor"]) >= ToInt(n["unlockValue"])).Select(n => (string)n["name"]).ToList();
				}
				
				c.code = code;
				return O(
					"allstatus", O("isStatusUp", code == 0, "upstatuscount", code != 0 ? 0 : (string)training["effecttype"] == "special" ? 4 : 1, "money", u.enne,
						"unlockstorys", unlocked.Select(s => O("storyname", s))),
					"groupTrainingList", Trainings(u));
			});
			
			// ---- profile ----
			Api("Profile/ProfileGet", c =>
			{
				User u;
				if (!_users.TryGetValue(c.Int("profileUserId"), out u)) return Fail(c, NOT_FOUND_USER_DATA);
				return O("profile", PlayerJson(c.user, u));
			});
			Api("Profile/SetFavoriteActor", c =>
			{
				if (!c.user.actors.ContainsKey(c.Int("actorId"))) return Fail(c, NOT_FOUND_MASTER);
				c.user.favoriteActorId = c.Int("actorId");
				return null;
			});
			Api("Profile/SetNickName", c =>
			{
				int code = NameCode(c.Str("nickname"));
				if (code != 0) return Fail(c, code);
				c.user.name = c.Str("nickname").Trim();
				return null;
			});
			Api("Profile/SetComment", c =>
			{
				string comment = c.Str("comment") ?? "";
				if (NgWord(comment)) return Fail(c, NAME_FORBIDDEN);
				c.user.comment = comment;
				return null;
			});
			
			// ---- take over ----
			Api("MUServerApisInheritingData/CreateId", c =>
			{
				string id;
				do id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(); while (_users.Values.Any(u => u.takeOverId == id));
				c.user.takeOverId = id;
				c.user.takeOverPassword = null;
				return O("id", id);
			});
			Api("MUServerApisInheritingData/SetIdAndPassword", c =>
			{
				if (string.IsNullOrEmpty(c.user.takeOverId) || c.Str("id") != c.user.takeOverId) return Fail(c, TAKEOVER_DEVICE_INVALID);
				if (string.IsNullOrEmpty(c.Str("password"))) return Fail(c, TAKEOVER_PW_INVALID);
				c.user.takeOverPassword = c.Str("password");
				return null;
			});
			Api("MUServerApisInheritingData/TakeOverData", c =>
			{
				string device = c.Str("deviceId") ?? "";
				User u = _users.Values.FirstOrDefault(x => x.takeOverId != null && x.takeOverId == c.Str("id") && x.takeOverPassword != null && x.takeOverPassword == c.Str("password"));
				if (_devices.ContainsKey(device)) return Fail(c, TAKEOVER_USER_PLAYING);
				if (u == null || device == "") return Fail(c, TAKEOVER_NOT_EXIST);
				_devices.Remove(u.deviceId);
				_devices[device] = u;
				u.deviceId = device;
				u.os = c.Str("os");
				u.takeOverId = u.takeOverPassword = null;
				
				if (u.token != null)
				{
					_tokens.Remove(u.token);
					u.token = null;
				}
				
				return null;
			}, false);
			
			// ---- friends ----
			foreach (JsonNode p in A("friends", "players"))
			{
				User npc = NewUser("player-" + p["userId"], "android", (string)p["name"], ToInt(p["userId"]));
				npc.rank = ToInt(p["rank"]);
				npc.favoriteActorId = ToInt(p["favoriteActorId"]);
				npc.comment = (string)p["comment"];
			}
			
			Api("Friend/Search", c =>
			{
				User u;
				if (!_users.TryGetValue(c.Int("friendUserId"), out u)) return Fail(c, NOT_FOUND_USER_DATA);
				return O("user", PlayerJson(c.user, u));
			});
			Api("Friend/FollowList", c => O("list", c.user.follows.Select(id => (JsonNode)PlayerJson(c.user, _users[id]))));
			Api("Friend/FollowerList", c => O("list", _users.Values.Where(u => u.follows.Contains(c.user.id)).Select(u => (JsonNode)PlayerJson(c.user, u))));
			Api("Friend/Follow", c =>
			{
				User u;
				if (!_users.TryGetValue(c.Int("friendUserId"), out u) || u == c.user) return Fail(c, NOT_FOUND_USER_DATA);
				if (c.user.follows.Contains(u.id)) return Fail(c, FRIEND_ALREADY_FOLLOW);
				if (c.user.follows.Count >= ToInt(M("friends")["followMax"])) return Fail(c, FRIEND_FOLLOW_MAX);
				if (_users.Values.Count(x => x.follows.Contains(u.id)) >= ToInt(M("friends")["followerMax"])) return Fail(c, FRIEND_FOLLOWER_MAX);
				c.user.follows.Add(u.id);
				return null;
			});
			Api("Friend/Unfollow", c => c.user.follows.Remove(c.Int("friendUserId")) ? null : Fail(c, FRIEND_NOT_FOLLOW));
		}
		
		// ---- state ----
		
		private User NewUser(string device, string os, string name, int userId = 0)
		{
			JsonNode start = M("misc")["start"];
			User u = new User
			{
				id = userId != 0 ? userId : _nextUserId++, deviceId = device, os = os, name = name, agreedPolicy = policyVersion,
				enne = ToInt(start["enne"]), ticket = ToInt(start["ticket"]), ticketMax = ToInt(start["ticketMax"]),
				freeTacarat = ToInt(start["freeTacarat"]), paidTacarat = ToInt(start["paidTacarat"]),
			};
			
			foreach (KeyValuePair<string, JsonNode> item in start["items"].AsObject())
			{
				u.items[int.Parse(item.Key)] = ToInt(item.Value);
			}
			
			foreach (JsonNode p in start["presents"]?.AsArray() ?? new JsonArray())
			{
				u.presents.Add(p.DeepClone());
			}
			
			foreach (JsonNode a in A("actors", "actors"))
			{
				int id = ToInt(a["actorId"]);
				u.actors[id] = O("actorId", id, "favor", 0, "maxFavor", a["maxFavor"], "level", 1, "exp", 0, "nextExp", 100,
					"rhythm", Status(a["rhythm"]), "technique", Status(a["technique"]), "physical", Status(a["physical"]), "charisma", Status(a["charisma"]),
					"costumes", a["costumes"]);
				
				foreach (JsonNode costume in a["costumes"].AsArray().Concat(a["owned"]?.AsArray() ?? new JsonArray()))
				{
					AddCostume(u, ToInt(costume));
				}
			}
			
			_users[u.id] = u;
			_devices[device] = u;
			
			foreach (JsonNode p in A("friends", "players").Where(p => (bool)p["followsNew"]))
			{
				User npc;
				if (_users.TryGetValue(ToInt(p["userId"]), out npc) && npc != u) npc.follows.Add(u.id);
			}
			
			return u;
		}
		
		/// <summary>A player as another sees them (MUProfileJWData.ProfileData, MUFriendJWData.FollowerData): following is the viewer's follow, followed theirs.</summary>
		private JsonObject PlayerJson(User viewer, User u)
		{
			JsonObject actor = u.actors[u.favoriteActorId];
			List<int> worn = actor["costumes"].AsArray().Select(ToInt).ToList();
			return O("userId", u.id, "nickname", u.name, "level", u.rank, "comment", u.comment,
				"following", viewer.follows.Contains(u.id), "followed", u.follows.Contains(viewer.id),
				"costumes", worn.Select(id => Costume(id)).Where(m => m != null),
				"favoriteActor", O("actorId", u.favoriteActorId,
					"rhythm", actor["rhythm"]["param"], "technique", actor["technique"]["param"], "physical", actor["physical"]["param"], "charisma", actor["charisma"]["param"],
					"costumes", worn));
		}
		
		private static JsonObject Status(JsonNode param)
		{
			return O("param", param, "level", 1, "exp", 0, "nextExp", 100);
		}
		
		private JsonObject AddCostume(User u, int costumeId)
		{
			JsonNode m = Costume(costumeId);
			JsonObject costume = O("costumeId", costumeId, "level", 1, "maxLevel", m["maxLevel"], "exp", 0, "nextExp", 100,
				"rhythm", m["rhythm"], "technique", m["technique"], "physical", m["physical"], "charisma", m["charisma"]);
			u.costumes[costumeId] = costume;
			return costume;
		}
		
		/// <summary>The user as MUUserData/MUOwnUserData read it: profile, wallet, actors and (with costumes) the owned costumes.</summary>
		private JsonObject UserJson(User u, bool costumes)
		{
			JsonObject o = O("userId", u.id, "name", u.name, "userRank", u.rank, "favoriteActorId", u.favoriteActorId,
				"enne", u.enne, "ticket", u.ticket, "ticketMax", u.ticketMax, "freeTacarat", u.freeTacarat, "paidTacarat", u.paidTacarat,
				"actors", u.actors.Values);
			
			if (costumes)
			{
				o["costumes"] = N(u.costumes.Values);
			}
			
			return o;
		}
		
		private static int Have(User u, int itemId)
		{
			return u.items.GetValueOrDefault(itemId);
		}
		
		private static int Favor(User u, int actorId)
		{
			JsonObject actor;
			return u != null && u.actors.TryGetValue(actorId, out actor) ? ToInt(actor["favor"]) : 0;
		}
		
		private static void Grant(User u, string kind, int id, int num)
		{
			switch (kind)
			{
			case "money": u.enne += num; break;
			case "ticket": u.ticket += num; break;
			case "takaratto":
			case "gem": u.freeTacarat += num; break;
			default: u.items[id] = Have(u, id) + num; break;
			}
		}
		
		/// <summary>The user's presents, each given a presentId and a recievedDate when first listed.</summary>
		private static List<JsonNode> Presents(User u)
		{
			int next = u.presents.Select(p => ToInt(p["presentId"])).DefaultIfEmpty(0).Max();
			foreach (JsonNode p in u.presents.Where(p => p["presentId"] == null))
			{
				p["presentId"] = ++next;
				p["recievedDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			}
			return u.presents;
		}
		
		private static JsonObject PresentJson(JsonNode p)
		{
			return O("presentId", p["presentId"], "name", p["name"], "note", p["summary"], "num", p["num"], "resourceId", p["resourceId"],
				"itemType", p["contentKind"], "itemId", p["contentId"], "islimit", p["expireDate"] != null, "expireDate", p["expireDate"], "recievedDate", p["recievedDate"]);
		}
		
		/// <summary>Currencies always fit; an item fits while its count stays within the item's limitNum.</summary>
		private bool Receivable(User u, JsonNode p)
		{
			JsonNode item = Find("items", "items", "itemId", ToInt(p["contentId"]));
			return item == null || Have(u, ToInt(p["contentId"])) + ToInt(p["num"]) <= ToInt(item["limitNum"]);
		}
		
		/// <summary>Grants a present, removes it from the box and answers it as the game's PresentItemData (have = the amount received).</summary>
		private static JsonObject Receive(User u, JsonNode p)
		{
			Grant(u, (string)p["contentKind"], ToInt(p["contentId"]), ToInt(p["num"]));
			u.presents.Remove(p);
			return O("resourceId", p["resourceId"], "itemType", p["contentKind"], "itemId", p["contentId"], "have", p["num"], "name", p["name"]);
		}
		
		private static void Count(User u, string counter)
		{
			u.counters[counter] = u.counters.GetValueOrDefault(counter) + 1;
		}
		
		private JsonObject ItemJson(JsonNode item, string countKey, int count)
		{
			JsonObject o = Clone(item);
			o[countKey] = count;
			return o;
		}
		
		private JsonNode ContentGroup(int id)
		{
			return Find("items", "contentGroups", "contentGroupId", id);
		}
		
		private int NameCode(string name)
		{
			name = name?.Trim() ?? "";
			return name.Length == 0 ? NAME_EMPTY : name.Length > ToInt(M("misc")["nameMax"]) ? NAME_LENGTH : NgWord(name) ? NAME_FORBIDDEN : 0;
		}
		
		private bool NgWord(string text)
		{
			return M("misc")["ngWords"].AsArray().Any(w => text.Contains((string)w, StringComparison.OrdinalIgnoreCase));
		}
		
		private static bool InTerm(JsonNode record)
		{
			string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			return string.CompareOrdinal((string)record["startDate"], now) <= 0 && string.CompareOrdinal(now, (string)record["endDate"]) <= 0;
		}
		
		private string Url(string path)
		{
			return path.StartsWith("/") ? baseUrl + path.Substring(1) : path;
		}
		
		private static int MissionCount(User u, JsonNode m)
		{
			return Math.Min(ToInt(m["max"]), u.counters.GetValueOrDefault((string)m["counter"]));
		}
		
		private static bool Claimable(User u, JsonNode m)
		{
			return !u.claimed.Contains(ToInt(m["missionId"])) && MissionCount(u, m) >= ToInt(m["max"]);
		}
		
		private static JsonObject MissionJson(User u, JsonNode m)
		{
			JsonObject o = Clone(m, "counter");
			o["count"] = MissionCount(u, m);
			o["achievedCount"] = Claimable(u, m) ? 1 : 0;
			return o;
		}
		
		/// <summary>Mission rewards go to the present box.</summary>
		private static void Claim(User u, JsonNode m)
		{
			u.claimed.Add(ToInt(m["missionId"]));
			u.presents.Add(m["reward"].DeepClone());
		}
		
		/// <summary>A novel is locked below its unlockValue: the actor's favor ("favor") or the event's points ("point").</summary>
		private string NovelStatus(User u, JsonNode n)
		{
			string status;
			if (u.novels.TryGetValue(ToInt(n["novelNo"]), out status)) return status;
			int have = (string)n["unlockType"] == "favor" ? Favor(u, ToInt(n["actorId"])) : (string)n["unlockType"] == "point" ? ToInt(M("stories")["eventRendition"]["point"]["now"]) : int.MaxValue;
			return have < ToInt(n["unlockValue"]) ? "locked" : "yet";
		}
		
		private JsonObject NovelJson(User u, JsonNode n, bool reward)
		{
			JsonObject o = reward ? Clone(n, "actorId") : Clone(n, "actorId", "reward");
			o["status"] = NovelStatus(u, n);
			return o;
		}
		
		private JsonObject Repertoires(User u, string kind)
		{
			JsonArray list = M("stories")[kind].AsArray();
			return O("repertoireList", list, "logData", O("repertoireId", list.Count > 0 ? ToInt(list[0]["repertoireId"]) : 0, "performerId", u.favoriteActorId, "singerId", 0));
		}
		
		private int TrainingsLeft(User u, JsonNode group, string runKey)
		{
			if (u.trainingDay != Today())
			{
				u.trainingDay = Today();
				u.trainingRuns.Clear();
			}
			
			return ToInt(group["trainingMaxCount"]) - u.trainingRuns.GetValueOrDefault(runKey);
		}
		
		/// <summary>The training groups for the user's training actor, trainingMaxCount being the runs left today.</summary>
		private IEnumerable<JsonNode> Trainings(User u)
		{
			return A("misc", "trainings").Select(g =>
			{
				JsonObject o = Clone(g);
				o["trainingMaxCount"] = TrainingsLeft(u, g, u.trainingActorId + "/" + g["trainingGroupName"]);
				return (JsonNode)o;
			}).ToList();
		}
	}
}
