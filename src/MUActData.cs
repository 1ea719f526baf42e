/*
 * Holds one act entry: a name, an MUActAttr value and two motion identifiers, one for air and one
 * for ground, each exposed through a plain get/set property. PropertyProcess connects all four
 * fields to the JWData property processor.
 */
using System;
using UnityEngine;
using PRITALIX;

[Serializable]
public class MUActData : JWData
{
	/// <summary>
	/// Unlike the motion fields, this and _attribute carry no SerializeField, so Unity's own
	/// serializer skips them, while PropertyProcess still handles them.
	/// </summary>
	private string _name;

    private MUActAttr _attribute;
	
	[SerializeField]
    private string _motionAir;

	[SerializeField]
	private string _motionGround;

    public string name {
        get {
            return _name;
        }

        set {
            _name = value;
        }
    }

    public MUActAttr attribute {
        get {
            return _attribute;
        }

        set {
            _attribute = value;
        }
    }

	public string motionAir
    {
        get {
            return _motionAir;
        }

        set {
            _motionAir = value;
        }
    }
	
    public string motionGround
    {
        get
        {
            return _motionGround;
        }

        set
        {
            _motionGround = value;
        }
    }
	
	#region overrides

	/// <summary>
	/// Each field goes to the processor by reference under a string key; the three strings use an
	/// empty string as their default, while the enum call passes none.
	/// </summary>
	protected override void PropertyProcess( PropertyProcessor proc, JWData parent) {
		proc.Property( "name", ref _name, string.Empty );
        proc.EnumProperty( "attribute", ref _attribute ); 
		proc.Property( "motionAir", ref _motionAir, string.Empty );
		proc.Property( "motionGround", ref _motionGround, string.Empty );
	}

	#endregion overrides
}
