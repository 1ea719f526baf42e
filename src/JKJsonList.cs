/*
 * Wraps a MiniJSON array (an IList) and reads elements by index without throwing. Each GetSafe
 * method checks bounds and type, and returns a caller-supplied default on a miss. Instances come
 * from the static Load methods, which parse text or a Resources asset, or wrap an existing list.
 * Nested arrays and objects come back as new JKJsonList or JKJsonDictionary wrappers around the
 * same inner collections, and every numeric getter reads through GetSafeString.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class JKJsonList
{
	/// <summary>
	/// Never null after either constructor; Clear sets it to null.
	/// </summary>
	private IList _list;

	// 왠만하면 팩토리 메서드를 사용하세요.
	public JKJsonList( IList list ) {
		// A null argument becomes an empty list, so Count and the getters still work.
		_list = list ?? new List<object>();
	}

	/// <summary>
	/// Private, so parsing text goes through LoadText.
	/// </summary>
	private JKJsonList( string jsonText ) {
		SetText(jsonText);
	}

	public IList list { get { return _list; } }


	public bool IsVoid()
	{
		return _list.Count == 0 ? true : false;
	}


	public int Count { get { return _list.Count; } }
	public bool IsOutOfBounds( int index )
	{
		// Valid indices run from 0 to Count-1: with three elements, 3 and -1 are out of bounds.
		return index < 0 || _list.Count <= index;
	}	

	/// <summary>
	/// Returns null when the path loads nothing or loads an asset that isn't a TextAsset, while
	/// LoadText always returns an instance.
	/// </summary>
	public static JKJsonList LoadJsonFile( string jsonPath )
	{
		var textAsset = Resources.Load ( jsonPath ) as TextAsset;

		if (textAsset==null) return null;

		return LoadText( textAsset.text );
	}

	public static JKJsonList LoadText( string text )
	{
		var jsonList = new JKJsonList( text );
		return jsonList;
	}

	public static JKJsonList LoadList( List<object> list )
	{
		var jsonList = new JKJsonList( list );
		return jsonList;
	}

	public void SetText( string jsonText )
	{
		var jsonObject = Json.Deserialize (jsonText);

		// Anything but a JSON array at the root, including a null result, becomes an empty list.
		_list = jsonObject != null && jsonObject is List<object> ? jsonObject as List<object> : new List<object>();
	}

	public JKJsonDictionary GetSafeDictionary( int index, JKJsonDictionary defaultJsonDictionary = null )
	{
		if (IsOutOfBounds (index)) return defaultJsonDictionary;

		var value = _list [index];

		if (value != null) {
			if (value is Dictionary<string, object>) {
				Dictionary<string, object> dictionary = value as Dictionary<string,object>;
				return new JKJsonDictionary( dictionary );
			} else {
				Debug.LogError ("error ... ["+index+"] is not Dictionary<string , object>.");
			}
		}
		return defaultJsonDictionary;
	}

	/// <summary>
	/// The returned wrapper holds the same inner list, so edits made through it show up here.
	/// </summary>
	public JKJsonList GetSafeList( int index, JKJsonList defaultJsonList = null )
	{
		if (IsOutOfBounds (index)) return defaultJsonList;

		var value = _list [index];

		if (value != null) {
			if (value is List<object>) {
				IList i = value as IList;
				return new JKJsonList (i);
			} else {
				Debug.LogWarning ("warning ... ["+index+"] is not List<object>.");
			}
		}

		return defaultJsonList;
	}

	public string GetSafeString( int index, string defaultValue = null )
	{
		if (IsOutOfBounds (index)) return defaultValue;

		var value = _list [index];

		if (value != null) {
			if( value is string )
				return value as string;
			else if( value is long )
				return value.ToString ();
			else if( value is double )
				return value.ToString ();
		}

		return defaultValue;
	}

	/// <summary>
	/// Goes through the string form, so a double 3.5 becomes "3.5", fails int parsing and yields
	/// defaultValue.
	/// </summary>
	public int GetSafeInt( int index, int defaultValue = 0 )
	{
		string stringValue = GetSafeString (index);

		int v;
		return stringValue!=null && int.TryParse ( stringValue.ToString() , out v) ? v : defaultValue;
	}

	public short GetSafeShort( int index, short defaultValue = 0 )
	{
		string stringValue = GetSafeString (index);

		short v;
		return stringValue!=null && short.TryParse ( stringValue , out v) ? v : defaultValue;
	}

	public long GetSafeLong( int index, long defaultValue = 0 )
	{
		string stringValue = GetSafeString (index);
		
		long v;
		return stringValue!=null && long.TryParse ( stringValue.ToString() , out v) ? v : defaultValue;
	}

	public float GetSafeFloat( int index, float defaultValue = 0 )
	{
		string stringValue = GetSafeString (index);

		float v;
		return stringValue!=null && float.TryParse ( stringValue, out v) ? v : defaultValue;
	}

	public double GetSafeDouble( int index, double defaultValue = 0 )
	{
		string stringValue = GetSafeString (index);
		
		double v;
		return stringValue!=null && double.TryParse ( stringValue, out v) ? v : defaultValue;
	}

	public void Clear()
	{
		if (_list != null) {
			_list.Clear ();
			_list = null;
		}
	}

	public string Serialize()
	{
		return Json.Serialize (_list);
	}
}
