/*
 * Wraps a note judgement as an integer level from Miss (0) to Perfect (3), with -1 as Invalid. A
 * float score is bucketed by three static thresholds, an int is clamped into the valid range, and
 * conversions and comparison operators let the wrapper be used like its level number.
 */
using System;
using PRITALIX;
using UnityEngine;

public class MUNotesHitLevel : object
{
	public int _level;
	
	public const int Invalid = -1;
	public const int Miss = 0;
	public const int Good = 1;
	public const int Excellent = 2;
	public const int Perfect = 3;
	public const int Length = 4;
	public const int Highest = 3;
	public const int Lowest = 0;
	
	/// <summary>
	/// Mutable statics; changing them affects every later float construction.
	/// </summary>
	public static float GoodLower = 0.3f;
	public static float ExcellentLower = 0.5f;
	public static float PerfectLower = 0.7f;
	
	public MUNotesHitLevel()
    {
        _level = Invalid;
    }
	
	/// <summary>
	/// Checked from the highest threshold down: 0.6 fails 0.7 but passes 0.5, giving Excellent;
	/// anything below 0.3, including negatives, is Miss.
	/// </summary>
	public MUNotesHitLevel(float value)
    {
		if( value >= PerfectLower )
        {
            _level = Perfect;
        }
        else if( value >= ExcellentLower )
        {
            _level = Excellent;
        }
        else if( value >= GoodLower )
        {
            _level = Good;
        }
        else
        {
            _level = Miss;
        }
    }
	
	/// <summary>
	/// Clamping means Invalid cannot come from here: -1 becomes Miss and 9 becomes Perfect; only
	/// the parameterless constructor yields Invalid.
	/// </summary>
	public MUNotesHitLevel(int value)
    {
        _level = Mathf.Clamp( value, Lowest, Highest );
    }
	
	public void SetMiss()
    {
        _level = Miss;
    }
	
	#region overrides

	public override int GetHashCode()
	{
        return base.GetHashCode();
	}

	public override bool Equals(object obj)
	{
        if( ( obj == null ) || ( this.GetType() != obj.GetType() ) )
        {
            return false;
        }

        MUNotesHitLevel hitLevel = (MUNotesHitLevel)obj;

        return ( _level == hitLevel._level );
	}

    #endregion overrides

    #region operators

    /// <summary>
    /// A null reference throws NullReferenceException here.
    /// </summary>
    public static implicit operator int( MUNotesHitLevel a)
    {
        return a._level;
    }

    /// <summary>
    /// Goes through the clamping constructor, so assigning MUNotesHitLevel.Invalid through this
    /// conversion gives Miss.
    /// </summary>
    public static implicit operator MUNotesHitLevel(int a)
    {
        return new MUNotesHitLevel(a);
    }

    /// <summary>
    /// Returns a new object one level lower, clamped: Miss stays Miss and Invalid also becomes
    /// Miss.
    /// </summary>
    public static MUNotesHitLevel operator --(MUNotesHitLevel a)
    {
        return new MUNotesHitLevel(a._level - 1);
    }

    /// <summary>
    /// Equal references, including two nulls, are equal; a single null is not; otherwise the levels
    /// are compared.
    /// </summary>
    public static bool operator ==(MUNotesHitLevel a, MUNotesHitLevel b)
    { 
        if (System.Object.ReferenceEquals(a, b))
        {
            return true;
        }
		
		if( (object)a == null || (object)b == null )
		{
			return false;
		}
		
		return ( a._level == b._level );
    }

    public static bool operator !=(MUNotesHitLevel a, MUNotesHitLevel b)
    { 
        return !(a == b);
    }

    /// <summary>
    /// The int overloads compare the level directly with a constant such as Good.
    /// </summary>
    public static bool operator >(MUNotesHitLevel a, int b)
    {
        return a._level > b;
    }

    public static bool operator >=(MUNotesHitLevel a, int b)
    {
        return a._level >= b;
    }

    public static bool operator <(MUNotesHitLevel a, int b)
    {
        return a._level < b;
    }

    public static bool operator <=(MUNotesHitLevel a, int b)
    {
        return a._level <= b;
    }

    public static bool operator >(MUNotesHitLevel a, MUNotesHitLevel b)
    {
        return a._level > b._level;
    }

    public static bool operator >=(MUNotesHitLevel a, MUNotesHitLevel b)
    {
        return a._level >= b._level;
    }

    public static bool operator <(MUNotesHitLevel a, MUNotesHitLevel b)
    {
        return a._level < b._level;
    }

    public static bool operator <=(MUNotesHitLevel a, MUNotesHitLevel b)
    {
        return a._level <= b._level;
    }

    #endregion operators
}
