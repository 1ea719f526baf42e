/*
 * Gives each subclass a storage group named after its own type and reads and writes string values
 * in it through FileUtility, with encryption following Config.EncryptStorage. Typed Read helpers
 * parse the stored text and, when it is missing or does not parse, write the default back before
 * returning it. ValueBase and its three subclasses cache one named value in memory, load it lazily
 * on first read, and persist it when Apply is called.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using PRITALIX;
using PRITALIX.AssetBundle;
using System.Runtime.InteropServices;

public class MUStorageParam<T> where T : MUStorageParam<T> {
    public static string groupName
    {
        get {
            // T is the subclass itself, so MUConfigParam values live in the group MUConfigParam
            // and MUGameParam values in MUGameParam.
            return typeof(T).Name;
        }
    }

    public static void Write( string name, string value ) {
        FileUtility.WritePersistentString( groupName, name, value, Config.EncryptStorage, true );
    }

    public static void Write( string name, int value ) {
        Write( name, value.ToString() );
    }

    public static void Write( string name, float value ) {
        Write( name, value.ToString() );
    }
	
    /// <summary>
    /// Booleans are stored as 1 or 0 so that ReadIntBool can parse them back.
    /// </summary>
    public static void Write( string name, bool value ) {
        Write( name, value ? "1" : "0" );
    }

    public static void Write<VT> ( string name, VT value ) where VT : struct
    {
        FileUtility.WritePersistentString( groupName, name, value.ToString(), Config.EncryptStorage, true );
    }

    public static bool Read( string name, out string value )
    {
        return FileUtility.ReadPersistentString( groupName, name, out value, Config.EncryptStorage );
    }

    public static float ReadFloat( string name, float defaultValue = 0f ) {
        string text;
        float value;
        if( Read( name, out text ) && float.TryParse( text, out value ) ) {
            return value;
        }

        // A failed parse also triggers this write, so a stored abc for a float key is replaced by
        // the default.
        Write( name, defaultValue.ToString() );
        return defaultValue;
    }    

    public static int ReadInt( string name, int defaultValue = 0 ) {
        string text;
        int value;
        if( Read( name, out text ) && int.TryParse( text, out value ) ) {
            return value;
        }

        Write( name, defaultValue.ToString() );
        return defaultValue;
    }

    public static bool ReadIntBool( string name, bool defaultValue = false ) {
        string text;
        int value;
        if( Read( name, out text ) && int.TryParse( text, out value ) ) {
            // Any nonzero integer is true, e.g. 2; text such as True does not parse and falls back
            // to the default, which is then written.
            return value != 0 ? true : false;
        }

        Write( name, defaultValue );
        return defaultValue;
    }

    public static void Delete( string name )
    {
        FileUtility.DeletePersistentFile( groupName, name, Config.EncryptStorage );
    }

    public abstract class ValueBase<VT> where VT : struct {
        protected string _name;
        /// <summary>
        /// Null means the value has not yet been loaded or set.
        /// </summary>
        protected VT? _value;
        protected VT _defaultValue;

        public ValueBase( string name, [Optional] VT def ) {
            _name = name;
            _value = null;
            _defaultValue = def;
        }

        public VT value {
            get {
                if( _value == null ) {
                    _value = Read();
                }

                // Read always returns a value, so after the first get _value is filled and later
                // gets use the cached value.
                return _value == null ? _defaultValue : _value.Value;
            }
            set {
                _value = value;
            }
        }

        protected abstract VT Read();

        public void Apply() {
            // If the value was never read or set, the default is written, replacing whatever was
            // stored.
            VT v = _value == null ? _defaultValue : _value.Value;
            // The generic Write would store a bool as True or False, which ReadIntBool cannot
            // parse, so bools go through the 1/0 overload.
            if( v is bool ) {
                Write( _name, (bool)(object)v );
            } else {
                Write( _name, v );
            }
        }
    }

    public class BoolValue : ValueBase<bool> {
        public BoolValue( string name, bool def = false ) : base( name, def ) {
        }

        protected override bool Read() {
            return ReadIntBool( _name, _defaultValue );
        }
    }

    public class IntValue : ValueBase<int> {
        public IntValue( string name, int def = 0 ) : base( name, def ) {
        }

        protected override int Read() {
            return ReadInt( _name, _defaultValue );
        }
    }

    public class FloatValue : ValueBase<float> {
        public FloatValue( string name, float def = 0f ) : base( name, def ) {
        }

        protected override float Read() {
            return ReadFloat( _name, _defaultValue );
        }
    }
}
