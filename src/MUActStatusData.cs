/*
 * Holds one stat's value, level and experience progress, all passed to the property processor in
 * PropertyProcess.
 */
using PRITALIX;

using UnityEngine;

public class MUActStatusData : JWData
{
    private int _value;

    private int _level;
    
    private int _exp;

    private int _nextExp;

    public int value {
        get {
            return _value;
        }

        set {
            _value = value;
        }
    }

    /// <summary>
    /// Read-only from outside; level changes only through UpdateStatusInfo or the processor.
    /// </summary>
    public int level {
        get {
            return _level;
        }
    }

    public int exp {
        get {
            return _exp;
        }

        set {
            _exp = value;
        }
    }

    public int nextExp {
        get {
            return _nextExp;
        }

        set {
            _nextExp = value;
        }
    }

    /// <summary>
    /// Replaces all four fields in one call; the argument order (exp, max exp, value, level)
    /// differs from the field order, so callers must match it.
    /// </summary>
    public void UpdateStatusInfo( int exp_, int maxexp_, int value_, int level_ )
    {
        _exp = exp_;
        _nextExp = maxexp_;
        _level = level_;
        _value = value_;
    }

    #region overrides

    protected override void PropertyProcess( PropertyProcessor proc, JWData parent ) {
        // The value field is stored under the key param, not value.
        proc.Property( "param", ref _value, 0 );
        proc.Property( "level", ref _level, 0 );
        proc.Property( "exp", ref _exp, 0 );
        proc.Property( "nextExp", ref _nextExp, 0 );
    }

    #endregion overrides
}
