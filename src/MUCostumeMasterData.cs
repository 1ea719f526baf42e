/*
 * Fixed definition of a costume read from data: ID, name, appearance ID, star attribute, actor,
 * series and equip-exp IDs, rarity, levels, a special efficacy value, a status array indexed by
 * MUActAttr, and skills. A static cache holds the loaded definitions. AddCache fills it and
 * ClearCache empties it, and MUCostumeData looks its master up there by costume ID.
 */
using UnityEngine;
using PRITALIX;

using System.Collections.Generic;

[System.Serializable]
public class MUCostumeMasterData : JWData
{
	[SerializeField]
	protected int _id;				//!< 衣装ID
	[SerializeField]
	protected string _name;			//!<名前
	[SerializeField]
	protected ulong _appearanceId;	//外見ID
	[SerializeField]
	protected MUStarAttr _starAttr;	//!属性-星

	[SerializeField]
	protected int _actorId;			//!役のIDを登録

	[SerializeField]
	protected int _seriesId;		//!シリーズのID
	[SerializeField]
	protected int _equipexpId;		//!装備経験IDを登録

	[SerializeField]
	protected int _rarity;			//!レアリティ
	[SerializeField]
	protected int _maxLevel;		//!最高ランク
	[SerializeField]
	protected int _level;			//!ランク

	[SerializeField]
	protected float _specialEfficacy;

	//! アクター属性
	[SerializeField]
	protected int[] _status = new int[ UUExt.GetEnumLength( typeof( MUActAttr) ) ];

	// スキル
	[SerializeField]
	protected MUSkillData[] _skills = new MUSkillData[ 1 ];


	/// <summary>
	/// Shared by every caller; the static cache property exposes it read-only as a
	/// JWDataCollectionReader.
	/// </summary>
	private static JWDataListDictionary<MUCostumeMasterData> s_cache = new JWDataListDictionary<MUCostumeMasterData>();

	public MUCostumeMasterData() { }


	public override int id => _id;


	public string name => _name;


	public ulong appearanceId
	{
		// Public setter; MUCostumeData forwards appearance edits here.
		set { _appearanceId = value; }

		get { return _appearanceId; }
	}


	public MUStarAttr starAttr => _starAttr;


	public int rarity => _rarity;


	public int actorId => _actorId;


	public int seriesId => _seriesId;


	public int equipexpId => _equipexpId;


	public int maxLevel => _maxLevel;


	public int level => _level;


	public int[] status => _status;


	public int rhythm
	{
		private set { _status.SafeSet( MUActAttr.None, value ); }
		get { return _status.SafeGet( MUActAttr.None ); }
	}


	public int technique
	{
		private set { _status.SafeSet( MUActAttr.Yellow, value ); }
		get { return _status.SafeGet( MUActAttr.Yellow ); }
	}


	public int physical
	{
		private set { _status.SafeSet( MUActAttr.Red, value ); }
		get { return _status.SafeGet( MUActAttr.Red ); }
	}


	public int charisma
	{
		private set { _status.SafeSet( MUActAttr.Green, value ); }
		get { return _status.SafeGet( MUActAttr.Green ); }
	}


	public int GetStatus( MUActAttr sa ) => _status.SafeGet( sa );


	public float specialEfficacy => _specialEfficacy;


	public MUSkillData[] skills => _skills;


	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		proc.Property( "costumeId", ref _id, 0 );
		proc.Property( "name", ref _name, string.Empty );

		// The appearance ID is taken from resourceId only when reading; nothing is written back.
		if( proc.isReader )
		{
			string str = string.Empty;
			proc.Property( "resourceId", ref str, string.Empty );

			if( !string.IsNullOrEmpty( str ) )
			{
				// The first two characters are dropped and the rest is parsed as a number. A
				// failed parse leaves 0, and a string shorter than two characters throws.
				ulong.TryParse( str.Substring( 2 ), out _appearanceId );
			}
		}

		// The attribute arrives as a string and is mapped through MUStarAttrUtil's dictionary.
		proc.ValueFromStringProperty<MUStarAttr>( "attribute", ref _starAttr, MUStarAttrUtil.Infos.valueDictionary );

		// Statuses use a local because properties cannot be passed by ref.
		int tmpInt = rhythm;
		proc.Property( "rhythm", ref tmpInt, 0 );
		rhythm = tmpInt;

		tmpInt = technique;
		proc.Property( "technique", ref tmpInt, 0 );
		technique = tmpInt;

		tmpInt = physical;
		proc.Property( "physical", ref tmpInt, 0 );
		physical = tmpInt;

		tmpInt = charisma;
		proc.Property( "charisma", ref tmpInt, 0 );
		charisma = tmpInt;

		proc.Property( "rarity", ref _rarity, 0 );
		proc.Property( "actorId", ref _actorId, 0 );
		proc.Property( "seriesId", ref _seriesId, 0 );
		proc.Property( "equipExpId", ref _equipexpId, 0 );
		proc.Property( "maxLevel", ref _maxLevel, 0 );
		proc.Property( "level", ref _level, 0 );

		proc.DataProperty<MUSkillData>( "skill", ref _skills, this );
	}


	// マスターデータのキャッシュ
	public static JWDataCollectionReader<MUCostumeMasterData> cache => s_cache;


	public static void AddCache( JWDataList<MUCostumeMasterData> list )
	{
		// Adds to what is already cached; call ClearCache first to replace the contents.
		s_cache.AddRange( list );
	}


	public static void ClearCache()
	{
		s_cache.Clear();
	}
}
