/*
 * Dialog body announcing a costume grade-up. SetContent fills in the costume name, the actor name
 * looked up by actorId, the old and new max level, and the costume icon with its stars from one
 * CostumeUpdateInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeGachaUpdateCostumeDialogContent : MUDialogContent
{
	[SerializeField] Text _costumeName;
	[SerializeField] Text _actorName;
	[SerializeField] Text _gradeUpText;
	[SerializeField] MUItemIcon _icon;

	public static MUCostumeGachaUpdateCostumeDialogContent GetContent()
	{
		return InstantiateAndGetComponent<MUCostumeGachaUpdateCostumeDialogContent>("Dialog/MUCostumeGachaUpdateCostumeDialogContent");
	}
	
	public void SetContent( MUCostumeGachaResult.CostumeUpdateInfo info)
	{
		_costumeName.text = info.costumeName;
		string actorName = string.Empty;
		// TryGetValue sets actorName to null when the id is missing.
		PRIVITRACharacterID.characterID.TryGetValue(info.actorId, out actorName);
		_actorName.text = actorName;
		_gradeUpText.text = "衣装がグレードアップしました\nLvMax "+ info.befourMaxLv+"→"+info.afterMaxLv;
		_icon.SetCostumeIconForAppearanceID(info.appearanceId);
		_icon.SetStar(info.rarity);
	}
}
