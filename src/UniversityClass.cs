using UnityEngine;

namespace Solleren
{
	/// <summary>
	/// One university from the Universities data. Ownership, the exam results and the ratio step
	/// are kept in PlayerPrefs under the university's tag, so a restart keeps them.
	/// </summary>
	public class UniversityClass
	{
		public string Name { get; private set; }
		public int Number { get; private set; }
		public string Tag { get; private set; }
		public double UpDeviation { get; private set; }
		public int Price { get; private set; }
		public string SuccessMessage { get; private set; }
		public string FailureMessage { get; private set; }

		public bool IsHaveTag
		{
			set{ PlayerPrefs.SetString(Tag + "Have", value.ToString()); }
			get { return System.Convert.ToBoolean(PlayerPrefs.GetString(Tag + "Have", "false")); }
		}

		public bool IsSuccessExperienced
		{
			set{ PlayerPrefs.SetString(Tag + "SuccessExperienced", value.ToString()); }
			get { return System.Convert.ToBoolean(PlayerPrefs.GetString(Tag + "SuccessExperienced", "false")); }
		}

		public bool IsFailureExperienced
		{
			set{ PlayerPrefs.SetString(Tag + "FailureExperienced", value.ToString()); }
			get { return System.Convert.ToBoolean(PlayerPrefs.GetString(Tag + "FailureExperienced", "false")); }
		}

		/// <summary>
		/// Index into the "ratios" array; it rises by one per failed exam. A value outside the
		/// array is ignored and the old one kept, so the last ratio stays once it is reached.
		/// </summary>
		public int RatioNumber
		{
			set{
				if(-1 < value && value < LoadData.LoadJson("Universities")["ratios"].Count)
				{
					PlayerPrefs.SetInt(Tag + "RatioNumber", value);
				}
			}
			get { return PlayerPrefs.GetInt(Tag + "RatioNumber", 0); }
		}

		/// <summary>合格率（%）</summary>
		public int Ratio
		{
			get { return (int)LoadData.LoadJson("Universities")["ratios"][RatioNumber]["ratio"].Get<long>(); }
		}

		public UniversityClass(string name, int number, string tag, double upDeviation, int price, string successMessage, string failureMessage)
		{
			Name = name;
			Number = number;
			Tag = tag;
			UpDeviation = upDeviation;
			Price = price;
			SuccessMessage = successMessage;
			FailureMessage = failureMessage;
		}
	}
}
