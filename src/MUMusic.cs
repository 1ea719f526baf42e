using UnityEngine;

/// <summary>
/// 曲. 区間割りと、再生するキューシート.
/// </summary>
public class MUMusic : MUMusicBase
{
	[SerializeField]
	private TextAsset _acb;

	public TextAsset acb { get { return _acb; } }
}
