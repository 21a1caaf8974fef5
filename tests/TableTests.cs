/*
 * Checks the table rules: the deal, which card a tap picks, hand scoring in points, fifteens and
 * Vegas dollars, trashing, row bonuses, the two ways a game ends, and hints. Tests rewrite top
 * cards with SetTop to get the hands they need, tap them, cash in, and compare show output or
 * manager fields. Suit and Pair pick suits relative to the dealt bonus suit, so each test decides
 * whether a hand gets the bonus whatever suit was dealt.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

public class TableTests {
	static readonly string[] suits = { "C", "D", "H", "S" };

	// A suit k steps after the bonus suit: 0 is the bonus suit itself.
	static string Suit(Play p, int k) => suits[(p.m.bonusSuit + k) % 4];

	// The cards that `show` prints for a pile, top last.
	static string[] Cards(string show, string pile) =>
		show.Split('\n').First(l => l.StartsWith(pile + ":")).Substring(pile.Length + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);

	/// <summary>
	/// Both cards become nines, so they always pair. The suits passed in decide whether the bonus
	/// applies.
	/// </summary>
	static void Pair(Play p, int a, int b, string sa, string sb) {
		p.SetTop(a, "9", sa);
		p.SetTop(b, "9", sb);
		p.Tap(p.Top(a));
		p.Tap(p.Top(b));
	}

	[Theory]
	[InlineData(false, "8 8 8 7 6 5 4 3 2")]
	[InlineData(true, "16 16 16 14 12 10 8 6 4")]
	public void ADealFillsTheNinePilesTopCardsFaceUpAndDealsOneBonusCard(bool twoDecks, string counts) {
		using Play p = twoDecks ? Play.AtMenu() : new Play();
		// A device's first start deals Single Deck without the menu, so only Double Deck needs the
		// menu.
		p.Do(twoDecks ? "tap Double Deck" : "", "wait 4");
		string table = p.Show();
		Assert.Contains(twoDecks ? "Mode: DOUBLE" : "Mode: SINGLE", table);
		int[] want = counts.Split(' ').Select(int.Parse).ToArray();
		for (int i = 0; i < 9; i++) {
			string[] pile = Cards(table, "Pile " + i);
			Assert.Equal(want[i], pile.Length);
			Assert.All(pile.SkipLast(1), c => Assert.Equal("[##]", c));
			Assert.NotEqual("[##]", pile.Last());
		}
		Assert.NotEqual("[##]", Assert.Single(Cards(table, "BonusCard")));
		// Cards are grouped by face, so 52 groups means every face is dealt. The largest group is
		// 1 for one deck and 2 for two.
		var dealt = p.m.piles.SelectMany(h => h.cards).Concat(p.m.bonusCard.cards).GroupBy(c => c.def.Pattern);
		Assert.Equal(52, dealt.Count());
		Assert.Equal(twoDecks ? 2 : 1, dealt.Max(g => g.Count()));
	}

	[Fact]
	public void ATapOnACardNameTakesTheTopCardOverItsDoubleDeckTwinBeneath() {
		using Play p = Play.AtMenu();
		p.Do("tap Double Deck", "wait 4");
		CardInfo top = p.Top(0);
		// The card beneath gets the top card's name. Tapping by that name must still pick the top
		// card.
		p.m.piles[0].cards[^2].name = top.name;
		p.Do("tap Pile 0/" + top.name);
		Assert.Same(top, Assert.Single(p.m.scoringHand.cards));
	}

	[Fact]
	public void APairScoresTenOrTwentyWithTheBonusSuitAndRevealsTheCardsBeneath() {
		using Play p = new Play(3).SkipIntro();
		Assert.DoesNotContain("Cash In", p.Show());
		// Neither suit is the bonus suit, so the pair scores 10. On this seed piles 7 and 8 deal 3
		// and 2 cards, so 2 and 1 remain.
		Pair(p, 7, 8, Suit(p, 1), Suit(p, 2));
		string table = p.Show();
		Assert.Contains("Hand: Pair - 10pts\n", table);
		Assert.Contains("Cash In", table.Split('\n').First(l => l.StartsWith("Buttons:")));
		p.Do("tap Cash In", "wait 1");
		table = p.Show();
		Assert.Contains("Score: 10\n", table);
		Assert.DoesNotContain("Cash In", table);
		Assert.Equal(new[] { 2, 1 }, new[] { Cards(table, "Pile 7").Length, Cards(table, "Pile 8").Length });
		Assert.NotEqual("[##]", Cards(table, "Pile 7").Last());
		Assert.NotEqual("[##]", Cards(table, "Pile 8").Last());
		Assert.Contains("Selected:\n", table);

		// One card is in the bonus suit, so this pair pays x2: 20 points, for a total of 10 + 20 =
		// 30.
		Pair(p, 3, 4, Suit(p, 0), Suit(p, 1));
		Assert.Equal("Pair - 10<#FCCE38>(x2)</color>pts", p.m.txt_hand.text);
		p.Do("tap Cash In", "wait 1");
		Assert.Contains("Score: 30\n", p.Show());
	}

	[Fact]
	public void ALoneCardIsTrashedTwiceAndAScoredHandGivesATrashBack() {
		using Play p = new Play(3).SkipIntro();
		for (int i = 0; i < 2; i++) {
			p.Tap(p.Top(i));
			Assert.Equal("Trash", p.m.cashInButton.text.text);
			p.Do("tap Cash In");
		}
		Assert.Equal(2, p.m.trashPile.cards.Count);
		p.Tap(p.Top(2));
		// Two trashes use up the trash slots. A lone card then cannot be cashed in, and a second
		// tap puts it back.
		Assert.False(p.m.cashInButton.enabled);
		p.Tap(p.Top(2));
		Pair(p, 3, 4, Suit(p, 1), Suit(p, 2));
		// A scored hand brings back a trash slot button, so a third trash is allowed.
		p.Do("tap Cash In", "wait 1.5");
		Assert.Contains("Trash Slot Button", p.Show());
		p.Tap(p.Top(2));
		Assert.Equal("Trash", p.m.cashInButton.text.text);
		p.Do("tap Cash In");
		Assert.Equal(3, p.m.trashPile.cards.Count);
	}

	[Fact]
	public void EmptyingAPileAddsItsRowBonusOnce() {
		using Play p = new Play(3).SkipIntro();
		// Pile 8 deals two cards, so two trashes empty it.
		for (int i = 0; i < 2; i++) {
			p.Tap(p.Top(8));
			p.Do("tap Cash In");
		}
		p.Do("wait 3");
		string table = p.Show();
		// No hand was scored, so the 50 is pile 8's row bonus. Its label is gone afterwards, and
		// the next row's bonus is shown.
		Assert.Contains("Score: 50\n", table);
		Assert.DoesNotContain("Row Bonus 8:", table);
		Assert.Contains("Row Bonus 7: +50", table);
	}

	// Ace 1, four, king 10.
	static void Fifteen(Play p) {
		string[] v = { "A", "4", "K" };
		for (int i = 0; i < 3; i++) {
			p.SetTop(6 + i, v[i], Suit(p, 1));
			p.Tap(p.Top(6 + i));
		}
	}

	[Fact]
	public void AFifteenScoresInFifteensModeOnly() {
		using Play p = new Play(3).SkipIntro();
		// In the default mode these three cards make no hand and cannot be cashed in.
		Fifteen(p);
		Assert.Equal("", p.m.txt_hand.text);
		Assert.False(p.m.cashInButton.enabled);
		p.ToMenu().Do("tap Fifteens", "wait 4");
		Fifteen(p);
		Assert.Equal("Fifteen - 25pts", p.m.txt_hand.text);
		p.Do("tap Cash In", "wait 1");
		Assert.Contains("Score: 25\n", p.Show());
	}

	// Pairs (or trashes the last card) until the table is empty, without pausing for the hand check.
	static void ClearTable(Play p) {
		// Unlike Finish.ClearTable, this one pairs any two piles and cashes in without waiting
		// between hands.
		int[] left;
		while ((left = Enumerable.Range(0, 9).Where(i => p.m.piles[i].cards.Count > 0).ToArray()).Length > 0) {
			if (left.Length > 1) {
				Pair(p, left[0], left[1], Suit(p, 1), Suit(p, 2));
			} else {
				p.Tap(p.Top(left[0]));
			}
			p.Do("tap Cash In");
		}
	}

	[Theory]
	[InlineData(false, "Game Over")]
	[InlineData(true, "Table Clear!")]
	public void TheGameEndsWithNoHandAndNoTrashOrAnEmptyTable(bool clear, string title) {
		using Play p = new Play(3).SkipIntro();
		if (clear) {
			ClearTable(p);
		} else {
			// Two trashes empty pile 8 and fill both trash slots. The remaining eight tops are set
			// to faces that make no hand.
			for (int t = 0; t < 2; t++) {
				p.Tap(p.Top(8));
				p.Do("tap Cash In");
			}
			string[] v = { "2", "3", "5", "6", "8", "9", "J", "Q" };
			for (int i = 0; i < 8; i++) {
				p.SetTop(i, v[i], suits[i % 4]);
			}
			// The game does not end at once. Game over appears within the following three seconds.
			p.Do("wait 0.9");
			Assert.DoesNotContain("GO_gameStyleText", p.Show());
		}
		p.Do("wait 3");
		string end = p.Show();
		Assert.Contains("GO_gameStyleText: " + title + "\n", end);
		Assert.Contains("Play Again", end);
	}

	[Fact]
	public void VegasPaysDollarsOnlyWithTheBonusSuitAndAnEmptiedPileRaisesTheMultiplier() {
		using Play p = new Play(3).SkipIntro();
		ObscuredPrefs.SetInt("totalClears_single", 3);
		p.ToMenu().Do("tap Vegas Mode");
		p.SkipVegasTutorial();
		// A Vegas game starts with a multiplier of 0.
		Assert.Contains("Multiplier: <#BE3A46>x0\n", p.Show());
		Pair(p, 5, 4, Suit(p, 0), Suit(p, 1));
		// With a bonus-suit card the pair pays $1. Without one the hand text is plain "Pair" and
		// the dollar score stays at $1.
		Assert.Equal("Pair - <#94B77B>$1", p.m.txt_hand.text);
		p.Do("tap Cash In", "wait 1");
		Assert.Contains("Score: $1\n", p.Show());
		while (p.m.piles[5].cards.Count > 0) {
			Pair(p, 5, 4, Suit(p, 1), Suit(p, 2));
			Assert.Equal("Pair", p.m.txt_hand.text);
			p.Do("tap Cash In");
		}
		p.Do("wait 2");
		string table = p.Show();
		Assert.Contains("Score: $1\n", table);
		// Emptying pile 5 raises the multiplier from 0 to 0.25.
		Assert.Contains("Multiplier: <#BE3A46>x0.25\n", table);
	}

	[Fact]
	public void AHintWigglesTheCardsOfTheBestHand() {
		using Play p = new Play(3);
		p.Do("wait 1");
		// Before the intro is tapped away, piles 0 to 4 get the 5 to 9 of clubs, a straight flush.
		for (int i = 0; i < 5; i++) {
			p.SetTop(i, (5 + i).ToString(), "C");
		}
		p.SkipIntro().Do("tap Hint", "wait 0.3");
		// A hinted card is turned, with a rotation z other than 0. Only the five straight-flush
		// tops should be turned.
		bool[] turned = p.m.piles.Select(h => h.cards.Last().transform.rotation.z != 0).ToArray();
		Assert.Equal(new[] { true, true, true, true, true, false, false, false, false }, turned);
	}
}
