// Stand-in for the Unity engine: UnityEngine.UI.InputField, a text entry; the host types into it with Type.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] int m_CharacterLimit;

		public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
		public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public string text
		{
			get => m_Text;
			set => SetText(value);
		}

		void SetText(string value)
		{
			value ??= "";
			if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
			if (m_Text == value) return;
			m_Text = value;
			UpdateLabel();
			m_OnValueChanged.Invoke(m_Text);
		}

		void UpdateLabel()
		{
			if (m_TextComponent != null) m_TextComponent.text = m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		/// <summary>
		/// Type is not a Unity member: it sets text only while the field is active and
		/// interactable, and otherwise warns and keeps the text.
		/// </summary>
		public void Type(string text)
		{
			if (!IsActive() || !IsInteractable())
			{
				Debug.LogWarning("Typing into " + name + " ignored: the field is " + (IsActive() ? "not interactable" : "inactive"));
				return;
			}
			this.text = text;
		}
	}
}
