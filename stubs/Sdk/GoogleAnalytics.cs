// Stand-in for the Google Analytics SDK (GoogleAnalyticsV3 and its EventHitBuilder).
// This is a stand-in: nothing is sent; logged events are kept as "category/action" texts.
using System.Collections.Generic;

public class GoogleAnalyticsV3
{
	public static GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

	public List<string> LoggedEvents { get; } = new List<string>();

	public void LogEvent(EventHitBuilder builder)
	{
		LoggedEvents.Add(builder.EventCategory + "/" + builder.EventAction);
	}
}

public class EventHitBuilder
{
	internal string EventCategory { get; private set; }
	internal string EventAction { get; private set; }

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		EventCategory = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		EventAction = eventAction;
		return this;
	}
}
