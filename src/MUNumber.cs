/*
 * Extension that formats an int with digit grouping and wraps it in a rich-text color tag; unlike
 * the display helpers, it does not clamp.
 */
using PRITALIX;
using UnityEngine;

public static class MUNumber
{
	public static string ToHighlightString( this int value )
	{
		return string.Format( "<color=#FCAF04>{0:#,0}</color>", value );
	}
}
