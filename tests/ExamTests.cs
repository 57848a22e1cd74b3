using System;
using System.Linq;
using Xunit;

namespace Solleren.Tests
{
	public class ExamTests
	{
		// Each question: the answer buttons slide in (animation events), then the first button is pressed.
		static readonly string Question = string.Concat(Enumerable.Repeat("click MiniGameGOs2(Clone) SlideIn\n", 5)) + "press MiniGameGOs2(Clone)/4\nwait 1\n";

		[Fact]
		public void AnExamFromTheFloorButtonPassesAndReturnsHome()
		{
			var game = Game.Returning().Run(
				"wait 3\nclick Floor OnClickExam\nwait 1\nscreen\npress MiniGameGOs0(Clone)/2\nwait 1\n" +
				Game.Talk(4) +
				"screen\nclick MiniGameGOs1(Clone) ClickEventMiniGameStart\nwait 1\n" + Question + Question + "wait 2\n" +
				"click MiniGameGOs3(Clone) ClickEventShowResultButton\nscreen\nclick MiniGameGOs3(Clone) ClickEventResultJudgment\nwait 2\nscreen\n" +
				"click MiniGameGOs4(Clone) ClickEventClose\nwait 2\nscreen\n", seed: 3);
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("MiniGameGOs0(Clone)/CureCountText: 残り：3回", game.Output);
			Assert.Contains("MiniGameGOs1(Clone)/3/0: 合格率：20％", game.Output);
			Assert.Contains("MiniGameGOs3(Clone)/RatioText: 勝利確率：", game.Output);
			Assert.Contains("MiniGameGOs4(Clone)/MessageText: Passed Asia!", game.Output);
			Assert.Contains("[ad] banner TopNendAdBanner shown", game.Output.Substring(game.Output.LastIndexOf("ClickEventClose")));
			Assert.Equal("True", game.Pref("AsiaSuccessExperienced"));
			Assert.Equal("100", game.Pref("PlayerCoin"));
			Assert.Equal("2", game.Pref("examExcuteCount"));
			Assert.True(double.Parse(game.Pref("PlayerDeviation"), System.Globalization.CultureInfo.InvariantCulture) >= 30.25);
		}

		static string Ago(int seconds) { return DateTime.Now.AddSeconds(-seconds).Ticks.ToString(); }

		[Fact]
		public void AttemptsComeBackForTimeAwayAndEvery2700SecondsOfPlay()
		{
			// 8050 s away: two attempts and 2650 s towards the third, which 60 s of play completes.
			var game = Game.Returning(("examExcuteCount", 0), ("examExcuteCuredSec", 0), ("OnQuitTime", Ago(8050)))
				.Run("wait 1\nscreen\nwait 60\nscreen\n");
			Assert.Contains("ExamCountBatchTransform/0: 2", game.Output.Substring(0, game.Output.IndexOf("wait 60")));
			Assert.Contains("ExamCountBatchTransform/0: 3", game.Output.Substring(game.Output.IndexOf("wait 60")));
			Assert.Equal("3", game.Pref("examExcuteCount"));
			Assert.Equal("0", game.Pref("examExcuteCuredSec"));
		}

		[Fact]
		public void CreditForTimeAwayStopsAtThreeAttempts()
		{
			var game = Game.Returning(("examExcuteCount", 1), ("examExcuteCuredSec", 2000), ("OnQuitTime", Ago(50000))).Run("wait 1\n");
			Assert.Equal("3", game.Pref("examExcuteCount"));
			Assert.Equal("0", game.Pref("examExcuteCuredSec"));
		}
	}
}
