/*
 * Turns on only the child tab at position index, without firing onValueChanged; inactive children
 * count too.
 */
using UnityEngine;

/// <summary>
/// 子のタブボタンをまとめる: 一度に一つだけオン
/// </summary>
public class MUUIToggleGroup : MonoBehaviour
{
	public void SetUpToggleButon(int index)
	{
		var tabs = GetComponentsInChildren<MUUITabButtonBase>(true);
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].toggle.SetIsOnWithoutNotify(i == index);
		}
	}
}
