/*
 * Writes a JSON object by hand: Object walks its arguments as key and value pairs, AppendValue
 * picks a form by runtime type and calls itself for each list item, and AppendString writes
 * quoted, escaped text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Weltavan.ServerApi
{
	/// <summary>
	/// Builds a call's JSON body from key and value pairs: strings are escaped, numbers and bools
	/// written as they are, enums as their number, and int lists as arrays.
	/// </summary>
	public static class SApiJson
	{
		public static string Object(params object[] keyValues)
		{
			StringBuilder sb = new StringBuilder("{");
			
			// Stops before a trailing unpaired item, so with three arguments the third is skipped;
			// each key must be a string or the cast throws.
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				
				AppendString(sb, (string)keyValues[i]);
				sb.Append(':');
				AppendValue(sb, keyValues[i + 1]);
			}
			
			return sb.Append('}').ToString();
		}
		
		private static void AppendValue(StringBuilder sb, object value)
		{
			if (value == null)
			{
				sb.Append("null");
			}
			else if (value is string)
			{
				AppendString(sb, (string)value);
			}
			else if (value is bool)
			{
				sb.Append((bool)value ? "true" : "false");
			}
			else if (value is Enum)
			{
				sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is IEnumerable)
			{
				sb.Append('[');
				
				bool first = true;
				
				foreach (object o in (IEnumerable)value)
				{
					if (!first)
					{
						sb.Append(',');
					}
					
					first = false;
					AppendValue(sb, o);
				}
				
				sb.Append(']');
			}
			else
			{
				// Numbers and any other type go through invariant-culture ToString, so 1.5f is
				// written as 1.5 and never with a comma.
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}
		
		private static void AppendString(StringBuilder sb, string s)
		{
			sb.Append('"');
			
			foreach (char c in s)
			{
				switch (c)
				{
				case '"':	sb.Append("\\\""); break;
				case '\\':	sb.Append("\\\\"); break;
				case '\n':	sb.Append("\\n"); break;
				case '\r':	sb.Append("\\r"); break;
				case '\t':	sb.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						sb.Append(c);
					}
					break;
				}
			}
			
			sb.Append('"');
		}
	}
}
