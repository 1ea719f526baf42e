/*
 * Renders one row of a costume list. UpdateStatus reads the row's CostumeWindowInfo, fills the
 * nested CostumeWindow with the costume's icon, name, level and four stats, and turns the worn and
 * set-bonus marks on or off. Both button listeners look up the MUCostumeSettingScene above the row
 * at tap time and pass it the row's info as it is at that moment, so a reused row reports the data
 * it currently shows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 衣装一覧の一行: 衣装の情報、着用中とセットボーナスの印。行を押すとプレビュー、詳細ボタンで衣装詳細
/// </summary>
public class MUCostumeWindowInfo : MUUIListItemView
{
	public enum CostumeType
	{
		Tops,
		Bottoms,
		Set,
	}

	[Serializable]
	public class CostumeWindowInfo : MUUIListItemView.Info
	{
		public MUCostumeData basedata;
		public bool isSelect;
		public bool isSetBonus;

		public CostumeWindowInfo(MUCostumeData data)
		{
			basedata = data;
		}
	}

	/// <summary>
	/// 衣装の情報表示: before を渡すと各ステータスに差分を添える
	/// </summary>
	[Serializable]
	public class CostumeWindow
	{
		[SerializeField] MUItemIcon _icon;
		[SerializeField] Text _name;
		[SerializeField] Text _level;
		[SerializeField] Text _rhythm;
		[SerializeField] Text _technique;
		[SerializeField] Text _physical;
		[SerializeField] Text _charisma;

		/// <summary>
		/// With before null, each stat is compared with itself, so StatusText shows plain numbers;
		/// with a before costume, each stat gets its difference appended.
		/// </summary>
		public void SetInfo(MUCostumeData costume, MUCostumeData before = null)
		{
			_icon.SetCostumeIconForAppearanceID(costume.appearanceId);
			_icon.SetStar(costume.rarity);
			_name.text = costume.name;
			_level.text = "Lv" + costume.level + "/" + costume.maxlevel;
			_rhythm.text = StatusText(costume.rhythm, before != null ? before.rhythm : costume.rhythm);
			_technique.text = StatusText(costume.technique, before != null ? before.technique : costume.technique);
			_physical.text = StatusText(costume.physical, before != null ? before.physical : costume.physical);
			_charisma.text = StatusText(costume.charisma, before != null ? before.charisma : costume.charisma);
		}

		static string StatusText(int value, int before)
		{
			// Example: value 120 and before 100 give "120(+20)"; value 90 and before 100 give
			// "90(-10)", because the negative difference already carries its own sign.
			return value == before ? value.ToString() : value + "(" + (value > before ? "+" : "") + (value - before) + ")";
		}
	}

	[SerializeField] CostumeWindow _window;
	[SerializeField] GameObject _selectMark;
	[SerializeField] GameObject _setBonusMark;
	[SerializeField] MUUIButton _detailButton;

	void Awake()
	{
		_button.onClick.AddListener(() => GetComponentInParent<MUCostumeSettingScene>().TapListItem(info as CostumeWindowInfo));
		_detailButton.onClick.AddListener(() => GetComponentInParent<MUCostumeSettingScene>().OnSelectedContent(info as CostumeWindowInfo));
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		var data = info as CostumeWindowInfo;
		// No before costume is passed here, so list rows show plain stats without differences.
		_window.SetInfo(data.basedata);
		_selectMark.SetActive(data.isSelect);
		_setBonusMark.SetActive(data.isSetBonus);
	}
}
