/*
 * Confirmation before making a costume. Each material is listed as "name have/need"; if any need
 * is not met, only a notice is shown and okAction cannot run.
 */
using System.Text;

/// <summary>
/// 制服作成のダイアログ
/// </summary>
public static class MUMakeCostumeDialogs
{
	/// <summary>
	/// 作製の確認: 素材が足りなければ作製できない旨だけ出す
	/// </summary>
	public static void ShowCreateConfirm(string charaName, MUMakeCostumeJWData.MakeCostumeData data, System.Action okAction)
	{
		var text = new StringBuilder();
		bool enough = true;
		foreach (var material in data.materialList)
		{
			var item = MUGameManager.instance.ownUserData.items.AtId(material.itemId);
			// A material the player does not own counts as 0, and its id is shown in place of a
			// name.
			int have = item != null ? item.have : 0;
			// &= keeps checking after the first shortfall, so the text lists every material. An
			// empty material list counts as enough.
			enough &= have >= material.num;
			text.Append("\n").Append(item != null ? item.name : material.itemId.ToString()).Append(" ").Append(have).Append("/").Append(material.num);
		}
		if (!enough)
		{
			MUDialogs.Show("作製できません", "素材が足りません" + text, null, "閉じる");
			return;
		}
		MUDialogs.Show("制服作製", charaName + "の「" + data.name + "」を作製しますか？" + text, okAction, "作製", () => { }, "やめる");
	}
}
