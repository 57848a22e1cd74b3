// Stand-in for the nend ad SDK (NendUnityPlugin): banner and interstitial ads.
// This is a stand-in: no ad is fetched; it keeps whether each ad is shown and prints a line
// when one appears.
using System;
using UnityEngine;

namespace NendUnityPlugin.AD
{
	/// <summary>
	/// A banner ad placed in the scene. Prints "[ad] banner NAME shown" when it goes from hidden
	/// to shown.
	/// </summary>
	public class NendAdBanner : MonoBehaviour
	{
		private bool Shown;

		public void Show()
		{
			if (!Shown)
			{
				Shown = true;
				Console.WriteLine("[ad] banner " + gameObject.name + " shown");
			}
		}

		public void Hide()
		{
			Shown = false;
		}
	}

	/// <summary>
	/// The full-screen interstitial ad. Each Show prints "[ad] interstitial shown".
	/// </summary>
	public class NendAdInterstitial
	{
		private static NendAdInterstitial instance;

		public static NendAdInterstitial Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new NendAdInterstitial();
				}
				return instance;
			}
		}

		public void Load(string apiKey, string spotId)
		{
		}

		public void Show()
		{
			Console.WriteLine("[ad] interstitial shown");
		}

		public void Show(string spotId)
		{
			Show();
		}
	}
}
