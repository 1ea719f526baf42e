// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect, a scroll view (no layout or movement; positions are kept as set).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 _normalizedPosition = new Vector2(0f, 1f);

		public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
		public bool vertical { get => m_Vertical; set => m_Vertical = value; }
		public Vector2 normalizedPosition
		{
			get => _normalizedPosition;
			set
			{
				if (_normalizedPosition == value) return;
				_normalizedPosition = value;
				// Raises onValueChanged at once, while Unity raises it in LateUpdate after moving
				// the content.
				m_OnValueChanged.Invoke(value);
			}
		}
		public float verticalNormalizedPosition { get => _normalizedPosition.y; set => normalizedPosition = new Vector2(_normalizedPosition.x, value); }
	}
}
