using UnityEngine;

/// <summary>
/// Unknown is the default value (0) of the enum.
/// </summary>
public enum MUActSlot {
	Unknown,
	Center,		// 真ん中
	Right,		// 右
	Left,		// 左
	Up,
	Down,
}
