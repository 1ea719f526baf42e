// Stand-in for the Unity engine: UnityEngine.UI.RawImage, a texture on the UI.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get => m_Texture; set => m_Texture = value; }
		public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
		/// <summary>
		/// Null when neither texture is set, while Unity falls back to a white texture.
		/// </summary>
		public override Texture mainTexture => m_Texture != null ? m_Texture : material != null ? material.mainTexture : null;

		public override void SetNativeSize()
		{
			Texture tex = mainTexture;
			if (tex == null) return;
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(tex.width * uvRect.width, tex.height * uvRect.height);
		}
	}
}
