/// <summary>
/// リハーサルのキャスト選択
/// </summary>
public class MUStoryRehearsalSelectCast : MUStoryRegularSelectCast
{
}
