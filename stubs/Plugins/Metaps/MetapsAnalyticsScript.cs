// Stand-in for the Metaps analytics SDK: MetapsAnalyticsScript; events are sent nowhere.
public class MetapsAnalyticsScript
{
	public static void TrackEvent(string category, string action)
	{
	}
}
