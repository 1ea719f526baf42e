/*
 * A skill record with a name and a summary, both loaded by key with empty strings as defaults.
 */
using PRITALIX;

/// <summary>
/// 衣装などが持つスキル
/// </summary>
[System.Serializable]
public class MUSkillData : JWData
{
	private string _name;
	private string _summary;

	public MUSkillData() { }

	public string name => _name;

	public string summary => _summary;

	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		proc.Property( "name", ref _name, string.Empty );
		proc.Property( "summary", ref _summary, string.Empty );
	}
}
