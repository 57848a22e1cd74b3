/*
 * Opens the diary in a returning game seeded with passed and setback entries, walks its tabs and
 * shares, and checks the output, or checks that sharing is refused when nothing has been passed.
 */
using Xunit;

namespace Solleren.Tests
{
	public class DiaryTests
	{
		[Fact]
		public void EachDiaryTabShowsTheSavedProgressAndSharesIt()
		{
			var game = Game.Returning(("AsiaSuccessExperienced", "True"), ("2Number", "true"), ("item2SetbackExperienced", "True")).Run(
				"wait 2\nclick Floor OnClickDiary\nscreen\nclick DiaryManager ClickEventCharacter\npress FooterGameObjects1/0/1\nscreen\n" +
				"click DiaryManager ClickEventSetback\nscreen\nclick DiaryManager ClickTwitterShareTag\nwait 1\nclick DiaryManager ClickEventClose\n");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("ThumbnailGameObjects0/0: Asia Univ", game.Output);
			Assert.Contains("ThumbnailGameObjects1/0: Student 1", game.Output);
			Assert.Contains("ThumbnailGameObjects1/3/0: Hello from level 1.", game.Output);
			Assert.Contains("ThumbnailGameObjects2/0/1: Lost the notebook", game.Output);
			Assert.Contains("[share] Twitter message=Setback: Lost the notebook", game.Output);
			// Only the output after the last ClickEventClose is searched, so the banner must
			// appear again after the diary closes.
			Assert.Contains("[ad] banner TopNendAdBanner shown", game.Output.Substring(game.Output.LastIndexOf("ClickEventClose")));
		}

		[Fact]
		public void WithNothingPassedTheDiaryHasNothingToShare()
		{
			var game = Game.Returning().Run("wait 2\nclick Floor OnClickDiary\nclick DiaryManager ClickFacebookShareTag\nwait 1\n");
			Assert.Contains("[dialog] ダイアリー | シェア可能な画像がありません", game.Output);
			Assert.DoesNotContain("[share]", game.Output);
		}
	}
}
