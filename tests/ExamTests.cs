/*
 * Drives the exam mini-game through the host process and checks the score, the pass, the saved
 * prefs and how exam attempts come back. Answer builds a step that reads the last printed screen,
 * looks the shown question up under "Asia" in the examination data, and presses a button whose
 * label does or does not match the right answer. Game.Run calls the steps in order, each on the
 * output so far. The refill test seeds counters and a past quit time, then reads the badge before
 * and after a long wait.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Solleren.Tests
{
	public class ExamTests
	{
		// Each question: the answer buttons slide in (animation events), then the screen shows the question.
		static readonly string Question = string.Concat(Enumerable.Repeat("click MiniGameGOs2(Clone) SlideIn\n", 5)) + "screen\n";

		/// <summary>
		/// Loaded once per test class from the copy beside the test binaries; questions are looked
		/// up by exact text, so the screen text must equal the JSON string.
		/// </summary>
		static readonly JsonElement Exams = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Json/MiniGameExamination.json"))).RootElement;

		/// <summary>Presses the button on screen that shows the question's right answer (or a wrong one), as MiniGameExamination.json gives it; the right one comes first and brings on the next question.</summary>
		static Func<string, string> Answer(bool right)
		{
			return output =>
			{
				string screen = Game.LastScreenIn(output);
				// Only the last screen is searched, because earlier screens still show the
				// previous question; no match gives an empty question, and Single below then
				// throws.
				string question = Regex.Match(screen, "QuestionText: (.*)").Groups[1].Value;
				// Single needs exactly one examination with this question and exactly one answer
				// marked "true"; none or duplicates throw and fail the run.
				string correct = Exams.GetProperty("Asia").GetProperty("examinations").EnumerateArray().Single(e => e.GetProperty("question").GetString() == question)
					.GetProperty("answers").EnumerateArray().Single(a => a.GetProperty("answerResult").GetString() == "true").GetProperty("answer").GetString();
				// Scans buttons 0 to 3: with right true it takes the first label equal to the
				// right answer, with right false the first that differs (button 0 unless it holds
				// the right answer); First throws if none fits.
				int button = Enumerable.Range(0, 4).First(i => (Regex.Match(screen, "AnsButtonTranses" + i + "/0: (.*)").Groups[1].Value == correct) == right);
				return "press AnsButtonTranses" + button + "\nwait 1\n" + (right ? Question : "");
			};
		}

		[Fact]
		public void AnExamFromTheFloorButtonScoresTheAnswersPassesAndReturnsHome()
		{
			// Seed 3 and five steps: open the exam and read the intro, start and wait for the
			// first question, answer it right, answer the second wrong, then show, judge and close
			// the result.
			var game = Game.Returning().Run(3, Array.Empty<string>(), output =>
				"wait 3\nclick Floor OnClickExam\nwait 1\nscreen\npress MiniGameGOs0(Clone)/2\nwait 1\n" +
				Game.Talk(4) +
				"screen\nclick MiniGameGOs1(Clone) ClickEventMiniGameStart\nwait 1\n" + Question,
				Answer(true), Answer(false), output => "wait 2\n" +
				"click MiniGameGOs3(Clone) ClickEventShowResultButton\nscreen\nclick MiniGameGOs3(Clone) ClickEventResultJudgment\nwait 2\nscreen\n" +
				"click MiniGameGOs4(Clone) ClickEventClose\nwait 2\nscreen\n");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("MiniGameGOs0(Clone)/CureCountText: 残り：3回", game.Output);
			// The pass rate shown before any answer, which the result below raises by 40 %.
			Assert.Contains("MiniGameGOs1(Clone)/3/0: 合格率：20％", game.Output);
			// One right answer of two: 20 % + 40 %, and a deviation of 0.25 + 0.125.
			Assert.Contains("MiniGameGOs3(Clone)/RatioText: 勝利確率：60％", game.Output);
			Assert.Contains("MiniGameGOs3(Clone)/DeviationText: +0.375", game.Output);
			Assert.Contains("MiniGameGOs4(Clone)/MessageText: Passed Asia!", game.Output);
			// Only output after the close click is searched, so the banner must come back on the
			// return home.
			Assert.Contains("[ad] banner TopNendAdBanner shown", game.Output.Substring(game.Output.LastIndexOf("ClickEventClose")));
			Assert.Equal("True", game.Pref("AsiaSuccessExperienced"));
			Assert.Equal("100", game.Pref("PlayerCoin"));
			// The badge showed 3 before the exam; taking it leaves 2.
			Assert.Equal("2", game.Pref("examExcuteCount"));
			// The saved deviation is 30 plus the +0.375 the result showed.
			Assert.Equal("30.375", game.Pref("PlayerDeviation"));
		}

		/// <summary>
		/// Local clock ticks the given seconds back, the form OnQuitTime is seeded in here.
		/// </summary>
		static string Ago(int seconds) { return DateTime.Now.AddSeconds(-seconds).Ticks.ToString(); }

		[Fact]
		public void AttemptsComeBackForTimeAwayAndEvery2700SecondsOfPlayUpToThree()
		{
			// 6750 s away: two attempts and 1350 s towards the third, which 1400 s of play completes.
			var game = Game.Returning(("examExcuteCount", 0), ("examExcuteCuredSec", 0), ("OnQuitTime", Ago(6750)))
				.Run("wait 1\nscreen\nwait 1400\nscreen\n");
			// Splitting the output at the wait 1400 command separates the first screen from the
			// second.
			Assert.Contains("ExamCountBatchTransform/0: 2", game.Output.Substring(0, game.Output.IndexOf("wait 1400")));
			Assert.Contains("ExamCountBatchTransform/0: 3", game.Output.Substring(game.Output.IndexOf("wait 1400")));
			Assert.Equal("3", game.Pref("examExcuteCount"));
			Assert.Equal("0", game.Pref("examExcuteCuredSec"));

			// 50000 s away with 1 attempt and 2000 s banked is far more than two missing attempts
			// need, so the count stops at three and the banked seconds go back to 0.
			var away = Game.Returning(("examExcuteCount", 1), ("examExcuteCuredSec", 2000), ("OnQuitTime", Ago(50000))).Run("wait 1\n");
			Assert.Equal("3", away.Pref("examExcuteCount"));
			Assert.Equal("0", away.Pref("examExcuteCuredSec"));
		}
	}
}
