// Stand-in for the Unity engine: UnityEngine.UI.Text, a UI label (no glyphs; preferred size estimated from the characters).
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		static readonly Regex _richTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

		[SerializeField] protected string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] bool m_RichText = true;
		[SerializeField] float m_LineSpacing = 1f;

		public virtual string text
		{
			get => m_Text;
			set => m_Text = value ?? "";
		}
		public int fontSize { get => m_FontSize; set => m_FontSize = value; }
		public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }

		public virtual float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (string line in Lines()) widest = Mathf.Max(widest, LineWidth(line));
				return widest;
			}
		}
		public virtual float preferredHeight => string.IsNullOrEmpty(m_Text) ? 0f : Lines().Length * m_FontSize * m_LineSpacing;

		string[] Lines()
		{
			string shown = m_RichText ? _richTextTag.Replace(m_Text ?? "", "") : m_Text ?? "";
			return shown.Split('\n');
		}

		float LineWidth(string line)
		{
			float width = 0f;
			// Characters from U+2E80 up count as a full font size wide and all others as half,
			// where Unity measures the font's glyphs.
			foreach (char c in line) width += c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
			return width;
		}
	}
}
