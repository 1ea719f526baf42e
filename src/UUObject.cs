/*
 * Calls Cleanup on an object or on every non-null dictionary value, then nulls the caller's
 * reference, so repeated calls do nothing.
 */
using System.Collections.Generic;

public static class UUObject {
	public static void CleanupObject<T>( ref T obj ) where T : class, UUIObject {
		if( obj != null ) {
			obj.Cleanup();
			obj = null;
		}
	}

	public static void CleanupObject<K, V>( ref Dictionary<K, V> dictionary ) where V : class, UUIObject {
		if( dictionary != null ) {
			foreach( var value in dictionary.Values ) {
				if( value != null ) {
					value.Cleanup();
				}
			}
			dictionary.Clear();
			dictionary = null;
		}
	}
}
