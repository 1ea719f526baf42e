// Stand-in for the Unity engine: UnityEngine.UI.ToggleGroup, keeping at most one of its toggles on.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity, enabling this group never switches a toggle on to keep one on.
	/// </summary>
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> _toggles = new List<Toggle>();

		public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			if (toggle == null || !_toggles.Contains(toggle))
				throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
			foreach (Toggle t in _toggles.ToArray())
			{
				if (t == toggle) continue;
				if (sendCallback) t.isOn = false;
				else t.SetIsOnWithoutNotify(false);
			}
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!_toggles.Contains(toggle)) _toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle) => _toggles.Remove(toggle);

		public bool AnyTogglesOn() => _toggles.Exists(t => t.isOn);
	}
}
