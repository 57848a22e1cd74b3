// Stand-in for the AdStir rewarded video ad SDK (AdstirVideoReward).
// This is a stand-in: Load reports a loaded ad at once, and Show plays the ad to its end at once
// (OnPlay, OnComplete, OnClose) and prints "[ad] video shown".
using System;

public static class AdstirVideoReward
{
	public static Action<int> OnLoad;
	public static Action<int> OnPlay;
	public static Action<int> OnFailToPlayback;
	public static Action<int> OnFailToLoad;
	public static Action<int> OnComplete;
	public static Action<int> OnCancel;
	public static Action<int> OnClose;

	/// <summary>
	/// Set by Show; the game clears it.
	/// </summary>
	public static bool IsEnable { get; set; }

	public static void Init(string media, int[] spots)
	{
	}

	public static void Load(int spot)
	{
		if (OnLoad != null)
		{
			OnLoad(spot);
		}
	}

	public static void Show(int spot)
	{
		IsEnable = true;
		Console.WriteLine("[ad] video shown");
		if (OnPlay != null)
		{
			OnPlay(spot);
		}
		if (OnComplete != null)
		{
			OnComplete(spot);
		}
		if (OnClose != null)
		{
			OnClose(spot);
		}
	}

	public static void AndroidPause()
	{
	}

	public static void AndroidResume()
	{
	}
}
