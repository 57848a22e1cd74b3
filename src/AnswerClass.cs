namespace Solleren
{
	/// <summary>
	/// One answer of an exam question.
	/// </summary>
	public class AnswerClass
	{
		public string Answer { get; private set; }
		/// <summary>正解かどうか</summary>
		public bool AnswerResult { get; set; }
		/// <summary>正解時に加算する合格率</summary>
		public int Ratio { get; set; }
		/// <summary>正解時に加算する偏差値</summary>
		public double Deviation { get; set; }

		public AnswerClass(string answer)
		{
			Answer = answer;
		}
	}
}
