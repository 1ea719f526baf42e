/*
 * Formats ticket counts clamped to 0..99, alone or as count/max with each side clamped separately,
 * e.g. (120, 5) gives 99/5.
 */
using PRITALIX;
using UnityEngine;

public class MUTicket
{
	public static string GetDisplayString( int value )
	{
        return string.Format( "{0}", Mathf.Clamp( value, 0, 99 ) );
	}
	
	public static string GetDisplayString( int value, int maxValue )
	{
        return string.Format( "{0}/{1}", Mathf.Clamp( value, 0, 99 ), Mathf.Clamp( maxValue, 0, 99 ) );
	}
}
