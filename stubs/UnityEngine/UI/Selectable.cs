// Stand-in for the Unity engine: UnityEngine.UI.Selectable and ColorBlock, the base of interactive UI (no visual transitions).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] Color m_NormalColor;
		[SerializeField] Color m_HighlightedColor;
		[SerializeField] Color m_PressedColor;
		[SerializeField] Color m_DisabledColor;
		[SerializeField] float m_ColorMultiplier;

		public Color normalColor { get => m_NormalColor; set => m_NormalColor = value; }
		public Color highlightedColor { get => m_HighlightedColor; set => m_HighlightedColor = value; }
		public Color pressedColor { get => m_PressedColor; set => m_PressedColor = value; }
		public Color disabledColor { get => m_DisabledColor; set => m_DisabledColor = value; }
		public float colorMultiplier { get => m_ColorMultiplier; set => m_ColorMultiplier = value; }

		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			m_NormalColor = new Color32(255, 255, 255, 255),
			m_HighlightedColor = new Color32(245, 245, 245, 255),
			m_PressedColor = new Color32(200, 200, 200, 255),
			m_DisabledColor = new Color32(200, 200, 200, 128),
			m_ColorMultiplier = 1f,
		};
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		protected bool isPointerDown { get; set; }

		public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Graphic targetGraphic
		{
			get => m_TargetGraphic != null ? m_TargetGraphic : m_TargetGraphic = GetComponent<Graphic>();
			set => m_TargetGraphic = value;
		}
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

		public virtual bool IsInteractable() => m_Interactable && GroupsAllowInteraction();

		/// <summary>
		/// Walks the parents on every call, while Unity caches this result and refreshes it when a
		/// canvas group changes.
		/// </summary>
		bool GroupsAllowInteraction()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				bool ignoreParents = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) ignoreParents = true;
				}
				if (ignoreParents) break;
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			// Only records the press, while Unity also selects the object and updates its colour
			// state.
			if (eventData.button != PointerEventData.InputButton.Left) return;
			isPointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			isPointerDown = false;
		}
	}
}
