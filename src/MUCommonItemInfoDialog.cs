/*
 * Fills a costume detail dialog and opens it through MUContentDialog. The two public costume show
 * methods differ only in whether the level row is visible. Both go through ShowCostume, which
 * fills the content first and then opens the dialog with it. ShowCostumeSortDialog opens the sort
 * and filter content in the same way.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 衣装詳細ダイアログの中身 (衣装、レベル、スキル) と、衣装詳細・並び替えダイアログを出す処理
/// </summary>
public class MUCommonItemInfoDialog : MUDialogContent
{
	[SerializeField] MUCostumeWindowInfo.CostumeWindow _costume;
	[SerializeField] Text _skill;
	[SerializeField] GameObject _level;

	public static MUCommonItemInfoDialog GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUCommonItemInfoDialog>("Dialog/MUCommonItemInfoDialog");
	}

	public void SetContent(MUCostumeData costume, bool showLevel)
	{
		_costume.SetInfo(costume);
		_level.SetActive(showLevel);
		_skill.text = string.Empty;
		// Each non-null skill adds one line with its name and summary, and null slots are skipped.
		foreach (var skill in costume.skills)
		{
			if (skill != null)
			{
				_skill.text += skill.name + " " + skill.summary + "\n";
			}
		}
		// Removes the newline left after the last line so no empty line shows; with no skills the
		// text stays empty.
		_skill.text = _skill.text.TrimEnd('\n');
	}

	public static void ShowDefaultCDDialog(MUCostumeData costume, string title, string okText, System.Action okAction = null, string cancelText = null, System.Action cancelAction = null, System.Action completion = null)
	{
		ShowCostume(costume, true, title, okText, okAction, cancelText, cancelAction, completion);
	}

	/// <summary>
	/// レベルを出さない (ガチャ結果など、手に入れたばかりの衣装)
	/// </summary>
	public static void ShowHideLevelCDDialog(MUCostumeData costume, string title, string okText, System.Action okAction = null, string cancelText = null, System.Action cancelAction = null, System.Action completion = null)
	{
		ShowCostume(costume, false, title, okText, okAction, cancelText, cancelAction, completion);
	}

	static void ShowCostume(MUCostumeData costume, bool showLevel, string title, string okText, System.Action okAction, string cancelText, System.Action cancelAction, System.Action completion)
	{
		var content = GetContent();
		content.SetContent(costume, showLevel);
		// A null okAction is replaced by an empty action, so the OK button is always handed a
		// non-null action.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton(title, content, okAction ?? (() => { }), okText, cancelAction, cancelText, completion);
	}

	public static void ShowCostumeSortDialog(MUCostumeSortFilter.SortData sortdata, string title, string okText, string cancelText, System.Action okAction, System.Action cancelAction, System.Action completion)
	{
		var content = MUDCCostumeSortFilter.GetContent();
		content.SetContent(ref sortdata);
		// Here the cancel action gets the empty default, while okAction is passed on as given.
		MUContentDialog.GetContentDialog(false, true).ShowWithButton(title, content, okAction, okText, cancelAction ?? (() => { }), cancelText, completion);
	}
}
