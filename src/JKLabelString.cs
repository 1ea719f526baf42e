/*
 * Formats integers and durations into display strings for labels.
 */
using UnityEngine;

public class JKLabelString
{
	public static readonly Color alertNumberColor = new Color (0.93333334f, 0.3137255f, 0.20392157f);

	public static string Number( int value )
	{
		// Uses the current culture's group separator: 1234567 gives "1,234,567" where that
		// separator is a comma.
		return string.Format ("{0:#,0}", value);
	}

	/// <summary>
	/// 3725 gives min 62 and hour 1, then 5 seconds and 2 minutes, so "1時間02分05秒"; zero parts are
	/// skipped and 0 yields an empty string.
	/// </summary>
	public static string ProductionTime( int seconds )
	{
		int min = (int)(seconds / 60);
		int hour = (int)(seconds / 3600);

		seconds -= min*60;
		min -= hour * 60;

		string ptString = string.Empty;

		if (hour>0) {
			ptString += string.Format ("{0:0}時間", hour);
		}

		if (min>0) {
			ptString += string.Format (ptString.Length>0 ? "{0:00}分" : "{0:0}分", min);			
		}

		if (seconds>0) {
			ptString += string.Format (ptString.Length>0 ? "{0:00}秒" : "{0:0}秒", seconds);
		}

		return ptString;
	}

	public static string ItemCount ( int count )
	{
		if (count>999) {
			return "999+";
		}
		return count.ToString ();
	}

	public static string XItemCount( int count )
	{
		return "×"+ ItemCount (count);
	}
}
