using System.Collections.Generic;

namespace Solleren
{
	/// <summary>
	/// One exam: the university tag and its questions.
	/// </summary>
	public class MiniGameClass
	{
		public string Tag { get; private set; }
		public List<ExaminationClass> ExaminationClassList { get; set; }

		public MiniGameClass(string tag)
		{
			Tag = tag;
		}
	}
}
