/*
 * Keeps the player's level, death count, coin, deviation bonus and deviation values in static
 * fields behind instance properties, so every instance reads and writes the same state. Each
 * setter ignores values below zero. Most setters write the new value through to PlayerPrefs, but
 * PreviousDeviation is kept only in memory. The constructor restores everything from PlayerPrefs
 * and needs PlayerManager.instance to be ready.
 */
using UnityEngine;
using System.Globalization;

namespace Solleren
{
	public class PlayerStatusClass
	{
		static int preLevel;
		static int level;
		static int deadCount;
		static int coin;
		static int deviationBonus;
		static double currentDeviation;
		static double previousDeviation;
		static double maxDeviation;

		public int PreLevel
		{
			set{ if(-1 < value)preLevel = value;}
			get { return preLevel; }
		}

		public int Level
		{
			set{
				if(-1 < value)
				{
					// Setting the level to 0 first saves the level in effect until now into
					// PreLevel, before it is overwritten.
					if(0 == value)PreLevel = level;
					level = value;
					PlayerPrefs.SetInt("PlayerLevel", value);
				}
			}
			get { return level; }
		}

		public int DeadCount
		{
			set{
				if(-1 < value)
				{
					PlayerPrefs.SetInt("PlayerDeadCount", value);
					deadCount = value;
				}
			}
			get { return deadCount; }
		}

		public int Coin
		{
			set{
				if(-1 < value)
				{
					PlayerPrefs.SetInt("PlayerCoin", value);
					coin = value;
				}
			}
			get { return coin; }
		}

		public int DeviationBonus
		{
			set{
				if(-1 < value)
				{
					PlayerPrefs.SetInt("PlayerDeviationBonus", value);
					deviationBonus = value;
				}
			}
			get { return deviationBonus; }
		}

		public double CurrentDeviation
		{
			set{
				if(-1 < value)
				{
					// Shifts the old value into PreviousDeviation first: setting 50 and then 55
					// leaves Previous at 50 and Current at 55. NaN fails the range check and is
					// ignored.
					PreviousDeviation = currentDeviation;
					// PlayerPrefs has no double type, so the value is stored as text and parsed
					// back in the constructor, both in the invariant culture.
					PlayerPrefs.SetString("PlayerDeviation", value.ToString(CultureInfo.InvariantCulture));
					currentDeviation = value;
				}
			}
			get { return currentDeviation; }
		}

		public double PreviousDeviation
		{
			set{
				if(-1 < value)
				{
					previousDeviation = value;
				}
			}
			get { return previousDeviation; }
		}

		public double MaxDeviation
		{
			set{
				// The maximum only rises: with a maximum of 60, setting 58 changes nothing.
				if(-1 < value && maxDeviation < value)
				{
					PlayerPrefs.SetString("PlayerMaxDeviation", value.ToString(CultureInfo.InvariantCulture));
					maxDeviation = value;
				}
			}
			get { return maxDeviation; }
		}

		public PlayerStatusClass()
		{
			Level = PlayerPrefs.GetInt("PlayerLevel", 0);
			DeadCount = PlayerPrefs.GetInt("PlayerDeadCount", 0);
			Coin = PlayerPrefs.GetInt("PlayerCoin", 0);
			DeviationBonus = PlayerPrefs.GetInt("PlayerDeviationBonus", 0);
			// Level must be restored first, because the default deviation is looked up by level in
			// PlayerManager's character dictionary.
			CurrentDeviation = double.Parse(PlayerPrefs.GetString("PlayerDeviation", PlayerManager.instance.CharacterDictionary[Level].Deviation.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
			// Overrides the previous value that the setter just took from whatever the static
			// field held before construction.
			PreviousDeviation = CurrentDeviation;
			MaxDeviation = double.Parse(PlayerPrefs.GetString("PlayerMaxDeviation", CurrentDeviation.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		}
	}
}
