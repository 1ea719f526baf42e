// Stand-in for the Unity engine: UnityEngine.UI.Graphic and MaskableGraphic, the base of UI visuals (colour, material, rect; no rendering).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(CanvasRenderer))]
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material _defaultGraphicMaterial;

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		[NonSerialized] RectTransform _rectTransform;

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (_defaultGraphicMaterial == null) _defaultGraphicMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
				return _defaultGraphicMaterial;
			}
		}
		public virtual Material defaultMaterial => defaultGraphicMaterial;
		public virtual Material material
		{
			get => m_Material != null ? m_Material : defaultMaterial;
			set => m_Material = value;
		}
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		/// <summary>
		/// Null in this stub, while Unity's Graphic returns a white texture here.
		/// </summary>
		public virtual Texture mainTexture => null;
		public RectTransform rectTransform => _rectTransform != null ? _rectTransform : _rectTransform = GetComponent<RectTransform>();

		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }
}
