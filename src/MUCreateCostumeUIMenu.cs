/// <summary>
/// 衣装作成 (ガチャ) 画面のUI
/// </summary>
public class MUCreateCostumeUIMenu : MUCostumeGachaUIMenu
{
}
