/*
 * Formats an amount with digit grouping, clamped to 0..999,999, e.g. 1,500,000 shows as 999,999.
 */
using PRITALIX;
using UnityEngine;

public class MUTacarat
{
    public static string GetDisplayString( int value )
    {
        return string.Format("{0:#,0}", Mathf.Clamp(value, 0, 999999));
    }
}
