/*
 * Groups three MUActData entries, left, up and right, and fills any entry whose motions are
 * missing with built-in motion ids. A ready default set is built once into the static def field,
 * and PropertyProcess hands each entry to the processor as nested data with this set as parent.
 */
using System;
using PRITALIX;
using UnityEngine;

[Serializable]
public class MUActSetData : JWData
{
	#region properties

    [SerializeField]
	private MUActData _left = new MUActData();
	
    [SerializeField]
	private MUActData _up = new MUActData();
	
    [SerializeField]
	private MUActData _right = new MUActData();
	
	/// <summary>
	/// Built at type initialization by GetDefault, so all three entries already hold the fallback
	/// motion ids.
	/// </summary>
	public static readonly MUActSetData def = GetDefault();

	public static MUActSetData GetDefault() {
		
		MUActSetData def_ = new MUActSetData();
		def_.SetDefault();
		
		return def_;
	}
	
	/// <summary>
	/// Each entry is checked on its own; if either motion fails the IsNullOrEmpty check, both are
	/// replaced, so an entry with only a ground motion set loses it.
	/// </summary>
	public void SetDefault() {
		
		if( _left.motionAir.IsNullOrEmpty() || _left.motionGround.IsNullOrEmpty() )
		{
			_left.motionGround = "act_00000290";
			_left.motionAir = "act_00000291";
		}
		
		if( _up.motionAir.IsNullOrEmpty() || _up.motionGround.IsNullOrEmpty() )
		{
			_up.motionGround = "act_00000350";
			_up.motionAir = "act_00000351";
		}
		
		if( _right.motionAir.IsNullOrEmpty() || _right.motionGround.IsNullOrEmpty() )
		{
			_right.motionGround = "act_00000370";
			// The right entry uses the same id for air and ground.
			_right.motionAir = "act_00000370";
		}
	}
	#endregion properties

	#region overrides
	public MUActData left {
		
		get {
			return _left;
		}
	}

	public MUActData up {

		get {
			return _up;
		}
	}

	public MUActData right {

		get {
			return _right;
		}
	}

	protected override void PropertyProcess( JWData.PropertyProcessor proc, JWData parent )
	{
		proc.DataProperty( "left", ref _left, this );
		proc.DataProperty( "up", ref _up, this );
        proc.DataProperty("right", ref _right, this);
    }

	#endregion overrides
}
