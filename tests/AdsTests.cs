/*
 * Runs the game through Game with a script of input commands and checks its printed output and
 * saved values for the banner, icon ad, interstitials and the movie ad. Online gives the game a
 * loopback HTTP server whose first few requests fail with status 500, so a test sets how many
 * network checks fail before loading works.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Solleren.Tests
{
	public class AdsTests
	{
		[Fact]
		public void LaunchShowsTheBannerTheIconAdAndInterstitials()
		{
			var game = Game.Returning().Run("wait 3\nanswer\npause\nresume\nwait 2\n");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("[push] initialized", game.Output);
			Assert.Contains("[ad] banner TopNendAdBanner shown", game.Output);
			Assert.Contains("[webview] shown file://" + Path.Combine(game.Data, "nativeAd.html"), game.Output);
			// Splitting on the marker gives one more piece than it has occurrences, so two shown
			// interstitials give Length 3 and pass.
			Assert.Equal(2, game.Output.Split("[ad] interstitial shown").Length - 1);
		}

		const string Video = "tap MovieAdItem\nwait 1\npress DialogMovieAdManager/3\nwait 2\n";

		[Fact]
		public void MovieAdItemVideoGrantsOneHundredCoinsOnline()
		{
			var game = Online(0, "wait 7\n" + Video + "press DialogMovieAdManager/7\nwait 1\nscreen\n");
			Assert.DoesNotContain("Exception", game.Output);
			Assert.Contains("[ad] video shown", game.Output);
			Assert.Contains("MessageText: 100Ｇ", game.Output);
			Assert.Contains("FloorHeaderCoinText: 100", game.Output);
			Assert.Equal("100", game.Pref("PlayerCoin"));
			// The movie-ad item flag, seeded True in Online, reads False once the coins are
			// granted.
			Assert.Equal("False", game.Pref("IsActMvAdItmPrf"));

			// The launch's load fails its network check: the next try asks to wait and loads anew, and the one after plays.
			var retry = Online(1, "wait 7\nanswer\n" + Video + "answer\nwait 6\n" + Video + "press DialogMovieAdManager/7\n");
			Assert.Contains("[dialog] 動画ロード中です。", retry.Output);
			Assert.Contains("[ad] video shown", retry.Output);
			Assert.Equal("100", retry.Pref("PlayerCoin"));
		}

		/// <summary>A returning game with the movie-ad item, online through a server on this machine whose first requests fail.</summary>
		static Game Online(int failures, string input)
		{
			using var server = new HttpListener();
			int port = FreePort();
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			Task.Run(() =>
			{
				// Stop makes GetContext throw and IsListening false, which ends the loop; the
				// catch keeps that throw inside the task.
				while (server.IsListening) try
				{
					var response = server.GetContext().Response;
					// Post-decrement: with failures 1 the first request gets 500 and every later
					// one keeps the default 200.
					if (failures-- > 0) response.StatusCode = 500;
					response.Close();
				}
				catch { }
			});
			var game = Game.Returning(("IsActMvAdItmPrf", "True")).Run(input, 1, "--online", "--net", "http://127.0.0.1:" + port);
			server.Stop();
			return game;
		}

		[Fact]
		public void OfflineTheLoadAndTheVideoAreRefused()
		{
			var game = Game.Returning(("IsReviewEnded", "True"))
				.Run("wait 3\nanswer\nclick FeverButton ClickEventFeverButton\nwait 1\npress DialogMovieAdManager/3\nwait 1\nanswer\n");
			Assert.Contains("[dialog] ネットワークに接続出来ません。", game.Output);
			Assert.Contains("[dialog] 通信に失敗しました。", game.Output);
			Assert.DoesNotContain("[ad] video shown", game.Output);
			Assert.Equal("0", game.Pref("FeverCount"));
		}

		static int FreePort()
		{
			// Port 0 lets the system pick a free loopback port; the listener is stopped at once so
			// the HTTP server can bind that port.
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}
	}
}
