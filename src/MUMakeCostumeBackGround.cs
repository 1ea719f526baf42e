/// <summary>
/// 制服作成画面の背景
/// </summary>
public class MUMakeCostumeBackGround : MUBaseCanvas
{
}
