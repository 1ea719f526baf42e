/*
 * Shows one item or costume icon: its sprite, a count text, rarity stars and an effect image, and
 * loads icon textures from an "icon" resource folder.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム・衣装のアイコン. 画像、個数、星(レア度)を表示する.
/// </summary>
public class MUItemIcon : MonoBehaviour
{
	[SerializeField]
	private Image _mainImage;
	[SerializeField]
	private Text _valueText;
	[SerializeField]
	private MUUIButton _button;
	[SerializeField]
	private Image[] _stars;
	[SerializeField]
	private Image _effectImage;

	public MUUIButton button
	{
		get { return _button; }
	}

	public Sprite mainImage
	{
		set { _mainImage.sprite = value; }
	}

	public string value
	{
		set { _valueText.text = value; }
	}

	public void SetStar(int rarity)
	{
		// Turns on the first rarity stars and turns off the rest. For example, rarity 3 with five
		// stars shows stars 0 to 2; 0 or less hides all of them, and anything above the array
		// length shows all.
		for (int i = 0; i < _stars.Length; i++)
			_stars[i].SetActive(i < rarity);
	}

	public void SetEffectImageEnable(bool enable)
	{
		_effectImage.enabled = enable;
	}

	public void SetItemIconForResourceID(string resourceId)
	{
		LoadIcon(Path.Combine("icon", resourceId));
	}

	/// <summary>
	/// 衣装アイコンは外見IDを9桁にした「ch000000000」.
	/// </summary>
	public void SetCostumeIconForAppearanceID(ulong appearanceId)
	{
		// Example: appearanceId 1234 gives "ch000001234". D9 pads to nine digits but never cuts,
		// so longer ids give longer names.
		LoadIcon(Path.Combine("icon", string.Format("ch{0:D9}", appearanceId)));
	}

	private void LoadIcon(string path)
	{
		UUResources.Load<Texture2D>(path, result => {
			// When the asset is null the earlier sprite stays in place and no error is shown.
			if (result.asset != null)
				_mainImage.sprite = result.asset.ToSprite();
		});
	}
}
