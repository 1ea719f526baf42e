// Tests of the UI stand-in: taps bubbling like Unity's input module, Button/Toggle/ToggleGroup rules, InputField typing, UnityEvent listeners.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UIRecorder : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public static readonly List<string> s_calls = new List<string>();
	public bool downOnly;

	public void OnPointerDown(PointerEventData eventData) => s_calls.Add(name + ".down");
	public void OnPointerUp(PointerEventData eventData) => s_calls.Add(name + ".up");
	public void OnPointerClick(PointerEventData eventData) => s_calls.Add(name + ".click");
}

public class UIDownOnly : MonoBehaviour, IPointerDownHandler
{
	public void OnPointerDown(PointerEventData eventData) => UIRecorder.s_calls.Add(name + ".down");
}

public class UITests : GameRun
{
	public UITests() => UIRecorder.s_calls.Clear();

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	[Fact]
	public void TapBubblesToTheNearestHandlerAndHonoursInteractable()
	{
		var panel = Child(null, "Panel");
		var button = panel.AddComponent<Image>().gameObject.AddComponent<Button>();
		var label = Child(panel, "Label");
		label.AddComponent<Text>().text = "OK";
		int clicks = 0;
		button.onClick.AddListener(() => clicks++);
		Assert.Same(panel.GetComponent<Image>(), button.image);

		EventSystem.Tap(label);
		Assert.Equal(1, clicks);

		button.interactable = false;
		EventSystem.Tap(label);
		button.interactable = true;
		var group = panel.AddComponent<CanvasGroup>();
		group.interactable = false;
		EventSystem.Tap(label);
		group.interactable = true;
		group.blocksRaycasts = false;
		EventSystem.Tap(label);
		group.blocksRaycasts = true;
		button.enabled = false;
		EventSystem.Tap(label);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void TapSendsDownUpClickAndADownHandlerBelowKeepsTheClick()
	{
		var outer = Child(null, "Outer");
		outer.AddComponent<UIRecorder>();
		var inner = Child(outer, "Inner");
		EventSystem.Tap(inner);
		Assert.Equal(new[] { "Outer.down", "Outer.up", "Outer.click" }, UIRecorder.s_calls);

		UIRecorder.s_calls.Clear();
		inner.AddComponent<UIDownOnly>();
		EventSystem.Tap(inner);
		Assert.Equal(new[] { "Inner.down" }, UIRecorder.s_calls);
	}

	[Fact]
	public void ToggleGroupKeepsOneToggleOn()
	{
		var root = Child(null, "Tabs");
		var group = root.AddComponent<ToggleGroup>();
		var toggles = new Toggle[3];
		var changes = new List<string>();
		for (int i = 0; i < 3; i++)
		{
			toggles[i] = Child(root, "Tab" + i).AddComponent<Toggle>();
			toggles[i].group = group;
			string n = toggles[i].name;
			toggles[i].onValueChanged.AddListener(on => changes.Add(n + "=" + on));
		}

		EventSystem.Tap(toggles[0].gameObject);
		EventSystem.Tap(toggles[1].gameObject);
		EventSystem.Tap(toggles[1].gameObject);
		Assert.Equal(new[] { false, true, false }, Array.ConvertAll(toggles, t => t.isOn));
		Assert.Equal(new[] { "Tab0=True", "Tab0=False", "Tab1=True", "Tab1=True" }, changes);

		group.allowSwitchOff = true;
		EventSystem.Tap(toggles[1].gameObject);
		Assert.False(group.AnyTogglesOn());

		var lone = Child(null, "Lone").AddComponent<Toggle>();
		EventSystem.Tap(lone.gameObject);
		EventSystem.Tap(lone.gameObject);
		Assert.False(lone.isOn);
	}

	[Fact]
	public void TypingSetsTextThenEndsTheEdit()
	{
		var field = Child(null, "Name").AddComponent<InputField>();
		field.textComponent = Child(field.gameObject, "Text").AddComponent<Text>();
		field.characterLimit = 5;
		var events = new List<string>();
		field.onValueChanged.AddListener(s => events.Add("changed:" + s));
		field.onEndEdit.AddListener(s => events.Add("end:" + s));

		field.Type("abcdefg");
		Assert.Equal(new[] { "changed:abcde", "end:abcde" }, events);
		Assert.Equal("abcde", field.textComponent.text);
	}

	[Fact]
	public void UnityEventListenerCanRemoveItselfWhileInvoked()
	{
		var e = new UnityEvent();
		int once = 0, always = 0;
		UnityAction self = null;
		self = () => { once++; e.RemoveListener(self); };
		e.AddListener(self);
		e.AddListener(() => always++);
		e.Invoke();
		e.Invoke();
		Assert.Equal(1, once);
		Assert.Equal(2, always);
		e.RemoveAllListeners();
		e.Invoke();
		Assert.Equal(2, always);
	}
}
