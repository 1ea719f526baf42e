/// <summary>
/// リハーサルの公演選択トップ. シンガーのいないレパートリーを並べる
/// </summary>
public class MUStoryRehearsalTopMenu : MUStoryRegularTopMenu
{
}
