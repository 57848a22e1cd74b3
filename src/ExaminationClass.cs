using System.Collections.Generic;

namespace Solleren
{
	/// <summary>
	/// One exam question and its answers.
	/// </summary>
	public class ExaminationClass
	{
		public string Question { get; private set; }
		public List<AnswerClass> AnswerClassList { get; set; }

		public ExaminationClass(string question)
		{
			Question = question;
		}
	}
}
