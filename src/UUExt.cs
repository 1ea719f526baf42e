/*
 * Static extension and helper methods that shorten common collection and Unity chores. The
 * collection helpers return default values or false instead of throwing on out-of-range indexes,
 * missing keys or parse failures. Several overloads accept an enum or other struct as an index and
 * unbox it to int. Most MonoBehaviour and GameObject overloads forward to the Transform or
 * GameObject overloads. The rest read a transform vector, change one component and write the whole
 * vector back, because Unity's transform properties return copies. Child creation clones a prefab,
 * checks it for a requested component, destroys the clone at once if the component is missing, and
 * otherwise parents it with SetParent(parent, false).
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// UUExt.
/// UUExt には、クラスの拡張メソッドを記述します。
/// 以下、記述の解説。
/// 拡張元クラスを第一引数に引き渡すので、そこに this_をつけて、
/// クラスに「あたかもメソッドが生えたように」振る舞わせることが出来ます。
/// functionname は自由に付けて問題ありません。
/// 
/// public static 型名 functionname( this 対象クラス型名 this_ )
/// </summary>
public static class UUExt
{


	//─────────────────────────────────────────
	// Type<T>:基本構造拡張
	//=========================================
	#region Type拡張
	public static int
	SafeParseInt(
		this string s
	) {
		int n;
		// TryParse leaves n at 0 when it fails, so null, "", "12.5" and an overflowing
		// "3000000000" all return 0.
		if (int.TryParse( s, out n ))
			return n;
		return 0;
	}
	/// <summary>
	/// Parses with the invariant number format ("1.5"), whatever the device's culture.
	/// </summary>
	public static float
	SafeParseFloat(
		this string s,
		float       defaultValue = 0
	) {
		float n;
		// AllowThousands lets "1,234.5" parse to 1234.5. Any string this rejects, including null,
		// returns defaultValue instead of 0.
		if (float.TryParse( s, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out n ))
			return n;
		return defaultValue;
	}

	/// <summary>
	/// Any index outside 0..Length-1, or a null array, yields default(T): null for reference types,
	/// 0 for numbers.
	/// </summary>
	public static T
	SafeGet<T>(
		this T[] array,
		int      index
	) {
		if (index < 0 || array == null || index >= array.Length)
			return default( T );
		return array[ index ];
	}
	/// <summary>
	/// The struct index is boxed and then unboxed as int. That works for int and int-backed enums,
	/// but any other struct, such as a byte-backed enum or a long, throws InvalidCastException
	/// before the bounds check runs.
	/// </summary>
	public static T
	SafeGet<T,I>(
		this  T[] array,
		  I       index
	) where I : struct
	{	return array.SafeGet( (int)(object)index );	}

	/// <summary>
	/// There is no bounds check, so an out-of-range index throws IndexOutOfRangeException just as a
	/// plain array write does. The unboxing rule of SafeGet&lt;T,I&gt; applies.
	/// </summary>
	public static void
	Set<T,I>(
		this T[] array,
		  I      index,
		  T      value
	) where I : struct
	{	array[(int)(object)index] = value;	}
	/// <summary>
	/// Unchecked read; an out-of-range index throws. The same int unboxing rule applies.
	/// </summary>
	public static T
	Get<T,I>(
		this T[] array,
		  I      index
	) where I : struct
	{	return array[(int)(object)index];	}
	public static void
	SafeSet<T,I>(
		this T[] array,
		  I      index,
		  T      value
	) where I : struct
	{
		// The array must not be null, since its Length is read. An index outside 0..Length-1 drops
		// the write without any error.
		int i = (int)(object)index;
		if (i >= 0 && i < array.Length)
			array[ i ] = value;
	}
	public static void
	SafeSet<T,I>(
		this T[] array,
		  int    index,
		  T      value
	) {
		// Writes only when 0 <= index < Length; any other index is ignored.
		if (index >= 0 && index < array.Length)
			array[ index ] = value;
	}

	/// <summary>
	/// Writes value at index and grows the list if needed, so the call never fails for a
	/// non-negative index on a non-null list.
	/// </summary>
	public static void
	ForceSet<T>(
		this List<T> list,
		  int        index,
		  T          value
	) {
		// A null list or a negative index makes the call do nothing.
		if (list == null || index < 0)
			return;
		if (index < list.Count)
			list[ index ] = value;
		else {
			// Pads with default(T) until Count equals index, so the appended value lands exactly
			// at index. Example: with Count 1 and index 3, two defaults are added (Count 3), then
			// value becomes element 3 and Count is 4.
			while (index > list.Count)
				list.Add( default( T ) );
			list.Add( value );
		}
	}
	/// <summary>
	/// Unboxes the struct index to int, as in SafeGet&lt;T,I&gt;, then uses the int ForceSet.
	/// </summary>
	public static void
	ForceSet<T,I>(
		this List<T> list,
		  I          index,
		  T          value
	) where I : struct
	{	list.ForceSet( (int)(object)index, value );	}

	public static T
	SafeGet<T>(
		this List<T> list,
		  int        index
	) {
		// A null list, a negative index or an index at or past Count all return default(T).
		if (list == null || index >= list.Count || index < 0)
			return default( T );
		return list[ index ];
	}
	public static T
	SafeGetLast<T>(
		this List<T> list
	) {
		// An empty or null list returns default(T). So a null result cannot tell an empty list
		// apart from a stored null.
		if (list == null || list.Count == 0)
			return default( T );
		return list[ list.Count - 1 ];
	}
	public static T
	SafeGet<T,I>(
		this List<T> list,
		  I          index
	) where I : struct
	{	return list.SafeGet( (int)(object)index );	}

	/// <summary>
	/// Removes and returns the last element, or returns default(T) when the list is empty. The list
	/// itself must not be null, because Count is read first.
	/// </summary>
	public static T
	Pop<T>(
		this List<T> list
	) {
		if (list.Count > 0) {
			var last = list[ list.Count - 1 ];
			list.RemoveAt( list.Count - 1 );
			return last;
		}
		return default( T );
	}

	public static bool
	SafeAdd<T>(
		this HashSet<T> hashSet,
		T value
	) {
		// An exception from Add is turned into a false result; when Add does not throw, the method
		// returns true.
		try {
			hashSet.Add( value );
		}
		catch (Exception) {
			return false;
		}
		return true;
	}

	public static V
	SafeGet<K,V>(
		this Dictionary<K,V> dictionary,
		K key
	) {
		V val;
		// A missing key returns default(V). The dictionary must not be null, and a null key throws
		// from TryGetValue because that call is outside any try.
		if (dictionary.TryGetValue( key, out val ))
			return val;
		return default( V );
	}

	/// <summary>
	/// Runs the actions in list order, then empties the list only when clear is true. An action
	/// that adds to or removes from this list while it runs makes the foreach throw.
	/// </summary>
	public static void
	Execute(
		this   List<Action> actionList,
		bool clear = false
	) {
		foreach (var action in actionList)
			action();
		if (clear)
			actionList.Clear();
	}

	public static bool
	SafeAdd<K,V>(
		this Dictionary<K,V> dictionary,
		K key,
		V value
	) {
		try {
			// Add throws on a duplicate key (ArgumentException) or a null key
			// (ArgumentNullException). Both are caught and give false, and an existing entry is
			// left unchanged.
			dictionary.Add( key, value );
			return true;
		}
		catch (Exception) {}
		return false;
	}
	public static void
	SafeSet<K,V>(
		this Dictionary<K,V> dictionary,
		K     key,
		V     value,
		bool autoAdd = true
	) {
		try {
			// Indexer assignment both inserts a new key and overwrites an existing one. Add runs
			// only after this assignment has thrown, and only when autoAdd is true.
			dictionary[ key ] = value;
		}
		catch (Exception) {
			if (autoAdd)
				dictionary.Add( key, value );
		}
	}
	/// <summary>
	/// Appends value to the list kept under key. On the first use of a key it creates an empty list
	/// and stores it first, so later calls with that key add to the same list.
	/// </summary>
	public static void
	SafeAdd<K,V>(
		this Dictionary<K,List<V>> dictionary,
		K key,
		V value
	) {
		List<V> list;
		if (!dictionary.TryGetValue( key, out list )) {
			list = new List<V>();
			dictionary.Add( key, list );
		}
		list.Add( value );
	}
	#endregion

	//─────────────────────────────────────────
	// Enum拡張
	//=========================================
	#region - Enum拡張
	public static int
	GetEnumLength(
		this Type t
	) {
		// Counts the entries that Enum.GetValues returns. t must be an enum type, or GetValues
		// throws ArgumentException.
		var array = System.Enum.GetValues( t );
  		return array.Length;
	}

	public static bool
	TryParseForEnum<T>(
		this string value,
		out T result
	) {
		try {
			// Enum.Parse is case-sensitive and takes a name, a comma-separated list of names, or a
			// numeric string. "3" therefore succeeds even when no member has value 3. A null or
			// unknown name throws, which is caught and reported as false with result set to
			// default(T).
			result = (T)System.Enum.Parse( typeof(T), value );
			return true;
		}
		catch (Exception) {}
		result = default( T );
		return false;
	}
	public static bool
	IsNullOrEmpty(
		this string value
	) {	return string.IsNullOrEmpty( value );	}
	public static T    
	ParseForEnum<T>(
		this string value
	) {
		try {
			// Uses the same parsing rules as TryParseForEnum, but a failure returns default(T),
			// the enum's zero value, so it cannot be told apart from a parsed zero.
			return (T)System.Enum.Parse( typeof( T ), value );
		}
		catch (Exception) {}
		return default( T );
	}
	#endregion

	//─────────────────────────────────────────
	// コルーチン拡張
	//=========================================
	#region - コルーチン拡張
	public static void
	StartCoroutineForEditorCompatibleWithMonoBehaviour(
		MonoBehaviour this_,
		IEnumerator coroutine
	) {
		// With a null behaviour there is nothing to host the coroutine, so it is not started.
		if (this_ != null)
			this_.StartCoroutine( coroutine );
	}
	public static void
	StartCoroutineForEditorCompatible(
		IEnumerator coroutine
	) {
		StartCoroutineForEditorCompatibleWithMonoBehaviour( null, coroutine );
	}
	/// <summary>
	/// Extension form of the same call; the coroutine runs on this_ and is tied to that behaviour's
	/// lifetime.
	/// </summary>
	public static void
	StartCoroutineForEditorCompatible(
		this MonoBehaviour this_,
		IEnumerator coroutine
	) {
		StartCoroutineForEditorCompatibleWithMonoBehaviour( this_, coroutine );
	}
	#endregion

	//─────────────────────────────────────────
	// GameObject拡張
	//=========================================
	#region - GameObject拡張
	public static Camera
	FindCameraByTag( string tag )
	{
		// FindWithTag returns an active object with the tag, or null. Null comes back when no
		// object is found or the object has no Camera.
		var go = GameObject.FindWithTag( tag );
		return go != null? go.GetComponent< Camera >(): null;
	}
	public static void
	ActionForAllChildren(
		Transform tr,
		Action< GameObject > action
	) {
		// Depth-first, pre-order walk that excludes tr itself. For A with children B (child C) and
		// D, the order is B, C, D.
		foreach (var child in tr) {
			action( ( (Transform)child ).gameObject );
			ActionForAllChildren( (Transform)child, action );
		}
	}

	public static T
	Instantiate<T>(
		T prefab
	) where T : UnityEngine.Object
	{
		// Generic wrapper so the clone keeps the caller's static type T and needs no cast.
		return UnityEngine.Object.Instantiate( prefab );
	}
	public static T
	InstantiateAndGetComponent<T>(
		this GameObject prefab
	) where T : UnityEngine.Object {
		// The clone is created in the scene first and then checked for T.
		var go = Instantiate( prefab );
		var t = go.GetComponent< T >();
		if (t == null) {
			// Removes the clone within this call, so the caller never sees a half-built object
			// when T is absent.
			Component.DestroyImmediate( go );
			return (T)null;
		}
		return t;
	}
	public static void
	SafeDestroy(
		UnityEngine.Object obj
	) {
		// Object.Destroy defers the actual removal until after the current Update loop, so the
		// object can still be reached later in the same frame.
		UnityEngine.Object.Destroy( obj );
	}
	public static T
	ForceGetComponent< T >(
		this MonoBehaviour this_
	) where T : Component {
		// Returns the existing T, or adds a new one to the same GameObject, so the result is
		// non-null for a valid behaviour.
		var t = this_.GetComponent< T >();
		if (t == null)
			t = this_.gameObject.AddComponent< T >();
		return t;
	}
	public static GameObject
	FindChild(
		this MonoBehaviour this_,
		string name
	) {
		// Matches a direct child by name or by a slash-separated path; grandchildren are not
		// searched unless a path names them. Returns null when nothing matches.
		var tr = this_.transform.FindChild( name );
		return tr != null? tr.gameObject: null;
	}
	public static void
	SetActive(
		this MonoBehaviour this_,
		bool active
	) {
		this_.gameObject.SetActive( active );
	}
	public static bool
	IsActiveSelf(
		this MonoBehaviour this_
	) {	return this_.gameObject.activeSelf;	}
	/// <summary>
	/// Applies action to every descendant but not to this behaviour's own GameObject; ActionForAll
	/// below includes it.
	/// </summary>
	public static void
	ActionForAllChildren(
		this MonoBehaviour this_,
		Action< GameObject > action
	) {
		this_.gameObject.ActionForAllChildren( action );
	}
	public static void
	ActionForAll(
		this MonoBehaviour this_,
		Action< GameObject > action
	) {
		this_.gameObject.ActionForAll( action );
	}
	public static void
	SetLayerToAllChildren(
		this MonoBehaviour this_,
		int        layer
	) {
		this_.gameObject.SetLayerToAllChildren( layer );
	}
	public static void
	SetLayerToAll(
		this MonoBehaviour this_,
		int        layer
	) {
		this_.gameObject.SetLayerToAll( layer );
	}
	public static void
	SetHideFlagsToAllChildren(
		this MonoBehaviour this_,
		HideFlags        hideFlags
	) {
		this_.gameObject.SetHideFlagsToAllChildren( hideFlags );
	}
	public static void
	SetHideFlagsToAll(
		this MonoBehaviour this_,
		HideFlags        hideFlags
	) {
		this_.gameObject.SetHideFlagsToAll( hideFlags );
	}

	private static void DestroyUnityObject( UnityEngine.Object obj ) {
		UnityEngine.Object.Destroy( obj );
	}

	/// <summary>
	/// The position, angle and scale setters below copy a vector, change one or two components and
	/// assign the whole vector back. Assigning to transform.localPosition.x directly does not
	/// compile, because the property returns a copy.
	/// </summary>
	public static void
	//─────────────────────────────────────────
	// 以下LocalPosition拡張
	//=========================================
	SetLocalPosition(
		this MonoBehaviour this_,
		Vector3      position_
	) {
		this_.transform.localPosition = position_;
	}
	public static void
	AddLocalPositionX(
		this MonoBehaviour this_,
		float x
	) {
		var value = this_.transform.localPosition;
		value.x += x;
		this_.transform.localPosition = value;
	}
	public static void
	AddLocalPositionY(
		this MonoBehaviour this_,
		float y
	) {
		var value = this_.transform.localPosition;
		value.y += y;
		this_.transform.localPosition = value;
	}
	public static void
	AddLocalPositionZ(
		this MonoBehaviour this_,
		float z
	) {
		var value = this_.transform.localPosition;
		value.z += z;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionX(
		this MonoBehaviour this_,
		float x
	) {
		var value = this_.transform.localPosition;
		value.x = x;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionY(
		this MonoBehaviour this_,
		float y
	) {
		var value = this_.transform.localPosition;
		value.y = y;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionXY(
		this MonoBehaviour this_,
		float x, float y
	) {
		var value = this_.transform.localPosition;
		value.x = x;
		value.y = y;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionZ(
		this MonoBehaviour this_,
		float z
	) {
		var value = this_.transform.localPosition;
		value.z = z;
		this_.transform.localPosition = value;
	}
	public static void
	//─────────────────────────────────────────
	// 以下Position拡張
	//=========================================
	SetPositionX(
		this MonoBehaviour this_,
		float x
	) {
		var value = this_.transform.position;
		value.x = x;
		this_.transform.position = value;
	}
	public static void
	SetPositionY(
		this MonoBehaviour this_,
		float y
	) {
		var value = this_.transform.position;
		value.y = y;
		this_.transform.position = value;
	}
	public static void
	SetPositionZ(
		this MonoBehaviour this_,
		float z
	) {
		var value = this_.transform.position;
		value.z = z;
		this_.transform.position = value;
	}
	/// <summary>
	/// The Euler-angle setters keep the other two axes as Unity reports them, which are values it
	/// derives from the stored rotation, not necessarily the ones last written.
	/// </summary>
	public static void
	SetLocalEulerAngleX(
		this MonoBehaviour this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.x = value;
		this_.transform.localEulerAngles = euler;
	}
	public static void
	SetLocalEulerAngleY(
		this MonoBehaviour this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.y = value;
		this_.transform.localEulerAngles = euler;
	}
	public static void
	SetLocalEulerAngleZ(
		this MonoBehaviour this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.z = value;
		this_.transform.localEulerAngles = euler;
	}
	/// <summary>
	/// Sets x and y to the same value and leaves z unchanged, e.g. scale (2, 3, 4) with value 1
	/// becomes (1, 1, 4).
	/// </summary>
	public static void
	SetLocalScaleXY(
		this MonoBehaviour this_,
		float     value
	) {
		var scale = this_.transform.localScale;
		scale.x = scale.y = value;
		this_.transform.localScale = scale;
	}
	public static GameObject
	//─────────────────────────────────────────
	// AddChild拡張
	//=========================================
	AddChild(
		this MonoBehaviour this_
	) {
		// The new object starts at the scene root. SetParent with false keeps its local position,
		// rotation and scale, so it ends up at the parent's origin with no rotation and unit scale
		// relative to the parent.
		var go = new GameObject();
		go.transform.SetParent( this_.transform, false );
		return go;
	}
	public static GameObject
	AddChild(
		this MonoBehaviour this_,
		GameObject prefab
	) {
		// Forwards to the Transform overload, so a null prefab returns null without cloning.
		return this_.transform.AddChild( prefab );
	}
	public static GameObject
	AddChild(
		this MonoBehaviour this_,
		string resourcePath
	) {
		// A path that Resources.Load cannot find gives a null prefab, so this returns null.
		return this_.transform.AddChild( resourcePath );
	}
	public static GameObject
	AddChildWithName(
		this MonoBehaviour this_,
		string              name_
	) {
		var go = new GameObject( name_ );
		go.transform.SetParent( this_.transform, false );
		return go;
	}
	public static T
	AddChild< T >(
		this MonoBehaviour this_
	) where T : Component {
		var go = new GameObject();
		// The component is added before parenting, so its Awake runs while the object still sits
		// at the scene root.
		var t = go.AddComponent< T >();
		go.transform.SetParent( this_.transform, false );
		return t;
	}
	public static T
	AddChildWithName< T >(
		this MonoBehaviour this_,
		string              name_
	) where T : Component {
		var go = new GameObject( name_ );
		var t = go.AddComponent< T >();
		go.transform.SetParent( this_.transform, false );
		return t;
	}
	public static T
	AddChild< T >(
		this MonoBehaviour this_,
		string resourcePath
	) where T : Component {
		// Loads a prefab from a Resources folder, clones it and requires component T on the
		// clone's root. A missing prefab or a missing T returns null, and in the latter case the
		// clone is destroyed at once.
		var prefab = Resources.Load< GameObject >( resourcePath );
		if (prefab == null)
			return (T)null;
		var go = Instantiate( prefab );
		var t = go.GetComponent< T >();
		if (t == null) {
			Component.DestroyImmediate( go );
			return (T)null;
		}
		// Parenting happens only after the component check, so a rejected clone never appears
		// under this_.
		go.transform.SetParent( this_.transform, false );
		return t;
	}
	public static T
	AddChild< T >(
		this MonoBehaviour this_,
		GameObject prefab
	) where T : Component {
		// Same flow as the path overload, but starting from a prefab reference that is already
		// loaded.
		if (prefab == null)
			return (T)null;
		var go = Instantiate( prefab );
		var t = go.GetComponent< T >();
		if (t == null) {
			Component.DestroyImmediate( go );
			return (T)null;
		}
		go.transform.SetParent( this_.transform, false );
		return t;
	}
	#endregion

	#region - Transform拡張
	public static T
	//─────────────────────────────────────────
	// コンポーネント取得
	//=========================================
	ForceGetComponent< T >(
		this Transform this_
	) where T : Component {
		// Transform overload of ForceGetComponent; the result is never null for a valid transform.
		var t = this_.GetComponent< T >();
		if (t == null)
			t = this_.gameObject.AddComponent< T >();
		return t;
	}
	public static Transform
	//─────────────────────────────────────────
	// 子孫から検索
	//=========================================
	FindChildren(
		this Transform this_,
		string name
	) {
		// At each level the direct children, or a path, are checked first; only then is each
		// child's subtree searched in order. A shallow match under one child is therefore found
		// before a deeper one, and the first match wins.
		var tr = this_.FindChild( name );
		if (tr != null)
			return tr;
		foreach (Transform child in this_) {
			tr = child.FindChildren( name );
			if (tr != null)
				return tr;
		}
		return null;
	}
	public static GameObject
	FindGameObjectFromChildren(
		this Transform this_,
		string name
	) {
		// Returns null when no descendant matches name.
		var tr = this_.FindChildren( name );
		return tr != null? tr.gameObject: null;
	}

	//─────────────────────────────────────────
	// AddChild拡張
	//=========================================
	public static GameObject
	AddChild(
		this Transform this_,
		GameObject prefab
	) {
		// A null prefab returns null without creating anything.
		if (prefab==null)
			return null;
		var go = Instantiate( prefab );
		// With false, the clone keeps the prefab's local pose relative to this_ instead of its
		// world pose.
		go.transform.SetParent( this_, false );
		return go;
	}
	public static GameObject
	AddChild(
		this Transform this_,
		string resourcePath
	) {
		// Resources.Load returns null for a missing path, which the prefab overload turns into a
		// null result.
		return this_.AddChild( Resources.Load< GameObject >( resourcePath ) );
	}
	public static GameObject
	AddChildWithName(
		this Transform this_,
		string              name_
	) {
		var go = new GameObject( name_ );
		go.transform.SetParent( this_, false );
		return go;
	}
	public static T
	AddChild< T >(
		this Transform this_,
		string resourcePath
	) where T : Component {
		var prefab = Resources.Load< GameObject >( resourcePath );
		if (prefab == null)
			return (T)null;
		var go = Instantiate( prefab );
		var t = go.GetComponent< T >();
		if (t == null) {
			Component.DestroyImmediate( go );
			return (T)null;
		}
		go.transform.SetParent( this_, false );
		return t;
	}
	public static T
	AddChild< T >(
		this Transform this_,
		GameObject prefab
	) where T : Component {
		if (prefab == null)
			return (T)null;
		var go = Instantiate( prefab );
		var t = go.GetComponent< T >();
		if (t == null) {
			Component.DestroyImmediate( go );
			return (T)null;
		}
		go.transform.SetParent( this_, false );
		return t;
	}
	public static T
	AddChildWithName< T >(
		this Transform this_,
		string              name_
	) where T : Component {
		var go = new GameObject( name_ );
		var t = go.AddComponent< T >();
		go.transform.SetParent( this_, false );
		return t;
	}
	public static void
	DestroyChildren(
		this Transform this_
	) {
		// Destroy only marks each child for removal at the end of the frame. Because of that, the
		// children stay under this_ while the loop enumerates them.
		foreach (Transform child in this_)
			UUExt.SafeDestroy( child.gameObject );
	}
	#endregion

	//─────────────────────────────────────────
	// 以下Position拡張
	//=========================================
	#region - Position拡張
	public static void
	SetPositionX(
		this Transform this_,
		float     x
	) {
		var position = this_.position;
		position.x = x;
		this_.position = position;
	}
	public static void
	SetPositionY(
		this Transform this_,
		float     y
	) {
		var position = this_.position;
		position.y = y;
		this_.position = position;
	}
	public static void
	SetPositionZ(
		this Transform this_,
		float     z
	) {
		var position = this_.position;
		position.z = z;
		this_.position = position;
	}
	/// <summary>
	/// Copies only world position and rotation; scale is left as it was.
	/// </summary>
	public static void
	SetTransform(
		this Transform this_,
		Transform     value
	) {
		this_.position = value.position;
		this_.rotation = value.rotation;
	}
	public static void
	SetPositionXY(
		this Transform this_,
		float     x, float     y
	) {
		var position = this_.position;
		position.x = x;
		position.y = y;
		this_.position = position;
	}
	#endregion

	//─────────────────────────────────────────
	// 以下LocalPosition拡張
	//=========================================
	#region - LocalPosition拡張
	public static void
	SetLocalPositionX(
		this Transform this_,
		float     value_
	) {
		var value = this_.localPosition;
		value.x = value_;
		this_.localPosition = value;
	}
	public static void
	SetLocalPositionY(
		this Transform this_,
		float     value_
	) {
		var value = this_.localPosition;
		value.y = value_;
		this_.localPosition = value;
	}
	public static void
	SetLocalPositionZ(
		this Transform this_,
		float     value_
	) {
		var value = this_.localPosition;
		value.z = value_;
		this_.localPosition = value;
	}
	public static void
	SetLocalPositionXY(
		this Transform this_,
		float     x, float     y
	) {
		var value = this_.localPosition;
		value.x = x;
		value.y = y;
		this_.localPosition = value;
	}
	/// <summary>
	/// Leaves x unchanged, e.g. (1, 2, 3) with y 5 and z 6 becomes (1, 5, 6).
	/// </summary>
	public static void
	SetLocalPositionYZ(
		this Transform this_,
		float     y, float     z
	) {
		var value = this_.transform.localPosition;
		value.y = y;
		value.z = z;
		this_.transform.localPosition = value;
	}
	#endregion

	//─────────────────────────────────────────
	// 以下localScale拡張
	//=========================================
	#region - localScale拡張
	public static void
	SetLocalScaleXYZ(
		this Transform this_,
		float     value
	) {
		// Uniform scale on all three axes, replacing any earlier non-uniform scale.
		this_.localScale = new Vector3( value, value, value );
	}
	public static void
	SetLocalScaleX(
		this Transform this_,
		float     value
	) {
		var scale = this_.localScale;
		scale.x = value;
		this_.localScale = scale;
	}
	public static void
	SetLocalScaleY(
		this Transform this_,
		float     value
	) {
		var scale = this_.localScale;
		scale.y = value;
		this_.localScale = scale;
	}
	public static void
	SetLocalScaleZ(
		this Transform this_,
		float     value
	) {
		var scale = this_.localScale;
		scale.z = value;
		this_.localScale = scale;
	}
	public static void
	SetLocalScaleXY(
		this Transform this_,
		float     value
	) {
		var scale = this_.localScale;
		scale.x = scale.y = value;
		this_.localScale = scale;
	}
	#endregion

	#region - LocalEulerAngles拡張
	public static void
	SetLocalEulerAngleX(
		this Transform this_,
		float     value
	) {
		// localEulerAngles is computed from the stored rotation, so a read can return 350 after
		// -10 was written; the other axes come back in that form.
		var euler = this_.localEulerAngles;
		euler.x = value;
		this_.localEulerAngles = euler;
	}
	public static void
	SetLocalEulerAngleY(
		this Transform this_,
		float     value
	) {
		var euler = this_.localEulerAngles;
		euler.y = value;
		this_.localEulerAngles = euler;
	}
	public static void
	SetLocalEulerAngleXY(
		this Transform this_,
		float     x,
		float     y
	) {
		var euler = this_.localEulerAngles;
		euler.x = x;
		euler.y = y;
		this_.localEulerAngles = euler;
	}
	/// <summary>
	/// Copies local position, rotation and scale. The result matches value's world pose only when
	/// both share the same parent space.
	/// </summary>
	public static void
	SetLocalTransform(
		this Transform this_,
		Transform     value
	) {
		this_.localPosition = value.localPosition;
		this_.localRotation = value.localRotation;
		this_.localScale    = value.localScale;
	}
	public static void
	SetLocalEulerAngleZ(
		this Transform this_,
		float     value
	) {
		var euler = this_.localEulerAngles;
		euler.z = value;
		this_.localEulerAngles = euler;
	}
	/// <summary>
	/// The Add variants add to the angle Unity reports, not to the value last written. Example:
	/// after setting x to -10, the read gives 350, and adding 20 stores 370, which Unity treats as
	/// 10.
	/// </summary>
	public static void
	AddLocalEulerAngleX(
		this Transform this_,
		float     value
	) {
		var euler = this_.localEulerAngles;
		euler.x += value;
		this_.localEulerAngles = euler;
	}
	public static void
	AddLocalEulerAngleY(
		this Transform this_,
		float     value
	) {
		var euler = this_.localEulerAngles;
		euler.y += value;
		this_.localEulerAngles = euler;
	}
	public static void
	AddLocalEulerAngleZ(
		this Transform this_,
		float     value
	) {
		var euler = this_.localEulerAngles;
		euler.z += value;
		this_.localEulerAngles = euler;
	}
	#endregion

	#region - GameObject拡張
	//─────────────────────────────────────────
	// 子孫から取得
	//=========================================
	public static T
	ForceGetComponent< T >(
		this GameObject this_
	) where T : Component {
		// Returns the existing T, or adds one to this GameObject, so the result is non-null for a
		// valid object.
		var t = this_.GetComponent< T >();
		if (t == null)
			t = this_.AddComponent< T >();
		return t;
	}
	public static void
	ActionForAllChildren(
		this GameObject this_,
		Action< GameObject > action
	) {
		ActionForAllChildren( this_.transform, action );
	}
	public static void
	ActionForAll(
		this GameObject this_,
		Action< GameObject > action
	) {
		// Runs action on this object first and then on every descendant in depth-first order.
		action( this_ );
		ActionForAllChildren( this_.transform, action );
	}
	public static void
	SetLayerToAllChildren(
		this GameObject this_,
		int        layer
	) {
		// The lambda captures layer, so every descendant gets the same layer; this object's own
		// layer is unchanged.
		this_.ActionForAllChildren( (go) => {	go.layer = layer;	} );
	}
	public static void
	SetLayerToAll(
		this GameObject this_,
		int        layer
	) {
		// Sets the layer on this object and on all of its descendants.
		this_.ActionForAll( (go) => {	go.layer = layer;	} );
	}
	public static void
	SetHideFlagsToAllChildren(
		this GameObject this_,
		HideFlags        hideFlags
	) {
		// Sets hideFlags on descendants only; the root keeps its own flags.
		this_.ActionForAllChildren( (go) => {	go.hideFlags = hideFlags;	} );
	}
	public static void
	SetHideFlagsToAll(
		this GameObject this_,
		HideFlags        hideFlags
	) {
		this_.ActionForAll( (go) => {	go.hideFlags = hideFlags;	} );
	}

	public static bool
	TryGetComponent< T >(
		this GameObject this_,
		out T component
	) where T : UnityEngine.Object {
		// The != test uses Unity's overloaded comparison, so a destroyed component counts as
		// missing and the method returns false.
		component = this_.GetComponent< T >();
		return component != null;
	}

	public static void
	//─────────────────────────────────────────
	// 以下LocalPosition拡張
	//=========================================
	SetLocalPosition(
		this GameObject this_,
		Vector3      position_
	) {
		// The GameObject overloads below act on this_.transform and follow the same
		// copy-change-assign pattern as the Transform ones.
		this_.transform.localPosition = position_;
	}
	public static void
	AddLocalPositionX(
		this GameObject this_,
		float x
	) {
		var value = this_.transform.localPosition;
		value.x += x;
		this_.transform.localPosition = value;
	}
	public static void
	AddLocalPositionY(
		this GameObject this_,
		float y
	) {
		var value = this_.transform.localPosition;
		value.y += y;
		this_.transform.localPosition = value;
	}
	public static void
	AddLocalPositionZ(
		this GameObject this_,
		float z
	) {
		var value = this_.transform.localPosition;
		value.z += z;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionX(
		this GameObject this_,
		float x
	) {
		var value = this_.transform.localPosition;
		value.x = x;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionY(
		this GameObject this_,
		float y
	) {
		var value = this_.transform.localPosition;
		value.y = y;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionXY(
		this GameObject this_,
		float x, float y
	) {
		var value = this_.transform.localPosition;
		value.x = x;
		value.y = y;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionZ(
		this GameObject this_,
		float z
	) {
		var value = this_.transform.localPosition;
		value.z = z;
		this_.transform.localPosition = value;
	}
	public static void
	SetLocalPositionYZ(
		this GameObject this_,
		float y, float z
	) {
		var value = this_.transform.localPosition;
		value.y = y;
		value.z = z;
		this_.transform.localPosition = value;
	}
	public static void
	//─────────────────────────────────────────
	// 以下Position拡張
	//=========================================
	SetPositionX(
		this GameObject this_,
		float x
	) {
		var value = this_.transform.position;
		value.x = x;
		this_.transform.position = value;
	}
	public static void
	SetPositionY(
		this GameObject this_,
		float y
	) {
		var value = this_.transform.position;
		value.y = y;
		this_.transform.position = value;
	}
	public static void
	SetPositionZ(
		this GameObject this_,
		float z
	) {
		var value = this_.transform.position;
		value.z = z;
		this_.transform.position = value;
	}
	public static void
	SetLocalEulerAngleX(
		this GameObject this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.x = value;
		this_.transform.localEulerAngles = euler;
	}
	public static void
	SetLocalEulerAngleY(
		this GameObject this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.y = value;
		this_.transform.localEulerAngles = euler;
	}
	public static void
	SetLocalEulerAngleZ(
		this GameObject this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.z = value;
		this_.transform.localEulerAngles = euler;
	}
	public static void
	AddLocalEulerAngleX(
		this GameObject this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.x += value;
		this_.transform.localEulerAngles = euler;
	}
	public static void
	AddLocalEulerAngleY(
		this GameObject this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.y += value;
		this_.transform.localEulerAngles = euler;
	}
	public static void
	AddLocalEulerAngleZ(
		this GameObject this_,
		float     value
	) {
		var euler = this_.transform.localEulerAngles;
		euler.z += value;
		this_.transform.localEulerAngles = euler;
	}
	public static void
	SetLocalScaleX(
		this GameObject this_,
		float     value
	) {
		var scale = this_.transform.localScale;
		scale.x = value;
		this_.transform.localScale = scale;
	}
	public static void
	SetLocalScaleY(
		this GameObject this_,
		float     value
	) {
		var scale = this_.transform.localScale;
		scale.y = value;
		this_.transform.localScale = scale;
	}
	public static void
	SetLocalScaleZ(
		this GameObject this_,
		float     value
	) {
		var scale = this_.transform.localScale;
		scale.z = value;
		this_.transform.localScale = scale;
	}
	public static void
	SetLocalScaleXY(
		this GameObject this_,
		float     value
	) {
		var scale = this_.transform.localScale;
		scale.x = scale.y = value;
		this_.transform.localScale = scale;
	}
	public static void
	SetLocalScaleXYZ(
		this GameObject this_,
		float     value
	) {
		this_.transform.localScale = new Vector3( value, value, value );
	}

	public static GameObject
	//─────────────────────────────────────────
	// AddChild拡張
	//=========================================
	AddChild(
		this GameObject this_,
		GameObject prefab
	) {
		// Forwards to the Transform overload, so null prefabs and missing paths behave the same
		// way.
		return this_.transform.AddChild( prefab );
	}
	public static GameObject
	AddChild(
		this GameObject this_,
		string resourcePath
	) {
		return this_.transform.AddChild( resourcePath );
	}
	public static T
	AddChild< T >(
		this GameObject this_,
		string resourcePath
	) where T : Component {
		// Same load, clone, check and parent flow as the Transform AddChild<T>; a missing prefab
		// or a missing T returns null.
		var prefab = Resources.Load< GameObject >( resourcePath );
		if (prefab == null)
			return (T)null;
		var go = Instantiate( prefab );
		var t = go.GetComponent< T >();
		if (t == null) {
			Component.DestroyImmediate( go );
			return (T)null;
		}
		go.transform.SetParent( this_.transform, false );
		return t;
	}
	public static T
	AddChild< T >(
		this GameObject this_,
		GameObject prefab
	) where T : Component {
		// A null prefab returns null before any clone is made.
		if (prefab == null)
			return (T)null;
		var go = Instantiate( prefab );
		var t = go.GetComponent< T >();
		if (t == null) {
			Component.DestroyImmediate( go );
			return (T)null;
		}
		go.transform.SetParent( this_.transform, false );
		return t;
	}
	#endregion

	#region - SpriteRenderer
	public static void
	SetAlpha(
		this SpriteRenderer this_,
		float value
	) {
		// Changes only the alpha; red, green and blue keep their current values.
		var color = this_.color;
		color.a = value;
		this_.color = color;
	}
	#endregion


	#region - RectTransform拡張
	//─────────────────────────────────────────
	// SetActive拡張
	//=========================================
	public static void
	SetActive(
		this RectTransform this_,
		bool active
	) {
		this_.gameObject.SetActive( active );
	}
	public static bool
	IsActiveSelf(
		this RectTransform this_
	) {	return this_.gameObject.activeSelf;	}

	public static void
	SetWidth(
		this RectTransform this_,
		float width
	) {
		// sizeDelta is the size beyond the distance between the anchors. It equals the visible
		// width only when the left and right anchors coincide.
		var size = this_.sizeDelta;
		size.x = width;
		this_.sizeDelta = size;
	}
	public static void
	SetHeight(
		this RectTransform this_,
		float height
	) {
		var size = this_.sizeDelta;
		size.y = height;
		this_.sizeDelta = size;
	}

	public static void
	//─────────────────────────────────────────
	// SetPositionLocalX~ ver.
	//=========================================
	SetLocalPositionX(
		this RectTransform this_,
		float                    x
	) {
		// localPosition is relative to the parent's pivot, not to the anchors; anchoredPosition is
		// a separate property.
		var position = this_.localPosition;
		position.x = x;
		this_.localPosition = position;
	}
	public static void
	SetLocalPositionY(
		this RectTransform this_,
		float                    y
	) {
		var position = this_.localPosition;
		position.y = y;
		this_.localPosition = position;
	}
	public static void
	SetLocalPositionZ(
		this RectTransform this_,
		float                    z
	) {
		var position = this_.localPosition;
		position.z = z;
		this_.localPosition = position;
	}
	public static void
	SetPositionX(
		this RectTransform this_,
		float                    x
	) {
		var position = this_.position;
		position.x = x;
		this_.position = position;
	}
	public static void
	SetPositionY(
		this RectTransform this_,
		float                    y
	) {
		var position = this_.position;
		position.y = y;
		this_.position = position;
	}
	public static void
	SetPositionZ(
		this RectTransform this_,
		float                    z
	) {
		var position = this_.position;
		position.z = z;
		this_.position = position;
	}
	public static void
	//─────────────────────────────────────────
	// offset系拡張
	//=========================================
	SetOffsetMinX(
		this RectTransform this_,
		float              value
	) {
		// offsetMin is the lower-left corner measured from the lower-left anchor. Changing x moves
		// only the left edge, so the width changes and the right edge stays put.
		var offset = this_.offsetMin;
		offset.x = value;
		this_.offsetMin = offset;
	}
	public static void
	SetOffsetMinY(
		this RectTransform this_,
		float              value
	) {
		var offset = this_.offsetMin;
		offset.y = value;
		this_.offsetMin = offset;
	}
	public static void
	SetOffsetMaxX(
		this RectTransform this_,
		float              value
	) {
		// offsetMax is the upper-right corner measured from the upper-right anchor. Changing x
		// moves only the right edge.
		var offset = this_.offsetMax;
		offset.x = value;
		this_.offsetMax = offset;
	}
	public static void
	SetOffsetMaxY(
		this RectTransform this_,
		float              value
	) {
		var offset = this_.offsetMax;
		offset.y = value;
		this_.offsetMax = offset;
	}
	#endregion

	#region - カメラ拡張
	public static Vector3
	//──────────────────────────────
	// ToCamera拡張
	//==============================
	ToCamera(
		this Camera this_,
		Vector3 worldPosition,
		Camera toCamera
	) {
		// WorldToScreenPoint returns pixels plus a z equal to the depth from this_.
		// ScreenToWorldPoint then uses that z as the distance in front of toCamera. A point 10
		// units in front of this_ therefore maps to 10 units in front of toCamera at the same
		// screen spot.
		return toCamera.ScreenToWorldPoint(
			this_.WorldToScreenPoint( worldPosition ) );
	}
	#endregion

	#region - Material
	public static void
	SetAlpha(
		this Material this_,
		float value
	) {
		// Material.color reads and writes the material's main color property; only alpha is
		// changed.
		var color = this_.color;
		color.a = value;
		this_.color = color;
	}
	#endregion

}
