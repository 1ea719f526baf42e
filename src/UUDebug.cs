/*
 * Wraps Unity's Debug logging so messages from the Log methods carry a time-since-startup prefix,
 * and maps a LogType to the matching severity. It also tags strings with the calling method and
 * times work with a Stopwatch. Timing works either around a delegate or between a start call that
 * returns a handle and an end call that logs it.
 */
using System;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public static class UUDebug {
	public enum LogType {
		Normal,
		Warning,
		Error,
	}

	public static void Log( object message ) {
		Debug.Log( GetTimeString() + " " + message );
	}

	public static void LogFormat( string format, params object[] args ) {
		Debug.LogFormat( GetTimeString() + " " + format, args );
	}

	public static void LogWarning( object message ) {
		Debug.LogWarning( GetTimeString() + " " + message );
	}

	public static void LogWarningFormat( string format, params object[] args ) {
		Debug.LogWarningFormat( GetTimeString() + " " + format, args );
	}

	public static void LogError( object message ) {
		Debug.LogError( GetTimeString() + " " + message );
	}

	public static void LogErrorFormat( string format, params object[] args ) {
		Debug.LogErrorFormat( GetTimeString() + " " + format, args );
	}

	public static void Log( LogType logType, object message ) {
		switch ( logType ) {
			// Default comes first, so Normal and any value other than Warning or Error log at
			// normal severity.
			default:
				Log( message );
				break;
			case LogType.Warning:
				LogWarning( message );
				break;
			case LogType.Error:
				LogError( message );
				break;
		}
	}

	public static void LogFormat( LogType logType, string format, params object[] args ) {
		switch ( logType ) {
			default:
				LogFormat( format, args );
				break;
			case LogType.Warning:
				LogWarningFormat( format, args );
				break;
			case LogType.Error:
				LogErrorFormat( format, args );
				break;
		}
	}

	/// <summary>
	/// Splits real time since startup into hours, minutes and seconds; for t = 3725.5, h = 1, m =
	/// 62 - 60 = 2, s = 5.5, giving "(001:02:05.500)".
	/// </summary>
	public static string GetTimeString() {
		var t      = Time.realtimeSinceStartup;
		int h      = (int)(t / 3600f);
		int m      = (int)(t / 60) - h * 60;
		float s    = t - m * 60 - h * 3600;
		var result = string.Format( "({0:000}:{1:00}:{2:00.000})", h, m, s );
		return result;
	}

	public static string ToLog( this string this_ ) {
		var       st     = new StackTrace();
		// Frame 0 is ToLog itself, so frame 1 is its caller, producing text like
		// "[Namespace.Class] Method : message".
		StackFrame sf     = st.GetFrame( 1 );
		System.Reflection.MethodBase method = sf.GetMethod();
		var result = string.Format( "[{0}] {1} : {2}", method.DeclaringType.FullName, method.Name, this_ );
		return result;
	}

	#region Measure Time

	/// <summary>
	/// Logs only when a label is given, through Debug directly, so without the time prefix; if the
	/// action throws, nothing is logged.
	/// </summary>
	public static void MeasureTime( Action action, string log = null ) {
		var sw = new Stopwatch();
		sw.Start(); //計測開始
		action.Invoke();
		sw.Stop(); //計測終了

		if (log != null) {
			Debug.LogFormat( "{0} time = {1:F3}[s]", log, sw.Elapsed.TotalSeconds );
		}
	}

	public static object MeasureTimeStart() {
		var sw = new Stopwatch();
		sw.Start(); //計測開始
		return sw;
	}

	public static void MeasureTimeEnd( object handle, string log ) {
		// A null handle or one that is not a Stopwatch makes the call a silent no-op.
		var sw = handle as Stopwatch;
		if ( sw == null ) {
			return;
		}

		sw.Stop(); //計測終了
		
		// F3 shows seconds with three decimals, for example 2.5 s as "2.500".
		LogFormat( "{0} ElapsedTime = {1:F3}[s]", log, sw.Elapsed.TotalSeconds );
	}

	public static void MeasureTimeEnd( object handle, string header, string message ) {
		var sw = handle as Stopwatch;
		if ( sw == null ) {
			return;
		}

		sw.Stop(); //計測終了
		
		LogFormat( "{0} ElapsedTime = {1:F3}[s] {2}", header, sw.Elapsed.TotalSeconds, message );
	}

	#endregion
}
