/*
 * Per-actor save data: the actor ID, favor and level counters, four statuses each held in an
 * MUActStatusData, and a list of costume IDs. PropertyProcess moves these by name through a
 * PropertyProcessor, and the base class handles actorId first. The appearance methods look costume
 * IDs up in a costume collection and take each costume's appearance ID. The getters stamp the
 * actor's own ID into the chara field. SetActorAppearance goes the other way: it moves chara into
 * _actorId and stores the rest on the costume with chara cleared.
 */
using UnityEngine;
using PRITALIX;

using System.Collections.Generic;

/// <summary>
/// Shared base of the actor records; it carries only the actor ID.
/// </summary>
public class MUActorBaseData : JWData
{
	[SerializeField]
	protected MUChara.ID _actorId;

	public MUActorBaseData() { }
	public MUActorBaseData( MUChara.ID actorId_ )
	{
		_actorId = actorId_;
	}

	public MUChara.ID actorId
	{
		get { return _actorId; }

		set { _actorId = value; }
	}

	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		// The actor ID is handled as an enum value.
		proc.EnumProperty( "actorId", ref _actorId );
	}
}

[System.Serializable]
public class MUActorData : MUActorBaseData
{
	[SerializeField]
	protected int _favor;
	[SerializeField]
	protected int _maxFavor;
	[SerializeField]
	protected int _level;
	[SerializeField]
	protected int _exp;
	[SerializeField]
	protected int _nextExp;
	[SerializeField]
	protected MUActStatusData _rhythmStatus = new MUActStatusData();
	[SerializeField]
	protected MUActStatusData _techniqueStatus = new MUActStatusData();
	[SerializeField]
	protected MUActStatusData _physicalStatus = new MUActStatusData();
	[SerializeField]
	protected MUActStatusData _charismaStatus = new MUActStatusData();
	/// <summary>
	/// Starts with two zero IDs. Index 0 is the costume that GetActorAppearance and
	/// SetActorAppearance read, and it must exist for them.
	/// </summary>
	[SerializeField]
	protected List<int> _costumes = new List<int>() { 0 , 0 };

	public MUActorData() { }
	public MUActorData(MUChara.ID actorId_) : base(actorId_) { }


	/// <summary>
	/// Returns the live list, so edits through it change this actor's costumes.
	/// </summary>
	public List<int> costumes => _costumes;

	public int rhythm
	{
		get { return _rhythmStatus.value; }
		// Statuses change only through the SetXxxExpInfo methods below.
		private set { _rhythmStatus.value = value; }
	}
	
	public int technique
	{
		get { return _techniqueStatus.value; }
		private set { _techniqueStatus.value = value; }
	}

	public int physical
	{
		get { return _physicalStatus.value; }
		private set { _physicalStatus.value = value; }
	}
	
	public int charisma
	{
		get { return _charismaStatus.value; }
		private set { _charismaStatus.value = value; }
	}


	public int favor
	{
		get { return _favor; }
		set { _favor = value; }
	}

	public int rhythmexp => _rhythmStatus.exp;
	public int techniqueexp => _techniqueStatus.exp;
	public int physicalexp => _physicalStatus.exp;
	public int charismaexp => _charismaStatus.exp;

	public int rhythmnextexp => _rhythmStatus.nextExp;
	public int techniquenextexp => _techniqueStatus.nextExp;
	public int physicalnextexp => _physicalStatus.nextExp;
	public int charismanextexp => _charismaStatus.nextExp;


	//! 外見ID配列
	public MUActorAppearances GetActorAppearances( JWDataCollectionReader<MUCostumeData> costumes )
	{
		MUActorAppearances appearances = new MUActorAppearances();
		MUCostumeData c;
		// Slot i of the result follows costume i. A costume ID missing from the collection leaves
		// its slot as MUActorAppearances created it.
		for( int i = 0; i != _costumes.Count; ++i )
		{
			c = costumes.AtId( _costumes[ i ] );
			if( c != null )
			{
				appearances.ids[ i ] = (MUActorAppearance)c.appearanceId;
			}
		}

		// Only the first appearance gets the actor's ID; the others keep whatever chara digits
		// their costumes carry.
		MUActorAppearance.Elements e = (MUActorAppearance.Elements)appearances.ids[ 0 ];
		// Example: costume appearance 2003104 with actor 5 gives 5002003104.
		e.chara = (int)_actorId;
		appearances.ids[ 0 ] = (MUActorAppearance)e;

		return appearances;
	}


	//! 切り替え衣装を含めない外見ID取得
	public MUActorAppearance GetActorAppearance( JWDataCollectionReader<MUCostumeData> costumes )
	{
		// An empty costume list makes this index throw.
		MUCostumeData c = costumes.AtId( _costumes[ 0 ] );
		if( c != null )
		{
			MUActorAppearance.Elements e = (MUActorAppearance.Elements)c.appearanceId;
			e.chara = (int)_actorId;
			return (MUActorAppearance)e;
		}

		// With no costume found, the result is appearance 0.
		return (MUActorAppearance)0;
	}


	//! 切り替え衣装を含めない外見ID設定
	public void SetActorAppearance( JWDataCollectionReader<MUCostumeData> costumes, MUActorAppearance value )
	{
		MUCostumeData c = costumes.AtId( _costumes[ 0 ] );
		if( c != null )
		{
			MUActorAppearance.Elements e = (MUActorAppearance.Elements)value;
			// The actor part of the value moves to this actor, and the rest is written to the
			// costume.
			_actorId = (MUChara.ID)e.chara;
			// Clearing chara keeps the costume's stored ID free of the actor, which
			// GetActorAppearance adds back when reading.
			e.chara = 0;
			// MUCostumeData writes this to its master data, and drops it when it has none.
			c.appearanceId = (ulong)e;
		}
	}


	public void SetCostume( List<int> costumes )
	{
		// Keeps the given list itself, not a copy.
		_costumes = costumes;
	}


	public void SetRhythmExpInfo( int exp, int maxexp, int value, int level )
	{
		// Arguments pass straight through in the order exp, max exp, value, level. The other three
		// setters work the same way.
		_rhythmStatus.UpdateStatusInfo( exp, maxexp, value, level );
	}


	public void SetTechniqueExpInfo( int exp, int maxexp, int value, int level )
	{
		_techniqueStatus.UpdateStatusInfo( exp, maxexp, value, level );
	}


	public void SetPhysicalExpInfo( int exp, int maxexp, int value, int level )
	{
		_physicalStatus.UpdateStatusInfo( exp, maxexp, value, level );
	}


	public void SetCharismaExpInfo( int exp, int maxexp, int value, int level )
	{
		_charismaStatus.UpdateStatusInfo( exp, maxexp, value, level );
	}


	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		// The base runs first, so actorId is processed before the fields here.
		base.PropertyProcess( proc, parent );

		proc.Property( "favor", ref _favor, 0 );
		proc.Property( "maxFavor", ref _maxFavor, 0 );
		proc.Property( "level", ref _level, 0 );
		proc.Property( "exp", ref _exp, 0 );
		proc.Property( "nextExp", ref _nextExp, 0 );

		// Each status is a nested record with this actor as its parent.
		proc.DataProperty<MUActStatusData>( "rhythm", ref _rhythmStatus, this );
		proc.DataProperty<MUActStatusData>( "technique", ref _techniqueStatus, this );
		proc.DataProperty<MUActStatusData>( "physical", ref _physicalStatus, this );
		proc.DataProperty<MUActStatusData>( "charisma", ref _charismaStatus, this );

		proc.Property( "costumes", ref _costumes );
	}

}
