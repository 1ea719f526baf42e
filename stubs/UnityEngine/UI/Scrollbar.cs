// Stand-in for the Unity engine: UnityEngine.UI.Scrollbar, a 0..1 value with a handle.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] float m_Value;
		[SerializeField] int m_NumberOfSteps;
		/// <summary>
		/// There is no public onValueChanged here, unlike Unity's Scrollbar, and no handle is
		/// moved.
		/// </summary>
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

		public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
		public float value
		{
			get => m_NumberOfSteps > 1 ? Mathf.Round(m_Value * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1) : m_Value;
			set => Set(value);
		}

		void Set(float input, bool sendCallback = true)
		{
			float current = m_Value;
			m_Value = Mathf.Clamp01(input);
			if (current == value) return;
			if (sendCallback) m_OnValueChanged.Invoke(value);
		}
	}
}
