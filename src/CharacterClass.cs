using UnityEngine;

namespace Solleren
{
	/// <summary>
	/// One character (one player level) from the Characters data. Whether the character is owned
	/// is kept in PlayerPrefs under "&lt;number&gt;Number".
	/// </summary>
	public class CharacterClass
	{
		public enum LevelEnum
		{
			LV00 = 0,
		}

		int number;

		public string Name { get; private set; }
		public string Tag { get; private set; }
		public int Level { get; private set; }
		/// <summary>このレベルの死亡しない偏差値</summary>
		public double Deviation { get; private set; }
		/// <summary>次のレベルへ進化する偏差値</summary>
		public double DeviationLimit { get; private set; }
		public string Description { get; private set; }
		public string Message { get; private set; }

		public bool IsHaveNumber
		{
			set{ PlayerPrefs.SetString(number + "Number", value.ToString()); }
			get { return System.Convert.ToBoolean(PlayerPrefs.GetString(number + "Number", "false")); }
		}

		public CharacterClass(string name, int number, string tag, int level, double deviation, double maxDeviation, string description, string message, RoninUIClass roninClass)
		{
			this.number = number;
			Name = name;
			Tag = tag;
			Level = level;
			Deviation = deviation;
			DeviationLimit = maxDeviation;
			Description = description;
			Message = message;
		}
	}
}
