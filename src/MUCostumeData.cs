/*
 * Per-player costume record holding its costume ID, level, max level, exp and a status array
 * indexed by MUActAttr, plus a link to the costume's master data. Name, rarity, appearance, skills
 * and the initial values come from the master data and fall back to empty or zero when none is
 * linked. When reading, PropertyProcess re-links the master from MUCostumeMasterData.cache by
 * costume ID, so that cache should be filled before costumes are read. MUCostumeDictionary indexes
 * costumes by that ID.
 */
using UnityEngine;
using PRITALIX;
using System.Collections.Generic;

[System.Serializable]
public class MUCostumeData : JWData
{
	[SerializeField]
	private MUCostumeMasterData _masterData;

	[SerializeField]
	private int _costumeId;

	[SerializeField]
	private int _level;

	[SerializeField]
	private int _maxLevel;

	[SerializeField]
	private int _exp;

	[SerializeField]
	private int _nextExp;

	//! アクター属性
	[SerializeField]
	protected int[] _status = new int[ UUExt.GetEnumLength( typeof( MUActAttr) ) ];

	public MUCostumeData()
	{
	}


	/// <summary>
	/// Copies the master's max level and statuses. The master must not be null and its status array
	/// must not be longer than this one. _costumeId stays 0, so id is 0 until data is read.
	/// </summary>
	public MUCostumeData( MUCostumeMasterData masterData )
	{
		_masterData = masterData;

		_costumeId = 0;
		_level = 0;
		_exp = 0;
		_nextExp = 0;

		_maxLevel = _masterData.maxLevel;

		System.Array.Copy( (System.Array)_masterData.status , (System.Array)_status , _masterData.status.Length );
	}


	/// <summary>
	/// Only links the master; unlike the constructor, the statuses and max level stay at their
	/// defaults.
	/// </summary>
	static public MUCostumeData New( MUCostumeMasterData mastarData )
	{
		return new MUCostumeData() {
			_masterData = mastarData,
		};
	}


	/// <summary>
	/// The costume ID read from data; MUCostumeDictionary uses it as the key.
	/// </summary>
	public override int id => _costumeId;


	public bool isNoneMasterData => _masterData == null;


	public string name => _masterData != null ? _masterData.name : string.Empty;


	public ulong appearanceId
	{
		set
		{
			// With no master the value is dropped, and the getter then returns 0.
			if( _masterData != null )
			{
				_masterData.appearanceId = value;
			}
		}

		get
		{
			return _masterData != null ? _masterData.appearanceId : 0 ;
		}
	}


	public MUStarAttr starAttr => _masterData != null ? _masterData.starAttr : MUStarAttr.None;


	public int rarity => _masterData != null ? _masterData.rarity : 0;


	public int actorid => _masterData != null ? _masterData.actorId : 0;


	public int seriesid => _masterData != null ? _masterData.seriesId : 0;


	public int equipexpid => _masterData != null ? _masterData.equipexpId : 0;


	/// <summary>
	/// The current max level, which reading and UpdateCostumeData can change. initialMaxLevel
	/// always comes from the master.
	/// </summary>
	public int maxlevel
	{
		get { return _maxLevel; }
		set { _maxLevel = value; }
	}

	public int initialMaxLevel => _masterData != null ? _masterData.maxLevel : 0;


	public int initialRhythm => _masterData != null ? _masterData.rhythm : 0;


	public int initialTechnique => _masterData != null ? _masterData.technique : 0;


	public int initialPhysical => _masterData != null ? _masterData.physical : 0;


	public int initialCharisma => _masterData != null ? _masterData.charisma : 0;


	public int GetInitialStatus( MUActAttr sa ) => _masterData != null ? _masterData.GetStatus( sa ) : 0;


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


	public float specialEfficacy => _masterData != null ? _masterData.specialEfficacy : 0;


	/// <summary>
	/// A fresh empty array stands in when no master is linked.
	/// </summary>
	public MUSkillData[] skills => _masterData != null ? _masterData.skills : new MUSkillData[ 0 ];


	public int level => _level;


	public int exp => _exp;


	public int nextExp => _nextExp;


	public void UpdateMasterData()
	{
		// Replaces whatever master was linked before, including one passed to the constructor.
		_masterData = MUCostumeMasterData.cache.AtId( _costumeId );
	}


	/// <summary>
	/// Copies statuses and progress from the other record; the costume ID and master link stay as
	/// they are.
	/// </summary>
	public void UpdateCostumeData( MUCostumeData updateData )
	{
		rhythm = updateData.rhythm;
		technique = updateData.technique;
		physical = updateData.physical;
		charisma = updateData.charisma;

		_level = updateData.level;
		_maxLevel = updateData.maxlevel;
		_exp = updateData.exp;
		_nextExp = updateData.nextExp;
	}


	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		base.PropertyProcess( proc, parent );
		proc.Property( "costumeId", ref _costumeId, 0 );
		proc.Property( "level", ref _level, 0 );
		proc.Property( "maxLevel", ref _maxLevel, 0 );
		proc.Property( "exp", ref _exp, 0 );
		proc.Property( "nextExp", ref _nextExp, 0 );

		// Properties cannot be passed by ref, so each status goes through a local. The current
		// value is handed in and the processed result is stored back.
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

		// The master is re-linked only when reading, after the costume ID is known.
		if( proc.isReader )
		{
			UpdateMasterData();
		}
	}
}

public class MUCostumeDictionary : Dictionary<int, MUCostumeData>
{
	public MUCostumeDictionary() { }
	/// <summary>
	/// A null list gives an empty dictionary; each costume is added under its id.
	/// </summary>
	public MUCostumeDictionary( MUCostumeData[] list ) { if( list != null ) { foreach( var i in list ) { this.SafeAdd( i.id, i ); } } }
	public MUCostumeDictionary( List<MUCostumeData> list ) { if( list != null ) { foreach( var i in list ) { this.SafeAdd( i.id, i ); } } }
}
