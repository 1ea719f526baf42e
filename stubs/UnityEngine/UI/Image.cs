// Stand-in for the Unity engine: UnityEngine.UI.Image, a sprite on the UI.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		[System.NonSerialized] Sprite _overrideSprite;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Sprite overrideSprite { get => _overrideSprite != null ? _overrideSprite : m_Sprite; set => _overrideSprite = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

		public override void SetNativeSize()
		{
			Sprite active = overrideSprite;
			if (active == null) return;
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			// Takes the sprite's pixel size as it is, while Unity divides it by pixelsPerUnit.
			rt.sizeDelta = new Vector2(active.rect.width, active.rect.height);
		}
	}
}
