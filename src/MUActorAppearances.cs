/*
 * Holds a fixed array of two MUActorAppearance slots with an indexer and whole-array access.
 * Equals and the == operator both compare the arrays element by element through DeepEqual, so two
 * separate instances with the same entries count as equal.
 */
using UnityEngine;

[System.Serializable]
public class MUActorAppearances {
	[SerializeField]
    private MUActorAppearance[] _ids = new MUActorAppearance[2];
    
	public MUActorAppearances() {
    }

    #region properties

    public MUActorAppearance this[int i] {
        get {
            return _ids[i];
        }

        set {
            _ids[i] = value;
        }
    }

    public int Length {
        get {
            return _ids.Length;
        }
    }
	
	#endregion properties
	
	#region overrides

	public override int GetHashCode()
	{
        return base.GetHashCode();
	}

	/// <summary>
	/// Fails for null and for any object whose runtime type is not exactly this type, including
	/// subclasses.
	/// </summary>
	public override bool Equals(object obj)
	{
        if ( ( obj == null ) || ( this.GetType() != obj.GetType() ) ) {
			
            return false;
        }

        MUActorAppearances appearances = (MUActorAppearances)obj;

        return DeepEqual( _ids, appearances._ids );
	}
	
	#endregion overrides

    /// <summary>
    /// Arrays of different lengths are never equal; otherwise entries are compared from the last
    /// index down with the element type's != operator, stopping at the first difference.
    /// </summary>
    private static bool DeepEqual(MUActorAppearance[] a, MUActorAppearance[] b ) {
        
        if (a.Length != b.Length) {
			
            return false;
        }

        for( int i = a.Length - 1; i >= 0; --i ) {
			
            if( a[ i ] != b[ i ] ) {
				
                return false;
            }
        }
		
        return true;
    }

    public MUActorAppearance[] ids {
        get {
            return _ids;
        }

        set {
            // Copies into the existing array rather than replacing it, so its length stays as it
            // is; a shorter source throws IndexOutOfRangeException and entries past the current
            // length are ignored.
            for (int i = 0; i < _ids.Length; ++i) {
                _ids[i] = value[i];
            }
        }
    }

    #region operators

    public static bool operator == (MUActorAppearances a, MUActorAppearances b)
    {
        if (System.Object.ReferenceEquals(a, b))
        {
            return true;
        }

        // Reached only when the references differ; the object casts keep this operator from
        // calling itself.
        if ((object)a == null || (object)b == null)
        {
            return false;
        }

        return DeepEqual(a._ids, b._ids);
    }

    public static bool operator !=(MUActorAppearances a, MUActorAppearances b)
    {
        return !(a == b);
    }

    #endregion operators
}
