/*
 * Checks how HandManager grades a set of cards and how PayoutTable prices each grade. Quality runs
 * init, sets cribbageMode, adds every card and only then calls processHand before reading
 * curHandQuality, so each case goes through that whole order. The first theory pins one exact
 * grade per card set under both rule flags. The second checks the title together with points when
 * figureBonuses gets false, and with dollars when it gets true.
 */
using System.Linq;
using Xunit;
using Q = HandManager.HandQuality;

public class HandRulesTests {
	// A bare hand as BestHandFinder makes one; cards like "10H", "AS".
	static Q Quality(string cards, bool fifteens) {
		HandManager hand = new HandManager();
		hand.init();
		hand.cribbageMode = fifteens;
		foreach (string c in cards.Split(' ')) {
			// The rank is everything but the last character and the suit is the last character, so
			// "10H" gives "10" and "H". The whole text is passed as the third argument.
			hand.addCard(new CardInfo { def = new CardDef(c[..^1], c[^1..], c) });
		}
		hand.processHand();
		return hand.curHandQuality;
	}

	/// <summary>
	/// A grade must fit the whole hand, so "9C 9H 5D" is Nothing, and "KC AH 2D" shows that the ace
	/// does not wrap. With fifteens on, "AC 4H KD" makes 1 + 4 + 10 = 15, and four aces, four twos
	/// and a three make 4 + 8 + 3 = 15. Still, "5C 5H 5D" stays ThreeOfAKind and "AC 2H 3D 4S 5C"
	/// stays Straight, though each of them sums to 15.
	/// </summary>
	[Theory]
	[InlineData("9C 9H", false, Q.OnePair)]
	[InlineData("9C 8H", false, Q.Nothing)]
	[InlineData("9C 9H 5D", false, Q.Nothing)]
	[InlineData("9C 10H JD", false, Q.ThreeCardStraight)]
	[InlineData("QC KH AD", false, Q.ThreeCardStraight)]
	[InlineData("AC 2H 3D", false, Q.ThreeCardStraight)]
	[InlineData("KC AH 2D", false, Q.Nothing)]
	[InlineData("9C 9H 9D", false, Q.ThreeOfAKind)]
	[InlineData("9C 9H 9D 9S", false, Q.FourOfAKind)]
	[InlineData("9C 9H 9D 9S 5C", false, Q.Nothing)]
	[InlineData("5C 6H 7D 8S 9C", false, Q.Straight)]
	[InlineData("AC 2H 3D 4S 5C", false, Q.Straight)]
	[InlineData("10C JH QD KS AC", false, Q.Straight)]
	[InlineData("QC KH AD 2S 3C", false, Q.Nothing)]
	[InlineData("9C 9H 9D 5S 5C", false, Q.FullHouse)]
	[InlineData("2H 5H 9H JH KH", false, Q.Flush)]
	[InlineData("AH 2H 3H 4H 5H", false, Q.StraightFlush)]
	[InlineData("5C 6H 8D 9S", false, Q.StraightDraw)]
	[InlineData("AC 2H 3D 5S", true, Q.StraightDraw)]
	[InlineData("9C 9H 5D 5S", false, Q.FullHouseDraw)]
	[InlineData("9C 9H 9D 5S", false, Q.FullHouseDraw)]
	[InlineData("2H 5H 9H JH", false, Q.FlushDraw)]
	[InlineData("5H 6H 7H 9H", false, Q.StraightFlushDraw)]
	[InlineData("7C 8H", false, Q.Nothing)]
	[InlineData("7C 8H", true, Q.Fifteen)]
	[InlineData("AC 4H KD", true, Q.Fifteen)]
	[InlineData("AC AD AH AS 2C 2D 2H 2S 3C", true, Q.Fifteen)]
	[InlineData("2C 3H", true, Q.FifteenDraw)]
	[InlineData("KC QH", true, Q.Nothing)]
	[InlineData("4C 5H 6D", false, Q.ThreeCardStraight)]
	[InlineData("4C 5H 6D", true, Q.Fifteen)]
	[InlineData("5C 5H 5D", true, Q.ThreeOfAKind)]
	[InlineData("AC 2H 3D 4S 5C", true, Q.Straight)]
	public void AHandIsExactlyTheBestQualityItsCardsMake(string cards, bool fifteens, Q want) {
		Assert.Equal(want, Quality(cards, fifteens));
	}

	[Theory]
	[InlineData(Q.ThreeCardStraight, "Three-Card Straight", 20, 2)]
	[InlineData(Q.ThreeOfAKind, "Three of a Kind", 30, 3)]
	[InlineData(Q.Straight, "Straight", 50, 5)]
	[InlineData(Q.FullHouse, "Full House", 70, 8)]
	[InlineData(Q.Flush, "Flush", 90, 10)]
	[InlineData(Q.FourOfAKind, "Four of a Kind", 100, 20)]
	[InlineData(Q.StraightFlush, "Straight Flush", 150, 40)]
	[InlineData(Q.FlushDraw, "Flush Draw", 0, 0)]
	public void EachHandPaysItsPointsAndDollars(Q quality, string title, int points, int dollars) {
		PayoutTable table = new PayoutTable();
		table.init();
		table.figureBonuses(quality, false);
		Assert.Equal((title, points), (table.handTitle, table.payout));
		// The same table is used again, so this second call must replace handTitle and payout
		// rather than add to them.
		table.figureBonuses(quality, true);
		Assert.Equal((title, dollars), (table.handTitle, table.payout));
	}
}
