// Tests of the game's framework: JWData, SafeValue, the UUUpdate family, loops and delays on the frame clock, MUStorageParam, and the MUUUTest job.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MiniJSON;
using PRITALIX;
using PRITALIX.AssetBundle;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

#pragma warning disable CS0649

public class FrameworkSample : JWData
{
	public enum Kind { None, Small, Large }

	public int number;
	public long big;
	public float rate;
	public bool flag;
	public string text;
	public DateTime time;
	public List<int> values;
	public Dictionary<string, int> scores;
	public string kept = "kept";
	public Kind kind;
	public Kind size;

	public override int id => number;

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.Property("number", ref number, 7);
		proc.Property("big", ref big, 0L);
		proc.Property("rate", ref rate, 0.5f);
		proc.Property("flag", ref flag, false);
		proc.Property("text", ref text, string.Empty);
		proc.Property("time", ref time, default(DateTime));
		proc.Property("values", ref values);
		proc.Property("scores", ref scores);
		proc.Property("kept", ref kept);
		proc.EnumProperty("kind", ref kind);
		proc.ValueFromStringProperty("size", ref size, new Dictionary<string, Kind> { { "small", Kind.Small }, { "large", Kind.Large } });
	}
}

public class FrameworkShelf : JWData
{
	public FrameworkSample main;
	public List<FrameworkSample> list;
	public FrameworkSample[] array;
	public JWDataListDictionary<FrameworkSample> byId = new JWDataListDictionary<FrameworkSample>();

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.DataProperty("main", ref main, this);
		proc.DataProperty("list", ref list, this);
		proc.DataProperty("array", ref array, this);
		proc.DataProperty("byId", ref byId, this);
	}
}

public class FrameworkLooper : MonoBehaviour {}

public class FrameworkTestParam : MUStorageParam<FrameworkTestParam> {}

public class FrameworkTests : GameRun
{
	// JWData

