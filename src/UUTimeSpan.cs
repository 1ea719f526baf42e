/*
 * Converts float seconds to a TimeSpan and back to whole seconds, truncating toward zero, so 2.9
 * gives 2.
 */
using System;

public static class UUTimeSpan {
	public static TimeSpan New( float seconds ) {
		return TimeSpan.FromSeconds( seconds );
	}

	public static long GetTickIntSeconds( TimeSpan timeSpan ) {
		return timeSpan.Ticks / TimeSpan.TicksPerSecond;
	}
}
