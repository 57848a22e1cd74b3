using UnityEngine;

namespace Solleren
{
	/// <summary>
	/// One item from the Store data. Ownership, whether its setback was experienced, and its
	/// setback percent are kept in PlayerPrefs under the item's tag, so a restart keeps them.
	/// </summary>
	public class ItemClass
	{
		int setback;

		public int Number { get; private set; }
		public string Tag { get; private set; }
		/// <summary>取得時に上がる偏差値</summary>
		public double Ratio { get; private set; }
		public string Reason { get; private set; }
		public string Message { get; private set; }

		public bool IsHaveTag
		{
			set{ PlayerPrefs.SetString(Tag + "Have", value.ToString()); }
			get { return System.Convert.ToBoolean(PlayerPrefs.GetString(Tag + "Have", "false")); }
		}

		public bool IsSetbackExperienced
		{
			set{ PlayerPrefs.SetString(Tag + "SetbackExperienced", value.ToString()); }
			get { return System.Convert.ToBoolean(PlayerPrefs.GetString(Tag + "SetbackExperienced", "false")); }
		}

		/// <summary>
		/// しぼう確率（%）。Until a value is saved, the one from the data is used.
		/// </summary>
		public int Setback
		{
			set{ PlayerPrefs.SetInt(Tag + "Setback", value); }
			get { return PlayerPrefs.GetInt(Tag + "Setback", setback); }
		}

		public ItemClass(string name, int number, string tag, double ratio, int price, int setback, string reason, string message)
		{
			this.setback = setback;
			Number = number;
			Tag = tag;
			Ratio = ratio;
			Reason = reason;
			Message = message;
		}
	}
}
