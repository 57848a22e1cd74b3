/*
 * Checks the store: buying a university, an item count or an item takes its price, saves its flag
 * and takes effect after a restart, while a missing predecessor, too few coins or a no answer keep
 * everything. Each test joins Open, the node presses and Back into one input; each pair of answer
 * lines replies to the confirm dialog and then the done dialog.
 */
using Xunit;

namespace Solleren.Tests
{
	public class StoreTests
	{
		const string Open = "wait 2\nclick Floor OnClickStore\n";
		const string Node1 = "press StoreContentsCanvas(Clone)/1/1/1\n";
		/// <summary>
		/// Presses the entry after Node1's in the open list.
		/// </summary>
		const string Node2 = "press StoreContentsCanvas(Clone)/1/2/1\n";
		const string Back = "click StoreContentsCanvas(Clone) ClickEventBack\n";

		[Fact]
		public void BuyingAUniversityTakesItsPriceAndItIsDrawnForTheExamAfterARestart()
		{
			// 500 coins less Kyoto Univ's 200 leave the 300 checked below.
			var game = Game.Returning(("PlayerCoin", 500)).Run(Open + "screen\nclick StoreTopCanvas(Clone) ClickEventUniversity\n"
				+ Node1 + "answer yes\nanswer yes\nscreen\n" + Back + "click StoreTopCanvas(Clone) ClickEventBack\n");
			Assert.Contains("StoreTopCanvas(Clone)/CoinText: 500", game.Output);
			Assert.Contains("[dialog] Kyoto Univ | 200Ｇで解放しますか？", game.Output);
			Assert.Contains("[dialog] 開放 | 「Kyoto Univ」が", game.Output);
			Assert.Contains("StoreContentsCanvas(Clone)/HeaderCoinText: 300", game.Output);
			Assert.Contains("FloorHeaderCoinText: 300", game.Output);
			// Leaving the store top shows the top banner, after any sound lines.
			Assert.Matches(@"> click StoreTopCanvas\(Clone\) ClickEventBack\n(\[sound\].*\n)*\[ad\] banner TopNendAdBanner shown", game.Output);
			Assert.Equal("True", game.Pref("KyotoHave"));
			Assert.Equal("300", game.Pref("PlayerCoin"));

			// The restarted game's exam talk now uses the bought university.
			game.Run("wait 2\nclick Floor OnClickExam\nwait 1\nclick MiniGameGOs0(Clone) ClickEventTalk\nwait 1\nscreen\n");
			Assert.Contains("Welcome to Kyoto exam!", game.Output);
			Assert.DoesNotContain("Exception", game.Output);
		}

		[Fact]
		public void AnItemCountAndAnItemBoughtRaiseTheLimitAndSpawnAfterARestart()
		{
			// 200 coins pay the 100 G item count and the 100 G item, leaving 0; the last Node1
			// press meets a button no longer interactable.
			var game = Game.Returning(("PlayerCoin", 200)).Run(Open + "click StoreTopCanvas(Clone) ClickEventItemCount\n" + Node1
				+ "answer yes\nanswer yes\n" + Back + "click StoreTopCanvas(Clone) ClickEventItem\n" + Node1 + "answer yes\nanswer yes\n" + Node1);
			Assert.Contains("[dialog] てきのかずが9体になる | 100Ｇで解放しますか？", game.Output);
			Assert.Contains("Host: the button is not interactable", game.Output);
			Assert.Equal("True", game.Pref("itemcount2Have"));
			Assert.Equal("True", game.Pref("item2Have"));
			Assert.Equal("0", game.Pref("PlayerCoin"));

			game.Run("wait 100\ntap item2\nwait 1\nscreen\n");
			// item2 adds +0.250 with no bonus saved.
			Assert.Contains("BalloonTransform(Clone)/0: +0.250", game.Output);
			Assert.Equal("9", game.Pref("CurrentItemCount")); // nine spawned (limit 9, counted from 1), one picked up
			Assert.DoesNotContain("Exception", game.Output);
		}

		// In French, where "," is the decimal separator: the items' "." ratios read the same.
		[Fact]
		public void AMissingPredecessorTooFewCoinsAndNoKeepEverything()
		{
			var game = Game.Returning(("PlayerCoin", 150));
			game.Locale = Game.French;
			// Node2 asks for a university that needs Kyoto Univ first, Kyoto Univ's 200 G exceeds
			// the 150 coins, and the item is declined with no.
			game.Run(Open + "click StoreTopCanvas(Clone) ClickEventUniversity\n"
				+ Node2 + "answer yes\n" + Node1 + "answer yes\n" + Back + "click StoreTopCanvas(Clone) ClickEventItem\n" + Node1 + "answer no\nscreen\n");
			Assert.Contains("[dialog] 条件不足 | 条件：「Kyoto Univ」を", game.Output);
			Assert.Contains("[dialog] Ｇ不足 |", game.Output);
			Assert.Contains("[dialog] Notebook | 100Ｇで解放しますか？", game.Output);
			Assert.DoesNotContain("開放 |", game.Output);
			// The item's "." ratio shows with the French decimal comma.
			Assert.Contains("レベル+0,25up", game.Output);
			Assert.Null(game.Pref("TokyoHave"));
			Assert.Null(game.Pref("KyotoHave"));
			Assert.Null(game.Pref("item2Have"));
			Assert.Equal("150", game.Pref("PlayerCoin"));
		}
	}
}
