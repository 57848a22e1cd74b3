/*
 * Checks sharing: the screenshot dialog saves a new numbered image and shares it to each service,
 * the level-up dialog shares its screenshot, and ranking reports the deviation to the leaderboard
 * and keeps the higher maximum.
 */
using System.IO;
using Xunit;

namespace Solleren.Tests
{
	public class ShareTests
	{
		[Fact]
		public void ScreenshotDialogSharesTheNewScreenshotAndOkEndsTheEvent()
		{
			var game = Game.Returning(("ScreenShotCount", 2));
			// A one-byte screenshot2.png matches ScreenShotCount 2; the run writes
			// screenshot3.png, raises the count to 3 and removes this file.
			File.WriteAllBytes(Path.Combine(game.Data, "screenshot2.png"), new byte[1]);
			game.Run(@"wait 3
answer yes
click Floor OnClickScreenShot ScreenShotButton
wait 1
screen
press DialogCanvas(Clone)/1/1/1/0
press DialogCanvas(Clone)/1/1/0/0
press DialogCanvas(Clone)/1/1/2/0
press DialogCanvas(Clone)/1/1/2/0
");
			string image = Path.Combine(game.Data, "screenshot3.png");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("DialogCanvas(Clone)/1/0/0/0: Student 0", game.Output);
			Assert.Contains("[share] Twitter message=My level is 30! image=" + image + " exists=True", game.Output);
			Assert.Contains("[share] Facebook message=http://app.example/app/r image=" + image + " exists=True", game.Output);
			// The second press on the ok button finds no dialog, so the output ends on that host
			// error.
			Assert.EndsWith("Host error: no object named DialogCanvas(Clone)", game.Output.Trim());
			Assert.Equal("3", game.Pref("ScreenShotCount"));
			Assert.False(File.Exists(Path.Combine(game.Data, "screenshot2.png")));
		}

		[Fact]
		public void LevelUpDialogShareCallsBackAndEndsTheEvent()
		{
			// 30.95 plus item1's 0.125 is 31.075, which reaches level 1's 31 and opens the
			// level-up dialog.
			var game = Game.Returning(("PlayerDeviation", "30.95")).Run(@"wait 3
answer yes
wait 10
tap item1
wait 6
" + Game.Talk(4) + @"wait 10
press DialogCanvas(Clone)/1/1/1/0
press DialogCanvas(Clone)/1/1/1/0
");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("[share] Twitter message=My level is 31.075! image=" + Path.Combine(game.Data, "screenshot1.png") + " exists=True", game.Output);
			Assert.EndsWith("Host error: no object named DialogCanvas(Clone)", game.Output.Trim());
			Assert.Equal("1", game.Pref("PlayerLevel"));
		}

		[Fact]
		public void RankingReportsTheCurrentDeviationAndShowsTheBoard()
		{
			var game = Game.Returning(("PlayerDeviation", "45.5"), ("PlayerMaxDeviation", "40")).Run("wait 3\nanswer yes\nclick Floor OnClickRanking\n");
			// The reported score is the whole part of 45.5, and the higher current deviation
			// replaces PlayerMaxDeviation 40.
			Assert.Contains("[leaderboard] score 45 reported to YOUR_ANDROID_LEADERBOARD_ID", game.Output);
			Assert.Contains("[leaderboard] YOUR_ANDROID_LEADERBOARD_ID: best 45", game.Output);
			Assert.Equal("45.5", game.Pref("PlayerMaxDeviation"));
		}
	}
}
