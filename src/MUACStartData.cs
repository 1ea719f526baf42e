/// <summary>
/// What the story start button hands the action part: the stage, the singer and the performer.
/// stageName names the stage data.
/// </summary>
public class MUACStartData
{
	public MUSinger.Type singerType;
	public int singerId;
	public string stageName;
	public int singerOwnerRank;
	public string singerOwnerName;
	public int singerOwnerId;
	public ulong singerTops;
	public ulong singerBottoms;
	public MUActStatus actStatus;
	public int repertoireId;
	public MUStageDifficulty.Type difficulty;
	public string stageDisplayName;
	public bool isSingerFollowed;
	public int eventRenditionId;
	public MUChara.ID performerId;
}
