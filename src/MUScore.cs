/*
 * Formats a score with digit grouping and no clamping, so negatives keep their sign, e.g. -1234
 * gives -1,234.
 */
using PRITALIX;

public class MUScore
{
	public static string GetDisplayString( int value )
	{
		return string.Format( "{0:#,0}", value );
	}
}
