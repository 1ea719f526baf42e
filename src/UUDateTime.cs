/*
 * Converts between DateTime and the text form "yyyy-MM-dd HH:mm:ss.fff", parsing it by hand and
 * formatting it with that pattern, optionally as a quoted JSON string.
 */
using System;

public static class UUDateTime {
	const string FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

	public static DateTime New( string str ) {
		// Null or empty input gives the current local time instead of failing.
		if ( str == null || str.Equals( string.Empty ) ) {
			return DateTime.Now;
		}

		// Expects a date and a time separated by one space; a missing part throws
		// IndexOutOfRangeException and a non-numeric field throws FormatException.
		var splited = str.Split( ' ' );
		var date    = splited[ 0 ];
		var time    = splited[ 1 ];

		var splitedDate = date.Split( '-' );
		var year  = int.Parse( splitedDate[ 0 ] );
		var month = int.Parse( splitedDate[ 1 ] );
		var day   = int.Parse( splitedDate[ 2 ] );

		var splitedTime = time.Split( ':' );
		var hour   = int.Parse( splitedTime[ 0 ] );
		var minute = int.Parse( splitedTime[ 1 ] );
		var second = 0;
		// Fractional seconds are dropped, so "12:34:56.789" yields second 56 with zero
		// milliseconds.
		if ( splitedTime[ 2 ].IndexOf( '.' ) > -1 ) {
			second = int.Parse( splitedTime[ 2 ].Split( '.' )[ 0 ] );
		} else {
			second = int.Parse( splitedTime[ 2 ] );
		}

		return new DateTime( year, month, day, hour, minute, second );
	}

	public static string ToStringUUFormat( this DateTime dateTime ) {
		return dateTime.ToString( FORMAT );
	}

	public static string ToJson( this DateTime dateTime ) {
		return "\"" + ToStringUUFormat( dateTime ) + "\"";
	}
}
