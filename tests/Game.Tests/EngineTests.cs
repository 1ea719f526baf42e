// Tests of the Unity engine stand-in: lifecycle order, the null rule, the serialized-field fill, coroutines on the frame clock, Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Serialization;
using Xunit;
using Object = UnityEngine.Object;

#pragma warning disable CS0649

public class EngineProbe : MonoBehaviour
{
	public static readonly List<string> s_calls = new List<string>();

	void Awake() => s_calls.Add("Awake");
	void OnEnable() => s_calls.Add("OnEnable");
	void Start() => s_calls.Add("Start");
	void Update() => s_calls.Add("Update");
	void LateUpdate() => s_calls.Add("LateUpdate");
	void OnDisable() => s_calls.Add("OnDisable");
	void OnDestroy() => s_calls.Add("OnDestroy");
}

public class EngineHolder : MonoBehaviour
{
	[Serializable]
	public class Info
	{
		public string title;
		public int[] values;
	}

	public GameObject panel;
	[SerializeField] EngineProbe _probe;
	[SerializeField] List<string> _names;
	[SerializeField] Info _info;
	public int count;
	public float speed;
	GameObject _private;
	[NonSerialized] public GameObject skipped;

	public EngineProbe probe => _probe;
	public List<string> names => _names;
	public Info info => _info;
	public GameObject privateField => _private;
}

public class EngineSetting : ScriptableObject
{
	[Serializable]
	public struct Direction
	{
		public string path;
		public string id;
	}

	[Serializable]
	public class ApiInfo
	{
		[SerializeField] int _selected;
		[SerializeField] Direction[] _directions;
		public Direction direction => _directions[_selected];
	}

	[SerializeField] bool _flag;
	[SerializeField, FormerlySerializedAs("apiInfo")] ApiInfo _apiInfo;

	public bool flag => _flag;
	public ApiInfo apiInfo => _apiInfo;
}

public class EngineTests : GameRun
{
	public EngineTests() => EngineProbe.s_calls.Clear();

	[Fact]
	public void LifecycleRunsInUnityOrder()
	{
		var go = new GameObject("probe");
		go.AddComponent<EngineProbe>();
		Assert.Equal(new[] { "Awake", "OnEnable" }, EngineProbe.s_calls);

		Host.RunFrame();
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate" }, EngineProbe.s_calls);

		EngineProbe.s_calls.Clear();
		go.SetActive(false);
		go.SetActive(true);
		Object.Destroy(go);
		Host.RunFrame();
		Assert.Equal(new[] { "OnDisable", "OnEnable", "Update", "LateUpdate", "OnDisable", "OnDestroy" }, EngineProbe.s_calls);
	}

	[Fact]
	public void InactiveObjectWakesWhenActivated()
	{
		var go = new GameObject("probe");
		go.SetActive(false);
		go.AddComponent<EngineProbe>();
		Host.RunFrame();
		Assert.Empty(EngineProbe.s_calls);

		go.SetActive(true);
		Host.RunFrame();
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate" }, EngineProbe.s_calls);
	}

	[Fact]
	public void DestroyedObjectEqualsNullAfterTheFrame()
	{
		var go = new GameObject("doomed");
		var probe = go.AddComponent<EngineProbe>();
		Object.Destroy(go);
		Assert.True(go != null);
		Assert.NotNull(GameObject.Find("doomed"));

		Host.RunFrame();
		Assert.True(go == null);
		Assert.True(probe == null);
		Assert.False(go);
		Assert.False(ReferenceEquals(go, null));
		Assert.Null(GameObject.Find("doomed"));
	}

	[Fact]
	public void AddComponentFillsSerializedFields()
	{
		var holder = new GameObject("holder").AddComponent<EngineHolder>();

		Assert.NotNull(holder.panel);
		Assert.Equal("panel", holder.panel.name);
		Assert.Same(holder.transform, holder.panel.transform.parent);
		Assert.NotNull(holder.probe);
		Assert.Equal("_probe", holder.probe.gameObject.name);
		Assert.Contains("Awake", EngineProbe.s_calls);
		Assert.Empty(holder.names);
		Assert.Equal("", holder.info.title);
		Assert.Empty(holder.info.values);
		Assert.Null(holder.privateField);
		Assert.Null(holder.skipped);
	}

	[Fact]
	public void InstantiateCopiesValuesAndRemapsReferences()
	{
		var holder = new GameObject("holder").AddComponent<EngineHolder>();
		holder.count = 7;
		holder.names.Add("a");

		EngineHolder copy = Object.Instantiate(holder);
		Assert.Equal("holder(Clone)", copy.name);
		Assert.Equal(7, copy.count);
		Assert.Equal(new[] { "a" }, copy.names);
		Assert.NotSame(holder.names, copy.names);
		Assert.Same(copy.transform, copy.panel.transform.parent);
		Assert.Same(copy.transform, copy.probe.transform.parent);
	}

