// Stand-in for the Growth Push SDK (push notifications and event tracking).
// This is a stand-in: nothing is sent; it prints one line when initialized.
using System;

public class GrowthPush
{
	public enum Environment
	{
		Production
	}

	public static void Initialize(int applicationId, string secret, Environment environment, bool debug, string senderId)
	{
		Console.WriteLine("[push] initialized app=" + applicationId + " environment=" + environment);
	}

	public static void TrackEvent(string name)
	{
	}

	public static void SetDeviceTags()
	{
	}

	public static void ClearBadge()
	{
	}
}
