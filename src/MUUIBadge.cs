/*
 * Count badge whose number setter writes the text and deactivates the badge for zero or negative
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 件数バッジ. 0のときは隠れる.
/// </summary>
public class MUUIBadge : MonoBehaviour
{
	[SerializeField]
	private Text _numberText;

	private int _number;

	public int number
	{
		get { return _number; }
		set
		{
			_number = value;
			_numberText.text = value.ToString();
			gameObject.SetActive(value > 0);
		}
	}

	public void SetValueOnThick(int value)
	{
		number = value;
	}
}
