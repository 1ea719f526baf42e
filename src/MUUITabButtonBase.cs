using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タブボタンの基底: 押されたタブは onValueChanged から呼ばれる処理に自身を渡す
/// </summary>
[RequireComponent(typeof(Toggle))]
public class MUUITabButtonBase : MonoBehaviour
{
	public Toggle toggle
	{
		get { return GetComponent<Toggle>(); }
	}
}
