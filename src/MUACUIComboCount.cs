/*
 * Writes the combo count into its text and hides the whole object while the count is zero or
 * negative.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンボ数の表示. 0のときは隠す.
/// </summary>
public class MUACUIComboCount : MonoBehaviour
{
	[SerializeField]
	private Text _count;

	public void SetCount(int count)
	{
		_count.text = count.ToString();
		gameObject.SetActive(count > 0);
	}
}
