/// <summary>
/// 制服作成画面のトップ (制服作成、衣装強化へのボタン)
/// </summary>
public class MUMakeCostumeTopMenu : MUBaseCanvas
{
	public override void SetButtonEnable(bool isEnable)
	{
		group.interactable = isEnable;
	}
}
