// Stand-in for the Growth Push SDK (push notifications and event tracking).
// This is a stand-in: nothing is sent; it keeps what it was given and prints one line when
// initialized.
using System;
using System.Collections.Generic;

public class GrowthPush
{
	public enum Environment
	{
		Development,
		Production
	}

	public static bool Initialized { get; private set; }
	public static int ApplicationId { get; private set; }
	public static Environment CurrentEnvironment { get; private set; }
	public static bool DeviceTagsSet { get; private set; }
	public static int Badge { get; private set; }
	public static List<string> TrackedEvents { get; } = new List<string>();

	public static void Initialize(int applicationId, string secret, Environment environment, bool debug, string senderId)
	{
		Initialized = true;
		ApplicationId = applicationId;
		CurrentEnvironment = environment;
		Console.WriteLine("[push] initialized app=" + applicationId + " environment=" + environment);
	}

	public static void TrackEvent(string name)
	{
		TrackedEvents.Add(name);
	}

	public static void SetDeviceTags()
	{
		DeviceTagsSet = true;
	}

	public static void ClearBadge()
	{
		Badge = 0;
	}
}
