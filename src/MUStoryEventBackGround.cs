/// <summary>
/// イベント公演選択の背景 (トップとキャスト選択で切り替え)
/// </summary>
public class MUStoryEventBackGround : MUStoryRegularBackGround
{
}
