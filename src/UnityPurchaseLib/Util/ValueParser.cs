/*
 * Converts between strings, numbers and bools, and writes bools as "1" or "0" in both directions.
 */
using System;

namespace UnityPurchaseLib.Util {
	public static class ValueParser {
		public static string ParseString(int value) {
			return value.ToString ();
		}

		public static string ParseString(long value) {
			return value.ToString ();
		}

		/// <summary>
		/// ToString uses the current culture, so 1.5 may come out as "1,5".
		/// </summary>
		public static string ParseString(float value) {
			return value.ToString ();
		}

		public static string ParseString(double value) {
			return value.ToString ();
		}

		public static string ParseString(bool value) {
			return value ? "1" : "0";
		}

		/// <summary>
		/// int.Parse throws on null or on text that is not a number, such as "1.0".
		/// </summary>
		public static int ParseInt(string value) {
			return int.Parse (value);
		}

		public static int ParseInt(bool value) {
			return value ? 1 : 0;
		}

		/// <summary>
		/// Turns "0" and "1" into False and True, then accepts only bool's own strings, and returns
		/// false for anything else. Equals is case-sensitive, so "true" gives false. Null throws at
		/// the first Equals.
		/// </summary>
		public static bool ParseBool(string value) {
			if (value.Equals ("0") || value.Equals ("1")) {
				value = value.Equals ("0") ? bool.FalseString : bool.TrueString;
			}

			if (value.Equals (bool.TrueString) || value.Equals (bool.FalseString)) {
				return bool.Parse (value);
			} else {
				return false;
			}
		}

		/// <summary>
		/// Goes through the string form: 1 gives "1", which gives true; 2 gives "2", which gives
		/// false.
		/// </summary>
		public static bool ParseBool(int value) {
			return ParseBool (ParseString (value));
		}
	}
}
