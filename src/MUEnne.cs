/*
 * Formats an amount for display, clamped to 0..9,999,999 with digit grouping, so 12,345,678 shows
 * as 9,999,999.
 */
using PRITALIX;
using UnityEngine;

public class MUEnne
{
    public static string GetDisplayString(int value)
    {
        return string.Format("{0:#,0}", Mathf.Clamp(value, 0, 9999999));
    }
}
