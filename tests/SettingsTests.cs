/*
 * Checks the settings canvas: the sound button saves and shows IsMute, the secret banner pays 220
 * coins only once, and review, contact, delete and close do their parts. A second Run on the same
 * game restarts it from the saved data.
 */
using Xunit;

namespace Solleren.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// The third argument names the object the click needs; once paid, the canvas no longer
		/// shows it, hence the host's not-shown message on the second try.
		/// </summary>
		const string Banner = "click SettingManager ClickEventSecretBanner SettingEventCanvas(Clone)/4\n";

		[Fact]
		public void MuteIsSavedAndShownAndTheSecretBannerPaysOnce()
		{
			var game = Game.Returning().Run("wait 2\nclick Floor OnClickSetting\nscreen\nclick SettingManager ClickEventSound\n" + Banner +
				"answer yes\nclick SettingManager ClickEventClose\nclick Floor OnClickSetting\n" + Banner + "screen\n");
			Assert.Contains("SettingEventCanvas(Clone)/2/0/0: 音:ＯN", game.Output);
			Assert.Contains("SettingEventCanvas(Clone)/2/0/0: 音:ＯＦＦ", game.Output);
			Assert.Contains("[dialog] 220Ｇプレゼント", game.Output);
			Assert.Contains("Host: SettingEventCanvas(Clone)/4 is not shown", game.Output);
			Assert.Contains("FloorHeaderCoinText: 220", game.Output);
			Assert.Equal("220", game.Pref("PlayerCoin"));
			Assert.Equal("True", game.Pref("IsMute"));

			// Everything after this length belongs to the restarted run.
			int restart = game.Output.Length;
			game.Run("wait 2\nclick Floor OnClickSetting\nclick SettingManager ClickEventSound\nscreen\n");
			string after = game.Output.Substring(restart);
			Assert.Contains("[sound] efectes0\n[sound] musics0", after.Substring(after.IndexOf("ClickEventSound")));
			// Saved mute means no music at start; unmuting plays the click sound and then the
			// music.
			Assert.DoesNotContain("[sound] musics0", after.Substring(0, after.IndexOf("ClickEventSound")));
			Assert.Contains("音:ＯN", after);
			Assert.Equal("False", game.Pref("IsMute"));
		}

		[Fact]
		public void ReviewAndContactOpenTheirUrlsDeleteClearsTheDataAndCloseEnds()
		{
			var game = Game.Returning(("PlayerCoin", 500)).Run("wait 2\nclick Floor OnClickSetting\nclick SettingManager ClickEventReview\n" +
				"click SettingManager ClickEventContact\nclick SettingManager ClickEventDeleteData\nclick SettingManager ClickEventClose\nscreen\n");
			Assert.Contains("[url] market://details?id=YOUR_PACKAGE_NAME", game.Output);
			Assert.Contains("[url] twitter://user?screen_name=example_account", game.Output);
			Assert.DoesNotContain("SettingEventCanvas(Clone)", game.Output);
			// Deleting clears every saved pref checked here, the tutorial flag included.
			Assert.Null(game.Pref("PlayerCoin"));
			Assert.Null(game.Pref("IsTutorialEnded"));
		}
	}
}
