/*
 * Checks the fever button: with a saved use it runs the talk, the tap canvas and an item burst and
 * spends the use; with none and a fresh MvAdFeverSwTmPrf it shows a wait dialog and refills one
 * use over 360 seconds.
 */
using System;
using Xunit;

namespace Solleren.Tests
{
	public class FeverTests
	{
		[Fact]
		public void FeverButtonRunsTheTalkTheTapAndTheItemBurst()
		{
			var game = Game.Returning(("FeverCount", 1)).Run(@"wait 3
answer yes
click FeverButton ClickEventFeverButton
wait 1
screen
" + Game.Talk(4) + @"press FeverTapEventCanvas(Clone)/1
click FeverTapEventCanvas(Clone) DestroyGameObject
wait 27
press FeverTapEventCanvas(Clone)/1
");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("TalkRightNode(Clone)/0/0: Here we go!", game.Output);
			// The last press comes after DestroyGameObject and the 27 s wait, finds no tap canvas,
			// and so the run ends on the host's error.
			Assert.EndsWith("Host error: no object named FeverTapEventCanvas(Clone)", game.Output.Trim());
			Assert.Equal("0", game.Pref("FeverCount"));
			// The burst size varies, so only a range is checked.
			Assert.InRange(int.Parse(game.Pref("CurrentItemCount")), 25, 36);
		}

		[Fact]
		public void WithNoUseTheButtonAsksToWaitAndAUseFillsUpOverTime()
		{
			var game = Game.Returning(("MvAdFeverSwTmPrf", DateTime.Now.Ticks.ToString())).Run(@"wait 3
answer yes
click FeverButton ClickEventFeverButton
answer yes
wait 360
screen
");
			Assert.Contains("[dialog] フィーバーモード | 10分ぐらいでたまるぜ！", game.Output);
			Assert.DoesNotContain("TalkEventCanvas", game.Output);
			Assert.Contains("FeverButtonTransform/0/0: 1", game.Output);
			Assert.Equal("1", game.Pref("FeverCount"));
		}
	}
}