	[Fact]
	public void JWDataReadsValuesAndUsesDefaultsForMissingKeys()
	{
		var s = JWData.CreateWithJsonString<FrameworkSample>(
			"{\"number\":\"12\",\"big\":5000000000,\"rate\":2,\"flag\":1,\"text\":34,\"time\":\"2020-01-02 03:04:05\"," +
			"\"values\":[1,2,3],\"scores\":{\"a\":1,\"b\":2},\"kind\":2,\"size\":\"small\"}");
		// The string "12" is parsed into the int field, and the number 34 is read into the string
		// field as "34", so each Property reader converts the JSON value rather than requiring the
		// exact type.
		Assert.Equal(12, s.number);
		// 5000000000 is above int.MaxValue, so this shows that the long field keeps the full
		// value.
		Assert.Equal(5000000000L, s.big);
		Assert.Equal(2f, s.rate);
		Assert.True(s.flag);
		Assert.Equal("34", s.text);
		Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), s.time);
		Assert.Equal(new[] { 1, 2, 3 }, s.values);
		Assert.Equal(2, s.scores["b"]);
		Assert.Equal("kept", s.kept);
		// The enum is read by its number: None is 0, Small is 1 and Large is 2, so the 2 in the
		// JSON gives Large.
		Assert.Equal(FrameworkSample.Kind.Large, s.kind);
		// ValueFromStringProperty maps the string through the given dictionary, so "small" becomes
		// Kind.Small.
		Assert.Equal(FrameworkSample.Kind.Small, s.size);

		// A null value and a value that cannot be parsed ("x" for a float) both fall back to the
		// defaults passed to Property, 7 and 0.5. Keys that are absent do the same. "kept" has no
		// default argument, so it keeps its initializer.
		var empty = JWData.CreateWithJsonString<FrameworkSample>("{\"number\":null,\"rate\":\"x\"}");
		Assert.Equal(7, empty.number);
		Assert.Equal(0.5f, empty.rate);
		Assert.Equal(string.Empty, empty.text);
		Assert.Null(empty.values);
		Assert.Equal("kept", empty.kept);
		// CreateWithJsonString returns null when the text is a JSON array or is not JSON at all,
		// rather than an empty object.
		Assert.Null(JWData.CreateWithJsonString<FrameworkSample>("[1]"));
		Assert.Null(JWData.CreateWithJsonString<FrameworkSample>("not json"));
	}

	[Fact]
	public void JWDataWritesWhatItReads()
	{
		var s = JWData.CreateWithJsonString<FrameworkSample>("{\"number\":3,\"text\":\"名前\",\"rate\":0.25,\"time\":\"2021-05-06 07:08:09\",\"values\":[4],\"kind\":1,\"size\":\"large\"}");
		// MiniJSON gives back whole numbers as long, so the written values are compared with 3L
		// and 1L. kind is written as its number and size as its mapped string.
		var json = (Dictionary<string, object>)Json.Deserialize(s.GetJson());
		Assert.Equal(3L, json["number"]);
		Assert.Equal("名前", json["text"]);
		Assert.Equal(1L, json["kind"]);
		Assert.Equal("large", json["size"]);

		var again = JWData.CreateWithJsonString<FrameworkSample>(s.GetJson());
		// Reading the written JSON and writing it again gives the same text, so every field
		// written here is read back unchanged.
		Assert.Equal(s.GetJson(), again.GetJson());
		Assert.Equal(new DateTime(2021, 5, 6, 7, 8, 9), again.time);
		Assert.Equal(0.25f, again.rate);
	}

	[Fact]
	public void JWDataReadsNestedDataListsAndArrays()
	{
		// The 5 inside "list" is not an object, so it is skipped and the list keeps only the
		// records 2 and 3. byId is indexed by each record's id, which FrameworkSample takes from
		// number.
		var shelf = JWData.CreateWithJsonString<FrameworkShelf>(
			"{\"main\":{\"number\":1},\"list\":[{\"number\":2},5,{\"number\":3}],\"array\":[{\"number\":4}],\"byId\":[{\"number\":8,\"text\":\"a\"},{\"number\":9}]}");
		Assert.Equal(1, shelf.main.number);
		Assert.Equal(new[] { 2, 3 }, shelf.list.Select(x => x.number));
		Assert.Equal(4, shelf.array.Single().number);
		Assert.Equal("a", shelf.byId.AtId(8).text);
		Assert.Null(shelf.byId.AtId(10));

		var copy = JWData.CreateWithJsonString<FrameworkShelf>(shelf.GetJson());
		Assert.Equal(shelf.GetJson(), copy.GetJson());

		// crc 4000000000 fits only an unsigned field, so pack.crc is compared with a uint. The
		// second manifest omits version and crc and gives mainAssetName.
		var pack = JWData.CreateWithJsonString<AssetBundlePack>(
			"{\"name\":\"Chara_0001.uupk\",\"groupName\":\"chara\",\"crc\":4000000000,\"size\":12," +
			"\"assetBundleManifests\":[{\"assetBundleName\":\"a\",\"version\":2,\"crc\":7},{\"assetBundleName\":\"b\",\"mainAssetName\":\"b_main\"}]}");
		Assert.Equal(4000000000u, pack.crc);
		Assert.Equal(new[] { "a", "b" }, pack.assetBundleManifests.Select(m => m.assetBundleName));
		Assert.Equal(2, pack.assetBundleManifests.At(0).version);
		Assert.Equal("b_main", pack.assetBundleManifests.At(1).mainAssetName);

		var manifest = pack.assetBundleManifests.At(0);
		// A manifest survives a round trip through its Base64 form. The compressed Base64 of the
		// pack's JSON survives a round trip through NewWithCompressedString.
		var decoded = ManifestData.NewWithBase64String<AssetBundleManifestData>(manifest.ToBase64String());
		Assert.Equal(7u, decoded.crc);
		Assert.Equal("a", decoded.assetBundleName);
		var compressed = Convert.ToBase64String(UUCompression.Compress(pack.GetJson()));
		Assert.Equal(pack.GetJson(), AssetBundlePack.NewWithCompressedString(compressed).GetJson());
	}

	[Fact]
	public void JWDataCreateTakesAKeyAndTheObjectModel()
	{
		var root = Json.Deserialize("{\"list\":[{\"number\":1},{\"number\":2}],\"one\":{\"number\":5}}");
		// Create with a key reads the value stored under that key in the given dictionary. The
		// extension form on the deserialized root does the same.
		var list = JWData.Create<JWDataList<FrameworkSample>>(SafeValue.AsDictionary(root), "list");
		Assert.Equal(2, list.Count);
		Assert.Equal(2, list.AtId(2).number);
		Assert.Equal(5, root.Create<FrameworkSample>("one").number);
		Assert.Null(JWData.Create<FrameworkSample>(root, "missing"));
		// A missing key gives null. So does a key whose value has the wrong shape, here an object
		// where a list is asked for.
		Assert.Null(JWData.Create<JWDataList<FrameworkSample>>(root, "one"));
	}

	[Fact]
	public void JWDataDictionariesKeepOneRecordPerId()
	{
		var byId = new JWDataListDictionary<FrameworkSample>();
		// Two records share id 1, so the later one ("c") replaces the earlier one and two records
		// remain.
		byId.AddRange(new[] { Sample(1, "a"), Sample(2, "b"), Sample(1, "c") });
		Assert.Equal(2, byId.Count);
		Assert.Equal("c", byId.AtId(1).text);
		// Remove matches by id, not by the other fields, so a new record with id 2 removes the
		// stored one. A second Remove finds nothing and returns false.
		Assert.True(byId.Remove(Sample(2, "other")));
		Assert.False(byId.ContainsId(2));
		Assert.False(byId.Remove(Sample(2, "other")));

		var notes = new MULocalNotificationDataDictionary();
		foreach (int type in new[] { 2005, 1 })
		{
			var data = new MULocalNotificationData();
			// subId is type * 10, so the record for 2005 gets 20050, as checked below.
			data.SetData(type, "message " + type, new DateTime(2024, 1, 1, 12, 0, 0), true, type * 10);
			notes.Add(data);
		}
		var json = (Dictionary<string, object>)Json.Deserialize(notes.GetJson());
		// The keys are sorted by length so the check does not depend on the dictionary's order.
		// The notification dictionary writes a JSON object keyed by each id as a string.
		Assert.Equal(new[] { "1", "2005" }, json.Keys.OrderBy(k => k.Length));

		var read = new MULocalNotificationDataDictionary();
		Assert.True(read.ReadJson(notes.GetJson(), null));
		Assert.True(read.ContainsId(2005));
		Assert.Equal("message 2005", read.AtId(2005).message);
		Assert.Equal(20050, read.AtId(2005).subId);
		Assert.Equal(2, read.Count);
	}

	static FrameworkSample Sample(int number, string text) => new FrameworkSample { number = number, text = text };

	// SafeValue

	[Fact]
	public void SafeValueGivesDefaultsForMissingOrWrongValues()
	{
		var dict = SafeValue.AsDictionary(Json.Deserialize("{\"code\":700,\"text\":\"12\",\"time\":\"2024-02-03 04:05:06\",\"list\":[1,2],\"bad\":{}}"));
		Assert.Equal(700, SafeValue.GetInt(dict, "code", -1));
		// The string "12" is parsed to 12. The object under "bad", a missing key and a null
		// dictionary all return the given default of -1.
		Assert.Equal(12, SafeValue.GetInt(dict, "text"));
		Assert.Equal(-1, SafeValue.GetInt(dict, "bad", -1));
		Assert.Equal(-1, SafeValue.GetInt(dict, "none", -1));
		Assert.Equal(-1, SafeValue.GetInt(null, "code", -1));
		Assert.Equal("700", SafeValue.GetString(dict, "code"));
		Assert.Equal("x", SafeValue.GetString(dict, "none", "x"));
		Assert.Equal(new DateTime(2024, 2, 3, 4, 5, 6), SafeValue.GetDateTime(dict, "time"));
		// A value that is not a date string gives DateTime.MinValue. A missing list gives an empty
		// list, not null.
		Assert.Equal(DateTime.MinValue, SafeValue.GetDateTime(dict, "code"));
		Assert.Equal(2, SafeValue.GetList(dict, "list").Count);
		Assert.Empty(SafeValue.GetList(dict, "none"));
		Assert.Null(SafeValue.AsDictionary("text"));
		// A value that is not a dictionary gives null from AsDictionary. The extension overload
		// returns its argument instead.
		Assert.Same(dict, "text".AsDictionary(dict));
	}

	// The UUUpdate family

	[Fact]
	public void QueuesRunInTurnWhileUpdatesRunSideBySide()
	{
		var log = new List<string>();
		// A local function builds new waits for each run, because each wait is finished once it
		// has run.
		List<UUUpdate> Waits() => new List<UUUpdate>
		{
			UUUpdateWait.New(0.5f, f => log.Add("short " + f)),
			UUUpdateWait.New(1f, f => log.Add("long " + f)),
		};

		// In a queue the waits run one after the other: the 0.5 s wait takes 2 steps of 0.25 and
		// the 1 s wait takes 4, so there are 6 calls. UUUpdates runs them together, so the longest
		// wait decides: 4 calls.
		Assert.Equal(6, Run(UUUpdateQueues.New(Waits(), f => log.Add("queue " + f))));
		Assert.Equal(new[] { "short True", "long True", "queue True" }, log);

		log.Clear();
		Assert.Equal(4, Run(UUUpdates.New(Waits(), f => log.Add("updates " + f))));
		Assert.Equal(new[] { "short True", "long True", "updates True" }, log);

		var played = new UUUpdates();
		played.Play(new List<UUUpdate>(), f => log.Add("empty " + f));
		// With nothing to play, the first Update returns false and calls the completion callback
		// with true.
		Assert.False(played.Update(0.25f));
		Assert.Equal("empty True", log.Last());
	}

	static int Run(UUUpdate update)
	{
		// calls starts at 1 because the Update that returns false is counted too. The result is
		// the number of 0.25 s steps up to and including the finishing one.
		int calls = 1;
		while (update.Update(0.25f))
			calls++;
		return calls;
	}

	[Fact]
	public void WaitsAndActionsFireOnTime()
	{
		int fired = 0;
		var action = UUUpdateWaitAction.New(0.5f, () => fired++);
		Assert.True(action.Update(0.25f));
		Assert.Equal(0, fired);
		// The 0.5 s wait reaches its end on the second 0.25 step. There it fires once and returns
		// false. A further Update still returns false and does not fire again.
		Assert.False(action.Update(0.25f));
		Assert.False(action.Update(0.25f));
		Assert.Equal(1, fired);

		float total = 0f;
		// The running total is 0.25, 0.5 and 0.75 on the first three calls, which stay below 1 and
		// return true. On the fourth it is 1, which returns false, so there are 4 calls.
		var each = UUUpdateAction.New(dt => (total += dt) < 1f);
		Assert.Equal(4, Run(each));

		var elapsed = new List<float>();
		Assert.Equal(4, Run(UUUpdateElapsedTime.New(0.5f, 0.5f, elapsed.Add)));
		// Four calls report three values, 0, 0.25 and 0.5.
		Assert.Equal(new[] { 0f, 0.25f, 0.5f }, elapsed);

		var zero = new List<bool>();
		var queue = UUUpdateQueues.New(new List<UUUpdate> { UUUpdateWait.New(0, zero.Add), UUUpdateWait.New(0, zero.Add) });
		// Waits of zero length both finish within one Update(0), and each callback gets true.
		Assert.False(queue.Update(0f));
		Assert.Equal(new[] { true, true }, zero);
	}

	[Fact]
	public void AnimationsEaseFromZeroToOne()
	{
		var linear = new List<float>();
		Assert.Equal(4, Run(UUAnimation.NewLinear(1f, linear.Add)));
		// A 1 s linear animation at 0.25 s steps reports 0.25, 0.5, 0.75 and 1, ending on exactly
		// 1.
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, linear);

		var eased = new List<float>();
		Run(UUAnimation.NewEaseInOut(1f, eased.Add));
		// Easing in starts below the linear value, passes 0.5 at half time and still ends on 1.
		Assert.True(eased[0] < 0.25f);
		Assert.Equal(0.5f, eased[1], 4);
		Assert.Equal(1f, eased.Last());

		var delayed = new List<float>();
		var anim = new UUAnimation();
		anim.PlayEaseInOut(0.5f, 0.5f, delayed.Add);
		anim.Update(0.25f);
		// No value is reported in the first quarter second of this animation. It still ends on 1.
		Assert.Empty(delayed);
		Run(anim);
		Assert.Equal(1f, delayed.Last());

		var bounce = new List<Vector3>();
		var steps = UUStandardAnimation.GetBounce(0.4f, Vector3.zero, Vector3.one, bounce.Add, 0.2f);
		Run(UUUpdateQueues.New(steps));
		// The bounce passes the target by the given 0.2, peaking at x = 1.2, and settles on
		// Vector3.one. The reverse bounce with 0.5 peaks at 1.5 and ends at zero.
		Assert.Equal(1.2f, bounce.Max(v => v.x), 4);
		Assert.Equal(Vector3.one, bounce.Last());

		var back = new List<Vector3>();
		Run(UUUpdateQueues.New(UUStandardAnimation.GetReverseBounce(0.4f, Vector3.one, Vector3.zero, back.Add, 0.5f)));
		Assert.Equal(1.5f, back.Max(v => v.x), 4);
		Assert.Equal(Vector3.zero, back.Last());

		var jump = new List<Vector3>();
		Run(UUStandardAnimation.GetJump(1f, 0f, Vector3.zero, Vector3.right, -16f, jump.Add));
		// The second value of the jump is 2 high, and the jump ends on the target point.
		Assert.Equal(2f, jump[1].y, 4);
		Assert.Equal(Vector3.right, jump.Last());

		var line = new List<float>();
		Run(UUStandardAnimation.GetLinear(0.5f, 10f, 20f, line.Add));
		// Over 0.5 s at 0.25 s steps, 10 to 20 is reported as 15 and then 20.
		Assert.Equal(new[] { 15f, 20f }, line);
	}

	[Fact]
	public void StopEndsWithFalseAndStopsWhatIsLeft()
	{
		var log = new List<string>();
		UUUpdate queue = UUUpdateQueues.New(new List<UUUpdate>
		{
			UUUpdateWait.New(1f, f => log.Add("first " + f)),
			UUUpdateWait.New(1f, f => log.Add("second " + f)),
		}, f => log.Add("queue " + f));
		// kept holds the queue because Stop(ref queue) sets the variable itself to null.
		var kept = queue;
		Assert.True(queue.Update(0.25f));

		UUUpdate.Stop(ref queue);
		Assert.Null(queue);
		// Stop calls each unfinished inner callback with false, in order, and then the queue's own
		// callback.
		Assert.Equal(new[] { "first False", "second False", "queue False" }, log);
		Assert.False(kept.Update(0.25f));
		UUUpdate.Stop(kept);
		UUUpdate.Stop(null);
		// A stopped queue returns false from Update without logging. Stopping it again, or
		// stopping null, adds nothing, so the log stays at 3.
		Assert.Equal(3, log.Count);

		bool? finished = null;
		var anim = UUAnimation.NewLinear(1f, d => { }, f => finished = f);
		Run(anim);
		UUUpdate.Stop(anim);
		// Stopping an animation that has already finished keeps the true result it reported.
		Assert.True(finished);
	}

	// Loops and delays on the frame clock

	[Fact]
	public void LoopsRunEachFrameUntilTheyReturnFalse()
	{
		var looper = new GameObject("looper").AddComponent<FrameworkLooper>();
		int count = 0, immediate = 0;
		// A loop first runs on the next frame, so count is still 0. With true as the second
		// argument it runs once at once, so immediate is already 1.
		looper.Loop(() => ++count < 3);
		looper.Loop(() => ++immediate < 3, true);
		Assert.Equal(0, count);
		Assert.Equal(1, immediate);

		Host.RunFrames(5);
		// Each loop stops as soon as its callback returns false, at 3, however many frames follow.
		Assert.Equal(3, count);
		Assert.Equal(3, immediate);

		int removed = 0;
		UULoopHandle handle = looper.Loop(() => { removed++; return true; });
		Host.RunFrames(2);
		UULoopHandle.Remove(ref handle);
		Assert.Null(handle);
		Host.RunFrames(2);
		// Remove stops the loop and nulls the handle, so after two frames the count stays at 2.
		Assert.Equal(2, removed);

		var values = new List<float>();
		bool? finished = null;
		// Loop also takes a UUUpdate and feeds it the frame time. The 0.5 s animation is not done
		// at 0.4 s and is done at 0.6 s.
		looper.Loop(UUAnimation.NewLinear(0.5f, values.Add, f => finished = f));
		Host.RunSeconds(0.4f);
		Assert.Null(finished);
		Host.RunSeconds(0.2f);
		Assert.True(finished);
		Assert.Equal(1f, values.Last());
	}

	[Fact]
	public void LoopsPauseWhileInactiveAndEndWithTheirObject()
	{
		var looper = new GameObject("looper").AddComponent<FrameworkLooper>();
		int count = 0, fixedCount = 0;
		looper.Loop(() => { count++; return true; });
		looper.FixedLoop(() => { fixedCount++; return true; });
		Host.RunFrames(2);
		Assert.Equal(2, count);
		Assert.Equal(2, fixedCount);

		looper.gameObject.SetActive(false);
		Host.RunFrames(2);
		// While the object is inactive its loops do not run. They resume on reactivation without
		// losing their place.
		Assert.Equal(2, count);
		looper.gameObject.SetActive(true);
		Host.RunFrames(1);
		Assert.Equal(3, count);

		Object.Destroy(looper.gameObject);
		Host.RunFrames(1);
		// The counts are taken one frame after Destroy, because Destroy takes effect at the end of
		// the frame. From then on neither loop runs.
		int last = count, lastFixed = fixedCount;
		Host.RunFrames(3);
		Assert.Equal(last, count);
		Assert.Equal(lastFixed, fixedCount);
	}

	[Fact]
	public void DelaysWaitFramesOrSeconds()
	{
		var looper = new GameObject("looper").AddComponent<FrameworkLooper>();
		var log = new List<string>();
		looper.DelayActionWithFrameCount(() => log.Add("frames"), 2);
		UUExtEventDelegator.DelayFixedActionWithFrameCount(looper, () => log.Add("fixed"), 1);
		looper.DelayActionWithSeconds(() => log.Add("seconds"), 0.5f);
		Assert.Empty(log);

		Host.RunFrames(1);
		// The fixed delay of one frame fires in the first frame. The two-frame delay fires in the
		// second.
		Assert.Equal(new[] { "fixed" }, log);
		Host.RunFrames(1);
		Assert.Equal(new[] { "fixed", "frames" }, log);
		Host.RunFrames(25);
		// The 0.5 s delay has not fired after 27 frames and has fired after 37.
		Assert.Equal(2, log.Count);
		Host.RunFrames(10);
		Assert.Equal("seconds", log.Last());
		Assert.Equal(3, log.Count);
	}

	[Fact]
	public void FixedLoopsFollowTheirTimeObject()
	{
		var looper = new GameObject("looper").AddComponent<FrameworkLooper>();
		var time = new UUTime();
		var changes = new List<bool>();
		time.onChangedEnable += t => changes.Add(t.enabled);
		float progress = 0f;
		looper.FixedLoop(UUAnimation.NewLinear(0.5f, d => progress = d), time);

		Host.RunFrames(6);
		float paused = progress;
		time.enabled = false;
		Host.RunFrames(6);
		// Disabling the UUTime freezes the fixed loop's animation, because its deltaTime is 0
		// while disabled.
		Assert.Equal(paused, progress);
		time.enabled = true;
		time.enabled = true;
		Host.RunSeconds(0.6f);
		Assert.Equal(1f, progress);
		// Setting enabled to the value it already has raises no event, so only the two real
		// changes are logged.
		Assert.Equal(new[] { false, true }, changes);
		Assert.Equal(0f, new UUTime { enabled = false }.deltaTime);
	}

	// UUResources: the Resources path

	[Fact]
	public void UUResourcesLoadsFromResourcesOverFrames()
	{
		UUResources.Result<MUGameSetting> loaded = null;
		UUResources.LoadAsync<MUGameSetting>(MUGameSetting.AssetName, UUResources.LoadMode.Resources, r => loaded = r);
		Host.RunFrames(3);
		// The Resources load completes over frames and hands back the asset that
		// MUGameSetting.instance also refers to.
		Assert.Equal(UUResources.ResultCode.Success, loaded.code);
		Assert.Same(MUGameSetting.instance, loaded.asset);

		UUResources.Result<GameObject> missing = null;
		UUResources.Load<GameObject>("Core/no_such_prefab", r => missing = r);
		// No frames are run here, so the callback for the missing prefab has already been called
		// by the time Load returns. Its asset is null.
		Assert.Null(missing.asset);
	}

	// MUStorageParam

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void StorageParamsRoundTripEncryptedAsTheSettingSays(bool encrypt)
	{
		// Config.EncryptStorage must be on. The private _encryptStorage field is then set by
		// reflection to the theory's value for this run.
		Assert.True(Config.EncryptStorage);
		typeof(UUSetting.AssetBundleSetting).GetField("_encryptStorage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(UUSetting.instance.assetBundleSetting, encrypt);
		FrameworkTestParam.Write("count", 12);
		FrameworkTestParam.Write("rate", 0.75f);
		FrameworkTestParam.Write("name", "ゲーム");
		Assert.Equal(12, FrameworkTestParam.ReadInt("count"));
		Assert.Equal(0.75f, FrameworkTestParam.ReadFloat("rate"));
		Assert.True(FrameworkTestParam.Read("name", out string name));
		Assert.Equal("ゲーム", name);

		// The value is stored only at the path for the current encryption mode. An unset key reads
		// as false.
		Assert.False(File.Exists(FileUtility.GetPersistentFilePath("FrameworkTestParam", "name", !encrypt)));
		Assert.False(FrameworkTestParam.ReadIntBool("on"));
		FrameworkTestParam.Write("on", true);
		Assert.True(FrameworkTestParam.ReadIntBool("on"));
		// Encrypted, the file does not contain the text. Plain, it holds the text itself, and true
		// is stored as "1".
		string stored = File.ReadAllText(FileUtility.GetPersistentFilePath("FrameworkTestParam", "name", encrypt));
		if (encrypt)
			Assert.DoesNotContain("ゲーム", stored);
		else
			Assert.Equal(("ゲーム", "1"), (stored, File.ReadAllText(FileUtility.GetPersistentFilePath("FrameworkTestParam", "on", false))));

		FrameworkTestParam.Delete("name");
		Assert.False(FrameworkTestParam.Read("name", out name));
		// ReadInt with a default also writes that default, so a following Read finds "5".
		Assert.Equal(5, FrameworkTestParam.ReadInt("missing", 5));
		Assert.True(FrameworkTestParam.Read("missing", out string written));
		Assert.Equal("5", written);

		var value = new FrameworkTestParam.IntValue("value", 3);
		Assert.Equal(3, value.value);
		value.value = 9;
		value.Apply();
		// Apply stores the changed value, so a new IntValue for the same key reads 9 instead of
		// its initial value.
		Assert.Equal(9, new FrameworkTestParam.IntValue("value").value);
	}

	// The job: MUUUTest's update chain

	[Fact]
	public void UUTestRunsItsUpdateChainAndLogsIt()
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured because the checks below read the "[log]" lines printed while
		// MUUUTest runs. The finally block restores the console even if the run throws.
		Console.SetOut(output);
		try
		{
			new GameObject("MUUUTest").AddComponent<MUUUTest>();
			Host.RunSeconds(8f);
		}
		finally
		{
			Console.SetOut(console);
		}

		// Lines are split on '\n' and then stripped of '\r' so that either line ending works.
		// Blank lines are dropped.
		var lines = output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
		Assert.Equal(300, lines.Count(l => l == "[log] updating action"));
		Assert.Equal(new[] { "[log] wait action", "[log] True", "[log] updates completion" }, lines.Where(l => l != "[log] updating action"));
		// Each line is expected at one of two neighbouring positions among the 300 "updating
		// action" lines, allowing for a difference of one frame.
		Assert.InRange(lines.IndexOf("[log] wait action"), 120, 121);
		Assert.InRange(lines.IndexOf("[log] True"), 181, 182);
		Assert.InRange(lines.IndexOf("[log] updates completion"), 302, 303);
	}
}
