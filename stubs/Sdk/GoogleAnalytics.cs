// Stand-in for the Google Analytics SDK (GoogleAnalyticsV3 and its EventHitBuilder).
// This is a stand-in: nothing is sent or kept.

public class GoogleAnalyticsV3
{
	public static GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

	public void LogEvent(EventHitBuilder builder)
	{
	}
}

public class EventHitBuilder
{
	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		return this;
	}
}
