/*
 * Loads the costume info dialog prefab and fills its texts from a costume's master data.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(衣装情報版). 名前、レアリティ、ステータス.
/// </summary>
public class MUCommonCostumeInfoDialogContent : MUDialogContent {
	[SerializeField] private Text _nameText;
	[SerializeField] private Text _rarityText;
	[SerializeField] private Text _levelText;
	[SerializeField] private Text _rhythmText;
	[SerializeField] private Text _techniqueText;
	[SerializeField] private Text _physicalText;
	[SerializeField] private Text _charismaText;

	public static MUCommonCostumeInfoDialogContent GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUCommonCostumeInfoDialogContent>("Dialog/MUCommonCostumeInfoDialogContent"));
	}

	/// <summary>
	/// 衣装の情報. showLevelなら育成したレベルを出す.
	/// </summary>
	public void SetContentInMasterData(MUCostumeMasterData costume, bool showLevel) {
		_nameText.text = costume.name;
		// The rarity is shown as that many stars, so rarity 3 gives three stars; a negative rarity
		// makes the string constructor throw.
		_rarityText.text = new string('★', costume.rarity);
		// When showLevel is false the level text is cleared; otherwise level 5 of 20 reads
		// Lv.5/20.
		_levelText.text = showLevel ? string.Format("Lv.{0}/{1}", costume.level, costume.maxLevel) : string.Empty;
		_rhythmText.text = costume.rhythm.ToString();
		_techniqueText.text = costume.technique.ToString();
		_physicalText.text = costume.physical.ToString();
		_charismaText.text = costume.charisma.ToString();
	}
}
