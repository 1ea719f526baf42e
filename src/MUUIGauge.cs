/*
 * Slider gauge; set the range before the value, since Slider clamps its value into the current
 * range.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲージ. 範囲と値をスライダーで見せる.
/// </summary>
public class MUUIGauge : MonoBehaviour {
	[SerializeField] private Slider _bar;

	public void BarSettingUpdateForMission(int min, int max) {
		_bar.minValue = min;
		_bar.maxValue = max;
	}

	public void SetBarValueForMission(int value) {
		_bar.value = value;
	}
}
