/*
 * Checks the home floor: items spawn with time played, away or paused; a tapped item is walked to
 * and raises the deviation by its amount with the bonus; the thirtieth player tap spawns an item;
 * and status survives a restart. Time away is set by seeding OnQuitTime or OnPauseTime with clock
 * ticks in the past.
 */
using System;
using System.Linq;
using Xunit;

namespace Solleren.Tests
{
	public class HomeTests
	{
		static string MinutesAgo(int minutes) { return DateTime.Now.AddMinutes(-minutes).Ticks.ToString(); }

		[Fact]
		public void ItemsSpawnOverTimeAndTheTimeAwaySpawnsMoreUpToTheLimit()
		{
			var game = Game.Returning(("CurrentItemCount", 3)).Run("wait 20\n");
			Assert.DoesNotContain("Exception", game.Output);
			// From 3, twenty seconds of play spawn two more.
			Assert.Equal("5", game.Pref("CurrentItemCount"));

			var away = Game.Returning(("CurrentItemCount", 3), ("OnQuitTime", MinutesAgo(10))).Run("wait 1\n");
			// Ten minutes away from 3 reaches 9, where spawning stops.
			Assert.Equal("9", away.Pref("CurrentItemCount"));
		}

		[Fact]
		public void ResumingAfterTimeInTheBackgroundSpawnsTheMissedItems()
		{
			string before = MinutesAgo(10);
			var game = Game.Returning(("OnPauseTime", before)).Run("wait 1\nresume\nwait 1\npause\n");
			Assert.Equal("9", game.Pref("CurrentItemCount"));
			// Pausing saves a new OnPauseTime, later than the seeded one.
			Assert.True(long.Parse(game.Pref("OnPauseTime")) > long.Parse(before));
		}

		[Fact]
		public void TappingAnItemWalksThePlayerThereAndRaisesTheDeviationWithTheBonus()
		{
			const string input = "wait 2\ntap item1\nwait 0.7\nscreen\nwait 2\nscreen\n";
			var game = Game.Returning(("CurrentItemCount", 2), ("PlayerDeviationBonus", 20)).Run(input);
			Assert.Contains("[sound] efectes8", game.Output);
			// item1 alone adds +0.125 (see the level-up test); with bonus 20 the balloon shows
			// 0.125 × 1.2 = 0.150.
			Assert.Contains("BalloonTransform(Clone)/0: +0.150", game.Output);
			Assert.DoesNotContain("FloorHeaderDeviationDecimalText: 000", game.Output);
			Assert.Contains("FloorHeaderDeviationDecimalText: 150", game.LastScreen); // the count-up ends on the value itself
			// 30 plus the 0.15 pickup.
			Assert.Equal("30.15", game.Pref("PlayerDeviation"));
			Assert.Equal("1", game.Pref("CurrentItemCount"));

			// Where "," is the decimal separator, the data's "." decimals read the same, and the deviation is saved with a ".".
			var french = Game.Returning(("CurrentItemCount", 2), ("PlayerDeviationBonus", 20));
			french.Locale = Game.French;
			french.Run(input);
			Assert.DoesNotContain("Exception", french.Output);
			Assert.Contains("FloorHeaderDeviationDecimalText: 150", french.LastScreen);
			Assert.Equal("30.15", french.Pref("PlayerDeviation"));
		}

		/// <summary>
		/// Waits for the floor, taps the player the given number of times, then prints the screen.
		/// </summary>
		static string TapPlayer(int times) { return "wait 2\n" + string.Concat(Enumerable.Repeat("tap Player\n", times)) + "screen\n"; }

		[Fact]
		public void The30thPlayerTapSpawnsTheMovieAdItemOrInItsCooldownAPlainItem()
		{
			var game = Game.Returning().Run(TapPlayer(30));
			Assert.Contains("[sound] efectes7", game.Output);
			Assert.Contains("CountNumberTransform(Clone)/0: 29", game.Output);
			Assert.Equal("True", game.Pref("IsActMvAdItmPrf"));
			Assert.Equal("1", game.Pref("CurrentItemCount"));

			// With MvAdItmSwTmPrf an hour back the thirtieth tap is in the cooldown:
			// IsActMvAdItmPrf is never saved and the count is one higher than above.
			var cooldown = Game.Returning(("MvAdItmSwTmPrf", MinutesAgo(60))).Run(TapPlayer(30));
			Assert.Null(cooldown.Pref("IsActMvAdItmPrf"));
			Assert.Equal("2", cooldown.Pref("CurrentItemCount"));
		}

		[Fact]
		public void StatusAndItemsSurviveARestartAndTheBadgeShowsTheExamsLeft()
		{
			var game = Game.Returning(("PlayerLevel", 1), ("PlayerCoin", 500), ("PlayerDeadCount", 2), ("PlayerDeviation", "31.5"),
				("PlayerDeviationBonus", 20), ("CurrentItemCount", 3), ("examExcuteCount", 1)).Run("wait 2\ntap item1\nwait 2\n");
			// A second Run on the same Game reuses its data folder, so this start reads what the
			// first run saved.
			game.Run("wait 2\nscreen\n");
			Assert.Contains("[sound] musics0", game.Output);
			Assert.Contains("FloorHeaderDeviationIntegerText: 31.", game.Output);
			// 31.5 plus item1's 0.150 with bonus 20 is 31.65, shown as "31." and "650".
			Assert.Contains("FloorHeaderDeviationDecimalText: 650", game.Output);
			Assert.Contains("FloorHeaderRetakeCountText: 2代目", game.Output);
			Assert.Contains("FloorHeaderCoinText: 500", game.Output);
			Assert.Contains("ExamCountBatchTransform/0: 1", game.Output);
			Assert.Equal("1", game.Pref("PlayerLevel"));
			Assert.Equal("20", game.Pref("PlayerDeviationBonus"));
			Assert.Equal("2", game.Pref("CurrentItemCount"));
		}
	}
}
