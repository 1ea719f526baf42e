// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem and the host's taps and drags (down, up, click, drag as Unity's input module sends them).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> _enabledSystems = new List<EventSystem>();
		static readonly List<EventSystem> _allSystems = new List<EventSystem>();

		public static EventSystem current
		{
			get => _enabledSystems.Count > 0 ? _enabledSystems[0] : null;
			set
			{
				// Unity logs an error when current is set to an EventSystem it does not hold; this
				// stub ignores such a value without any message.
				int index = _enabledSystems.IndexOf(value);
				if (index < 0) return;
				_enabledSystems.RemoveAt(index);
				_enabledSystems.Insert(0, value);
			}
		}

		protected override void Awake() { base.Awake(); _allSystems.Add(this); }
		protected override void OnEnable() { base.OnEnable(); _enabledSystems.Add(this); }
		protected override void OnDisable() { _enabledSystems.Remove(this); base.OnDisable(); }
		protected override void OnDestroy() { _allSystems.Remove(this); base.OnDestroy(); }

		public static void Tap(GameObject go) => Tap(go, go != null ? (Vector2)go.transform.position : Vector2.zero);

		public static void Tap(GameObject go, Vector2 screenPosition)
		{
			string blocked = TapBlockedReason(go);
			if (blocked != null)
			{
				Debug.LogWarning("Tap on " + (go != null ? go.name : "null") + " ignored: " + blocked);
				return;
			}
			Input.s_pressFrame = Runtime.s_frame + 1;
			Input.s_mousePosition = screenPosition;
			EventSystem es = current;
			PointerEventData ped = new PointerEventData(es)
			{
				pointerId = 0,
				button = PointerEventData.InputButton.Left,
				position = screenPosition,
				pressPosition = screenPosition,
				delta = Vector2.zero,
				eligibleForClick = true,
				useDragThreshold = true,
				clickCount = 1,
			};
			// Down, up and click all go out within this one call, while Unity's input module sends
			// press and release on the frames where they happen.
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, ped, ExecuteEvents.pointerDownHandler);
			if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
			ped.pointerPress = pressed;
			ped.rawPointerPress = go;
			ped.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);

			ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerUpHandler);
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
			if (ped.pointerPress == clickHandler && ped.eligibleForClick)
				ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerClickHandler);
			if (ped.pointerDrag != null && ped.dragging)
				ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.endDragHandler);
			ped.dragging = false;
			ped.eligibleForClick = false;
			ped.pointerPress = null;
			ped.rawPointerPress = null;
			ped.pointerDrag = null;
		}

		/// <summary>Presses at the screen's centre, drags by delta in the given number of steps (the mouse position follows; step runs between moves), then releases.</summary>
		public static void Drag(GameObject go, Vector2 delta, int steps, System.Action step)
		{
			string blocked = TapBlockedReason(go);
			if (blocked != null)
			{
				Debug.LogWarning("Drag on " + (go != null ? go.name : "null") + " ignored: " + blocked);
				return;
			}
			Vector2 from = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			PointerEventData ped = new PointerEventData(current) { pointerId = 0, button = PointerEventData.InputButton.Left, position = from, pressPosition = from, useDragThreshold = true };
			Input.s_mousePosition = from;
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, ped, ExecuteEvents.pointerDownHandler);
			ped.pointerPress = pressed;
			ped.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
			ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.beginDragHandler);
			ped.dragging = true;
			for (int i = 1; i <= steps; i++)
			{
				Vector2 position = from + delta * ((float)i / steps);
				ped.delta = position - ped.position;
				ped.position = position;
				Input.s_mousePosition = position;
				ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.dragHandler);
				step?.Invoke();
			}
			// On release Unity's input module sends pointer-up before end-drag, and on press it
			// sends initializePotentialDrag; this stub sends end-drag first and has no
			// potential-drag event.
			ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.endDragHandler);
			ExecuteEvents.Execute(pressed, ped, ExecuteEvents.pointerUpHandler);
			ped.dragging = false;
			ped.pointerPress = null;
			ped.pointerDrag = null;
		}

		/// <summary>The topmost active raycast-target Graphic whose rect holds the screen point (screen and canvas units are one), newest root first; else null.</summary>
		internal static GameObject GraphicAt(Vector2 point)
		{
			foreach (GameObject root in SceneManagement.SceneManager.AllRoots(true))
			{
				GameObject top = null;
				foreach (UI.Graphic g in root.GetComponentsInChildren<UI.Graphic>())
					if (g.enabled && g.raycastTarget && g.rectTransform.rect.Contains(g.transform.InverseTransformPoint(point)) && TapBlockedReason(g.gameObject) == null)
						top = g.gameObject;
				if (top != null)
					return top;
			}
			return null;
		}

		static string TapBlockedReason(GameObject go)
		{
			if (go == null) return "no such object";
			if (!go.activeInHierarchy) return "the object is inactive";
			if (_allSystems.Count > 0 && current == null) return "the EventSystem is disabled";
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				bool ignoreParents = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.blocksRaycasts) return "a CanvasGroup above it does not block raycasts";
					if (g.ignoreParentGroups) ignoreParents = true;
				}
				if (ignoreParents) break;
			}
			return null;
		}
	}
}
