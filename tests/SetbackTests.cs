/*
 * Drives the setback event with fixed seeds, so the random rolls come out the same each run: a
 * real setback sends the player back to level 0, a fake one only talks, and a setback already met
 * leaves the screenshot button plain. The real path goes through the talk, the result canvas and
 * its share, the status canvas and the restart talk before the floor shows again.
 */
using Xunit;

namespace Solleren.Tests
{
	public class SetbackTests
	{
		// Seed 248: the pickup rolls the 1 % event, then item1's 10 % setback: the real one.
		[Fact]
		public void TheRealSetbackRunsThroughResultStatusAndPrologueBackHomeAtLevel0()
		{
			// Level 2 at 32.5 with 500 coins; the seed is the last Run argument.
			var game = Game.Returning(("PlayerLevel", 2), ("PlayerDeviation", "32.5"), ("CurrentItemCount", 2), ("PlayerCoin", 500))
				.Run("wait 2\ntap item1\nwait 1\nscreen\n" + Game.Talk(4) + "screen\n"
					+ "click SetbackItemResultCanvas(Clone) ClickEventShowHideContent\nclick SetbackItemResultCanvas(Clone) ClickEventTwitterShare\nwait 1\n"
					+ "click SetbackItemResultCanvas(Clone) ClickEventClose\nwait 1\nscreen\n"
					+ "click SetbackStatusCanvas(Clone) ClickEventRoninStart\nwait 1\nscreen\n" + Game.Talk(3) + "wait 2\nscreen\n", 248);
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("TalkLeftNode(Clone)/0/0: Oh no, item1!", game.Output);
			Assert.Contains("SetbackItemResultCanvas(Clone)/ReasonTitleText: Broke the pencil", game.Output);
			Assert.Contains("SetbackItemResultCanvas(Clone)/MessageTitleText: A plain pencil.", game.Output);
			Assert.Contains("[share] Twitter message=Setback: Broke the pencil", game.Output);
			Assert.Contains("SetbackStatusCanvas(Clone)/PresentValueText: 200Ｇプレゼント", game.Output);
			// The status canvas shows the death rate dropping from 10% to 0% and the level bonus
			// rising from 0% to 15%.
			Assert.Contains("SetbackStatusCanvas(Clone)/RatioValueText: しぼう確率:10% → 0%", game.Output);
			Assert.Contains("SetbackStatusCanvas(Clone)/BonusValueText: レベルボーナス 0% → 15%", game.Output);
			Assert.Contains("TalkRightNode(Clone)/0/0: Let's start again.", game.Output);
			string home = game.LastScreen;
			Assert.DoesNotContain("Canvas", home);
			Assert.Contains("FloorHeaderRetakeCountText: 1代目", home);
			// 500 coins plus the 200 G present shown on the status canvas.
			Assert.Contains("FloorHeaderCoinText: 700", home);
			Assert.Equal("0", game.Pref("PlayerLevel"));
			Assert.Equal("1", game.Pref("PlayerDeadCount"));
			// The deviation falls back to 30 while PlayerMaxDeviation keeps the 32.5 held before
			// the setback.
			Assert.Equal("30", game.Pref("PlayerDeviation"));
			Assert.Equal("32.5", game.Pref("PlayerMaxDeviation"));
			Assert.Equal("15", game.Pref("PlayerDeviationBonus"));
			Assert.Equal("True", game.Pref("item1SetbackExperienced"));
			// Setting item1Setback to 0 and item1SetbackExperienced to True marks this setback as
			// met.
			Assert.Equal("0", game.Pref("item1Setback"));
		}

		// Seed 172: the pickup rolls the 1 % event, but not item1's setback: the fake one.
		[Fact]
		public void TheFakeSetbackTalksAndReturnsHomeWithNothingLost()
		{
			// Seed 172 rolls no setback for item1, so level, coins and death count stay as saved.
			var game = Game.Returning(("PlayerLevel", 1), ("PlayerDeviation", "31"), ("CurrentItemCount", 2), ("PlayerCoin", 500))
				.Run("wait 2\ntap item1\nwait 1\nscreen\n" + Game.Talk(4) + "screen\n", 172);
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("TalkLeftNode(Clone)/0/0: Careful with item1!", game.Output);
			Assert.DoesNotContain("Canvas", game.LastScreen);
			Assert.Equal("1", game.Pref("PlayerLevel"));
			Assert.Equal("0", game.Pref("PlayerDeadCount"));
			Assert.Equal("500", game.Pref("PlayerCoin"));
			Assert.Null(game.Pref("item1SetbackExperienced"));
		}

		// Seed 4: the screenshot button rolls its 1 %, but its setback was met already: a plain screenshot.
		[Fact]
		public void AMetSetbackIsNotRepeatedTheScreenshotButtonTakesAScreenshot()
		{
			// With ScreenShotButtonSetbackExperienced already True, seed 4's roll ends in the
			// plain screenshot dialog instead of a talk.
			var game = Game.Returning(("PlayerLevel", 2), ("PlayerDeviation", "32.5"), ("ScreenShotButtonSetbackExperienced", "True"))
				.Run("wait 2\nclick Floor OnClickScreenShot ScreenShotButton\nwait 1\nscreen\n", 4);
			Assert.Contains("DialogCanvas(Clone)/1/0/0/0: Student 2", game.Output);
			Assert.DoesNotContain("TalkEventCanvas", game.Output);
			Assert.Equal("2", game.Pref("PlayerLevel"));
			Assert.Equal("0", game.Pref("PlayerDeadCount"));
		}
	}
}
