/*
 * Event version of the show top menu, where the singer is an NPC whose name is refreshed when the
 * repertoire changes.
 */
using System;

/// <summary>
/// イベントの公演選択トップ. シンガーはNPCで、レパートリーを替えるとNPCの情報を取り直して名前を出す
/// </summary>
public class MUStoryEventTopMenu : MUStoryRegularTopMenu
{
	public event Action<Action> OnNeedNPCData;
	public event Func<string> singerNpcName;

	private bool _isNpcSinger;

	public void SetUpNPCSingerName()
	{
		_isNpcSinger = true;
	}

	protected override void SelectStage(int index)
	{
		// Read before the base call, which may switch the repertoire.
		var prev = GetMusicUnit().repertoire;
		base.SelectStage(index);
		// Requests NPC data only in NPC mode, when a previous repertoire existed and has changed,
		// and when a listener is attached. The singer name is then set from singerNpcName once the
		// data arrives.
		if (_isNpcSinger && prev != null && prev != GetMusicUnit().repertoire && OnNeedNPCData != null)
		{
			OnNeedNPCData(() => { _singerName.text = singerNpcName(); });
		}
	}
}
