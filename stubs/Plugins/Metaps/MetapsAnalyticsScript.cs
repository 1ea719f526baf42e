// Stand-in for the Metaps analytics SDK: MetapsAnalyticsScript records the events it is given ("category/action") and sends them nowhere.
using System.Collections.Generic;

public class MetapsAnalyticsScript
{
	public static readonly List<string> trackedEvents = new List<string>();

	public static void TrackEvent(string category, string action)
	{
		trackedEvents.Add(category + "/" + action);
	}
}
