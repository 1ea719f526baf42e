/*
 * Shows the name and star rarity of a gacha's featured costume from the master cache, and leaves
 * both texts empty when the id is not cached.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャの目玉衣装の名前とレアリティ
/// </summary>
public class MUCostumeGachaCreateItemDetailWindow : MonoBehaviour
{
	[SerializeField] Text _name;
	[SerializeField] Text _rarity;

	public void SetInfo(MUCostumeGachaJWData.GachaMainCostumeData.CostumeData data)
	{
		var master = MUCostumeMasterData.cache.AtId(data.costumeId);
		_name.text = master != null ? master.name : string.Empty;
		_rarity.text = master != null ? new string('★', master.rarity) : string.Empty;
	}
}