	IEnumerator Waiting(List<int> marks)
	{
		marks.Add(Time.frameCount);
		yield return null;
		marks.Add(Time.frameCount);
		yield return new WaitForSeconds(1f);
		marks.Add(Time.frameCount);
		yield return Nested(marks);
		marks.Add(Time.frameCount);
	}

	IEnumerator Nested(List<int> marks)
	{
		yield return new WaitUntil(() => Time.frameCount >= 70);
		marks.Add(-Time.frameCount);
	}

	[Fact]
	public void CoroutinesFollowTheFrameClock()
	{
		var marks = new List<int>();
		var probe = new GameObject("runner").AddComponent<EngineProbe>();
		probe.StartCoroutine(Waiting(marks));
		Assert.Equal(new[] { 0 }, marks);

		Host.RunFrame();
		Assert.Equal(new[] { 0, 1 }, marks);

		Host.RunFrames(59);
		Assert.Equal(new[] { 0, 1 }, marks);
		Host.RunFrame();
		Assert.Equal(new[] { 0, 1, 61 }, marks);
		Assert.Equal(61 / 60f, Time.time, 4);

		Host.RunSeconds(1f);
		Assert.Equal(new[] { 0, 1, 61, -70, 70 }, marks);
	}

	[Fact]
	public void ResourcesLoadsPrefabsAndAssets()
	{
		string folder = Path.Combine(_data, "Resources");
		Directory.CreateDirectory(Path.Combine(folder, "Test"));
		File.WriteAllText(Path.Combine(folder, "Test", "Holder.prefab"), string.Join("\n",
			"# a prefab",
			"EngineHolder",
			"	count = 3",
			"	_names = [\"a\", \"b\"]",
			"	_info.title = \"hello\"",
			"	panel = { \"EngineProbe\": {} }",
			"Body/Face: EngineProbe"));
		File.WriteAllText(Path.Combine(folder, "Test", "Setting.asset"),
			"{ \"_flag\": true, \"apiInfo\": { \"_selected\": 1, \"_directions\": [ { \"path\": \"a\" }, { \"path\": \"b\", \"id\": \"x\" } ] } }");
		Host.AddResourceFolder(folder);

		var prefab = Resources.Load<GameObject>("Test/Holder");
		Assert.Equal("Holder", prefab.name);
		Assert.Empty(EngineProbe.s_calls);
		Assert.Same(prefab, Resources.Load("Test/Holder"));

		EngineHolder holder = Object.Instantiate(prefab).GetComponent<EngineHolder>();
		Assert.Equal(3, holder.count);
		Assert.Equal(new[] { "a", "b" }, holder.names);
		Assert.Equal("hello", holder.info.title);
		Assert.NotNull(holder.panel.GetComponent<EngineProbe>());
		Assert.NotNull(holder.transform.Find("Body/Face").GetComponent<EngineProbe>());
		Assert.Equal(3, EngineProbe.s_calls.FindAll(c => c == "Awake").Count);

		var setting = Resources.Load<EngineSetting>("Test/Setting");
		Assert.True(setting.flag);
		Assert.Equal("b", setting.apiInfo.direction.path);
		Assert.Equal("x", setting.apiInfo.direction.id);

		Assert.Null(Resources.Load<GameObject>("Test/Missing"));
		Assert.Null(Resources.Load<TextAsset>("Test/Missing"));
		var sprite = Resources.Load<Sprite>("Art/icon_01");
		Assert.Equal("icon_01", sprite.name);
	}

	[Fact]
	public void GameSettingAssetLoads()
	{
		var setting = Resources.Load<MUGameSetting>(MUGameSetting.AssetName);
		Assert.StartsWith("http://127.0.0.1:", setting.apiDirection.path);
		Assert.Single(setting.serverApiInfo.apiDirections);
		Assert.Null(setting.debugDeviceId);
	}

	[Fact]
	public void ScenesLoadFromTheTableOnTheNextFrame()
	{
		Host.RegisterScenes("First: EngineHolder\n\tcount = 2\nFirst/Extra: EngineProbe\nSkipped: NoSuchType\n");
		Assert.False(Host.IsSceneRegistered("Skipped"));

		UnityEngine.SceneManagement.SceneManager.LoadScene("First");
		Assert.Empty(_scenes);
		Host.RunFrame();
		Assert.Equal(new[] { "First" }, _scenes);
		var holder = Object.FindObjectOfType<EngineHolder>();
		Assert.Equal("First", holder.name);
		Assert.Equal(2, holder.count);
		Assert.NotNull(holder.transform.Find("Extra").GetComponent<EngineProbe>());
	}
}
