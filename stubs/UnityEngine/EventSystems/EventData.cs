// Stand-in for the Unity engine: UnityEngine.EventSystems event data (BaseEventData, PointerEventData).
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData { }

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem _eventSystem;

		public BaseEventData(EventSystem eventSystem) { _eventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1 }

		/// <summary>
		/// Unity's constructor also sets useDragThreshold to true; here it stays false unless a
		/// caller sets it, as Tap and Drag do.
		/// </summary>
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { eligibleForClick = false; pointerId = -1; }

		public GameObject lastPress { get; private set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }

		GameObject _pointerPress;
		public GameObject pointerPress
		{
			get => _pointerPress;
			set
			{
				if (_pointerPress == value) return;
				lastPress = _pointerPress;
				_pointerPress = value;
			}
		}
	}
}
