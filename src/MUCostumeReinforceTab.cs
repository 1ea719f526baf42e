/// <summary>
/// 衣装の種類 (トップス、ボトムス、セット) を切り替えるタブ
/// </summary>
public class MUCostumeReinforceTab : MUUITabButtonBase
{
	public MUCostumeWindowInfo.CostumeType viewItemType;
}
