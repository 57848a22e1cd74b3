/*
 * A first launch with no saved data shows a zeroed header and the tutorial prologue, and saves
 * level 0 and a quit time.
 */
using Xunit;

namespace Solleren.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstLaunchShowsTheHeaderAndOpensTheTutorialPrologue()
		{
			var game = new Game().Run("wait 3\nscreen\n");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("FloorHeaderRetakeCountText: 0代目", game.Output);
			Assert.Contains("FloorHeaderCoinText: 0", game.Output);
			Assert.Contains("TalkEventCanvas(Clone)", game.Output);
			Assert.Equal("0", game.Pref("PlayerLevel"));
			Assert.NotNull(game.Pref("OnQuitTime"));
		}
	}
}
