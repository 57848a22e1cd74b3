using System.Linq;
using Xunit;

namespace Solleren.Tests
{
	public class TutorialTests
	{
		static string Repeat(string lines, int n) { return string.Concat(Enumerable.Repeat(lines, n)); }
		const string Touch = "press TutorialCanvas(Clone)/2/0\nwait 1\n";
		static readonly string Question = Repeat("click MiniGameGOs2(Clone) SlideIn\n", 5) + "press MiniGameGOs2(Clone)/4\nwait 1\n";

		// In French, where "," is the decimal separator: the data's "." decimals (pointer places, exam scores) read the same.
		[Fact]
		public void TheTutorialRunsFromTheFirstLaunchToTheStore()
		{
			var game = new Game { Locale = Game.French }.Run(
				// prologue; the offline dialog is closed once the tutorial canvas has the screen
				"wait 2\n" + Game.Talk(5) + "wait 2\nanswer yes\n" + Touch + Touch +
				// the pointed item, then the nine spawned items up to the level-up and its talk
				"tap item1\nwait 3\nscreen\n" + Repeat("tap item1\nwait 3\n", 7) + "wait 3\n" + Game.Talk(4) + "wait 8\nscreen\n" +
				// the exam from the floor button fails; the ronin prologue leads to the store steps
				Touch + "click Floor OnClickExam\nwait 1\npress MiniGameGOs0(Clone)/2\nwait 1\n" + Game.Talk(4) +
				"click MiniGameGOs1(Clone) ClickEventMiniGameStart\nwait 1\n" + Question + Question + "wait 2\n" +
				"click MiniGameGOs3(Clone) ClickEventShowResultButton\nclick MiniGameGOs3(Clone) ClickEventResultJudgment\nwait 3\nscreen\n" +
				"click MiniGameGOs5(Clone) ClickEventClose\nwait 2\nclick SetbackStatusCanvas(Clone) ClickEventRoninStart\nwait 2\n" +
				Game.Talk(3) + "wait 3\n" + Touch + Touch + "screen\nclick Floor OnClickStore\nwait 1\nscreen\n");
			string o = game.Output;
			Assert.DoesNotContain("Exception", o);
			Assert.Contains("TutorialCanvas(Clone)/2/0/0: Collect the items to level up!", o);
			Assert.Contains("FloorHeaderCoinText: 300\n", o);
			Assert.Contains("TutorialCanvas(Clone)/2/0/0: Next is the exam.", o);
			Assert.Contains("MiniGameGOs5(Clone)/MessageText: Failed Asia.", o);
			Assert.Contains("TutorialCanvas(Clone)/2/0/0: Press the store button.", o);
			Assert.Contains("StoreTopCanvas(Clone)/CoinText: 400", o);
			Assert.DoesNotContain("[ad]", o.Substring(0, o.IndexOf("OnClickStore")));
			Assert.Contains("[ad] banner StoreNendAdBanner shown", o);
			Assert.Equal("True", game.Pref("IsTutorialEnded"));
			Assert.Equal("True", game.Pref("IsStoreEnded"));
			Assert.Equal("400", game.Pref("PlayerCoin"));
			Assert.Equal("1", game.Pref("PlayerDeadCount"));
		}

		[Fact]
		public void ARestartAfterTheLevelUpResumesAtTheExamStep()
		{
			var game = new Game().Saved(("IsTutorialEnded", "False"), ("IsPrologueEnded", "True"), ("IsItemHowToGetEnded", "True"),
				("IsItemInstantiateEnded", "True"), ("IsItemGetsEnded", "True"), ("PlayerLevel", 1), ("PlayerDeviation", "31"), ("PlayerCoin", 300))
				.Run("wait 3\nscreen\n" + Touch + "screen\n");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.DoesNotContain("TalkEventCanvas(Clone)", game.Output);
			Assert.Contains("TutorialCanvas(Clone)/2/0/0: Next is the exam.", game.Output);
			Assert.Contains("TutorialCanvas(Clone)/2/0/0: Press the exam button.", game.Output);
			Assert.Equal("False", game.Pref("IsExamEnded"));
			Assert.Equal("False", game.Pref("IsTutorialEnded"));
		}
	}
}
