/*
 * Wraps a MiniJSON object as a string-keyed dictionary and reads typed values from it without
 * throwing on missing or mismatched keys. Text is parsed once in SetText, and a result that is not
 * an object becomes an empty dictionary. Every numeric getter goes through GetSafeString and then
 * TryParses the text, so a number stored as a JSON string parses just like a real number. Unlike
 * the getters, the Is* checks index the dictionary directly and need the key to exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class JKJsonDictionary
{
    private Dictionary<string, object> _dictionary;

    public JKJsonDictionary(TextAsset textAsset)
    {
        SetText(textAsset.text);
   	}

    public JKJsonDictionary(string text)
    {
        SetText(text);
    }

    public JKJsonDictionary(Dictionary<string,object> dictionary)
    {
        // The given instance is kept itself, not copied, so later edits through either reference
        // are shared; null becomes an empty dictionary.
        _dictionary = dictionary != null ? dictionary : new Dictionary<string, object>();
    }

    public static JKJsonDictionary LoadJsonFile(string jsonPath)
    {
        // Null when no resource exists at the path or the resource is not a TextAsset.
        var textAsset = Resources.Load(jsonPath) as TextAsset;
        if (textAsset == null) {
            return null;
        }
        
        JKJsonDictionary dictionary = new JKJsonDictionary(textAsset);
        return dictionary;
    }

    public static JKJsonDictionary LoadText(string text)
    {
        JKJsonDictionary dictionary = new JKJsonDictionary(text);
        return dictionary;
    }

    public static JKJsonDictionary LoadDictionary(Dictionary<string, object> dictionary)
    {
        JKJsonDictionary jsonDictionary = new JKJsonDictionary(dictionary);
        return jsonDictionary;
    }

    public Dictionary<string, object> dictionary { get { return _dictionary; } }

    public int Count { get { return _dictionary.Count; } }

		public bool IsVoid()
		{
				return _dictionary.Count == 0 ? true : false;
		}

    public void SetText(string jsonText)
    {
        var res = Json.Deserialize( jsonText );
        // Anything that is not a JSON object ends up as an empty dictionary.
        _dictionary = (res != null && res is Dictionary<string, object>) ? res as Dictionary<string, object> : new Dictionary<string, object>();
    }

    public JKJsonDictionary GetSafeDictionary(string key, JKJsonDictionary defaultJsonDictionary = null)
    {
        if (!_dictionary.ContainsKey( key )) {
            return defaultJsonDictionary;
        }

        var obj = _dictionary[key];

        // A present key with a null value returns the default without a warning; only a non-null
        // value of the wrong type is logged.
        if (obj != null) {
            if (obj is Dictionary<string, object>) {
               Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
               return new JKJsonDictionary( dictionary );
            }
            Debug.LogWarning("warning ... [" + key + "] is not Dictionary<string , object>.");
        }

        return defaultJsonDictionary;
    }


    public JKJsonList GetSafeList(string key, JKJsonList defaultJsonList = null)
    {
        if (!_dictionary.ContainsKey( key )) {
            return defaultJsonList;
        }

        var obj = _dictionary[key];

        if (obj != null) {
            if (obj is List<object>) {
               // Only a List<object> is accepted, and it is handed to JKJsonList as an IList.
               IList argIList = obj as IList;
               return new JKJsonList( argIList );
            }
            Debug.LogWarning("warning ... [" + key + "] is not List<object>.");
        }

        return defaultJsonList;
    }

    public string GetSafeString(string key, string defaultValue = null)
    {
        if (!_dictionary.ContainsKey( key )) {
            return defaultValue;
        }

        var obj = _dictionary[key];

        // Strings come back as they are, and long and double values go through ToString; any other
        // type, such as bool, or a null value gives the default.
        if(obj != null){
            if (obj is string) {
                return obj as string;
            }
            else if(obj is long){
                return obj.ToString();
            }
            else if(obj is double){
                return obj.ToString();
            }
        }
        return defaultValue;
    }

    public int GetSafeInt(string key, int defaultValue = 0)
    {
        string obj = GetSafeString( key );
        int intValue;
        // The string form is parsed: a stored long 42 gives "42" and then 42, while a double 3.5
        // gives "3.5", which Int32.TryParse rejects, so the default is returned; values beyond the
        // int range also fall back to the default.
        if (obj != null && Int32.TryParse( obj.ToString(), out intValue )) {
            return intValue;
        }

        return defaultValue;
    }

		public short GetSafeShort(string key, short defaultValue = 0)
		{
				string objstr = GetSafeString(key);
				short shortValue;
				// Follows the same string route as GetSafeInt, so anything outside -32768..32767
				// returns the default.
				if (objstr != null && Int16.TryParse(objstr, out shortValue)) {
						return shortValue;
				}

				return defaultValue;
		}

    public long GetSafeLong(string key, long defaultValue = 0)
    {
        string obj = GetSafeString( key );
        long longValue;
        if (obj != null && Int64.TryParse( obj.ToString(), out longValue )) {
            return longValue;
        }

        return defaultValue;
    }

    public float GetSafeFloat(string key, float defaultValue = 0)
    {
        string obj = GetSafeString( key );
        float floatValue;
        // Parsed with the current culture, the same culture that double.ToString used in
        // GetSafeString.
        if (obj != null && float.TryParse( obj, out floatValue )) {
            return floatValue;
        }
        return defaultValue;
    }

    public double GetSafeDouble(string key, double defaultValue = 0)
    {
        string obj = GetSafeString(key);
        double doubleValue;
        if (obj != null && double.TryParse(obj, out doubleValue))
        {
            return doubleValue;
        }
        return defaultValue;
    }


    public object GetSafeObject(string key, object defaultObject = null)
    {
			  object value;
			  // Returns the raw stored object rather than a converted one; a null value counts as
			  // absent.
			  if (_dictionary.TryGetValue(key, out value) && value != null) return value;
			  return defaultObject;
    }

    public bool IsInteger(string key)
    {
        return _dictionary [key] != null && (_dictionary [key] is long || _dictionary [key] is double);
    }

    public bool IsDecimal(string key)
    {
        return _dictionary [key] != null && (_dictionary [key] is double);
    }

    public bool IsString(string key)
    {
        return _dictionary [key] != null && _dictionary [key] is string;
    }

    public bool IsDictionary(string key)
    {
        return _dictionary [key] != null && _dictionary [key] is Dictionary<string, object>;
    }

    public bool IsList(string key)
    {
        return _dictionary [key] != null && _dictionary [key] is List<object>;
    }

    public void Clear()
    {
        // Clearing first also empties a dictionary shared through the constructor or the
        // dictionary property; afterwards the wrapped dictionary is null, so SetText is needed
        // before other members are used.
        if (_dictionary != null) {
            _dictionary.Clear();
         		_dictionary = null;
        }
    }

    public string Serialize()
    {
        return Json.Serialize (_dictionary);
    }

}
