using Xunit;

namespace Solleren.Tests
{
	public class LevelUpTests
	{
		// Level 0 at 30.9 with one item1 on the floor: its pickup (+0.125) reaches level 1's deviation 31.
		static Game NearTheLimit()
		{
			return Game.Returning(("PlayerDeviation", "30.9"), ("CurrentItemCount", 2), ("PlayerCoin", 500));
		}

		// The pickup, the walk off, the talk (its lines and the extra scroll steps), the walk in, the dialog.
		static readonly string ToTheDialog = "wait 2\ntap item1\nwait 8\nscreen\n"
			+ Game.Talk(4) + "wait 5\nscreen\n";

		[Fact]
		public void AnItemPickupAtTheLimitRunsTheLevelUpToItsDialogAndOkGoesHome()
		{
			var game = NearTheLimit().Run(ToTheDialog + "press DialogCanvas(Clone)/1/1/2/0\nwait 1\nscreen\n");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("TalkEventCanvas(Clone)/NodeParent/TalkLeftNode(Clone)/0/0: You leveled up!", game.Output);
			Assert.Contains("DialogCanvas(Clone)/1/0/1/0/0: Student 1", game.Output);
			Assert.Contains("DialogCanvas(Clone)/1/0/1/0/2/0: Level 1 student.", game.Output);
			Assert.Contains("DialogCanvas(Clone)/1/0/1/0/3/0: Hello from level 1.", game.Output);
			string home = game.LastScreen;
			Assert.DoesNotContain("Canvas", home);
			Assert.Contains("FloorHeaderCoinText: 800", home);
			Assert.Equal("1", game.Pref("PlayerLevel"));
			Assert.Equal("800", game.Pref("PlayerCoin"));
			Assert.Equal("True", game.Pref("2Number"));
		}
	}
}
