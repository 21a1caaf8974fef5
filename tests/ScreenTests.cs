/*
 * Checks the screens around a Single Deck game: the step-by-step game-over results, pausing, a
 * one-time achievement notice, the back key and the extended statistics. Each test drives a Play
 * device with tap, wait and key commands, then asserts on the text that show prints or on fields
 * of the scene's manager. AtTable reaches the table through the menu, so these games run with the
 * menu's camera flow rather than the first start's intro game.
 */
using System.Linq;
using Xunit;

public class ScreenTests {
	// A Single Deck game started from the menu (the first start's tutorial game never sets cameraOnGame).
	static Play AtTable() {
		Play p = Play.AtMenu(3);
		p.Do("tap Single Deck", "wait 4");
		return p;
	}

	[Fact]
	public void AnEndedGameRevealsItsResultsTapByTapThenPlaysAgainOrGoesToTheMenu() {
		using Play p = AtTable().ClearTable();
		// Just under two seconds after the last hand no GO_ line is shown yet. The score read here
		// is the one the results must report.
		p.Do("wait 1.9");
		int score = p.m.score;
		Assert.DoesNotContain("GO_", p.Show());
		// Each step must be absent before a tap of Game Over Advance and present after it, so each
		// tap reveals exactly the next line. The clears line shows 0 and then counts up to 1. The
		// time line is matched only up to its prefix, because the time varies.
		string[] steps = {
			"GO_gameStyleText: Table Clear!", "GO_scoreText: Final Score: " + score, "GO_scoreText Note: New Highscore!", "GO_timeText: Time: ",
			"GO_timeText Note: New Best Time!", "GO_totalClearText: Lifetime Clears: 0", "GO_totalClearText: Lifetime Clears: 1"
		};
		foreach (string step in steps) {
			Assert.DoesNotContain(step, p.Show());
			p.Do("tap Game Over Advance");
			Assert.Contains(step, p.Show());
		}

		p.Do("tap Play Again", "wait 5");
		string table = p.Show();
		Assert.DoesNotContain("GO_", table);
		Assert.Contains("Score: 0\n", table);
		// One deck is 52 cards; the deal puts one on the bonus card and 8+8+8+7+6+5+4+3+2 = 51 on
		// the piles.
		Assert.Equal(51, p.m.piles.Sum(pile => pile.cards.Count));

		// A game without a clear needs only two advances. Its results have no time or
		// lifetime-clears lines.
		string over = p.EndWithoutHand().Do("wait 5", "tap Game Over Advance", "tap Game Over Advance", "show");
		Assert.Contains("GO_gameStyleText: Game Over", over);
		Assert.DoesNotContain("GO_timeText", over);
		Assert.DoesNotContain("GO_totalClearText", over);
		string menu = p.Do("tap Game Over Menu", "wait 2", "show");
		Assert.Contains("Single Deck Stats", menu);
		// 21.8 is the camera height the menu has after a later start, so the camera has gone back
		// to the menu.
		Assert.Equal(21.8f, p.m.camera.transform.position.y, 2);
	}

	[Fact]
	public void PauseHidesTheTopCardsAndResumeShowsThemAgain() {
		using Play p = new Play(3).SkipIntro();
		// The nine top cards' names are recorded first, so the paused output can be checked for
		// each of them.
		string[] faces = Enumerable.Range(0, 9).Select(i => p.Top(i).name).ToArray();
		string paused = p.Do("tap Menu", "wait 1", "show");
		Assert.Contains("Paused: PAUSED", paused);
		Assert.All(faces, face => Assert.DoesNotContain(face, paused));
		string resumed = p.Do("tap Resume", "wait 1", "show");
		Assert.DoesNotContain("PAUSED", resumed);
		Assert.All(faces, face => Assert.Contains(face, resumed));
	}

	[Fact]
	public void ScoringNothingEarnsBummerOnceWithANotice() {
		using Play p = AtTable();
		string first = p.EndWithoutHand().Do("wait 2.5", "show");
		Assert.Contains("Notice: Achievement: BUMMER", first);
		// The second game runs the same way. The achievement is already earned, so no notice may
		// appear.
		p.Do("wait 4", "tap Play Again", "wait 5");
		string second = p.EndWithoutHand().Do("wait 3.5", "show");
		Assert.Contains("GO_gameStyleText: Game Over", second);
		Assert.DoesNotContain("Notice:", second);
		string list = p.Do("tap Game Over Menu", "wait 2", "tap MenuOption - Achievements", "wait 1", "show");
		// 1 of 40 means BUMMER is the only achievement earned.
		Assert.Contains("Achievements Count: 1/40", list);
		Assert.Contains("[x] BUMMER", list);
	}

	[Fact]
	public void TheBackKeyStepsBackOneScreenAtATime() {
		using Play p = AtTable();
		p.Do("tap Menu", "wait 1", "tap Pause Achievements", "wait 1");
		Assert.Contains("Achievements Count", p.Show());
		// Each escape closes only the top screen: achievements, then the pause menu, then back to
		// play.
		p.Do("key escape", "wait 1");
		Assert.DoesNotContain("Achievements Count", p.Show());
		Assert.Contains("Paused: PAUSED", p.Do("key escape", "wait 1", "show"));
		Assert.DoesNotContain("PAUSED", p.Do("key escape", "wait 1", "show"));
		p.ToMenu().Do("tap MenuOption - Options", "wait 1");
		Assert.Contains("Night Mode", p.Show());
		string menu = p.Do("key escape", "wait 1", "show");
		Assert.Contains("Single Deck Stats", menu);
		Assert.DoesNotContain("Night Mode", menu);
		// On the main menu, with no screen left to close, escape ends the runner.
		Assert.False(p.runner.ended);
		p.Do("key escape");
		Assert.True(p.runner.ended);
	}

	[Fact]
	public void ExtendedStatisticsShowTheHandCountsOfFinishedGames() {
		using Play p = new Play(3).SkipIntro();
		// Two kings make a pair and three nines make three of a kind. The two trashes and the
		// loose top cards from EndWithoutHand add no hand counts.
		p.Tap(p.SetTop(0, "K", "S"));
		p.Tap(p.SetTop(3, "K", "H"));
		p.Do("tap Cash In", "wait 1");
		p.Tap(p.SetTop(1, "9", "S"));
		p.Tap(p.SetTop(4, "9", "H"));
		p.Tap(p.SetTop(7, "9", "D"));
		p.Do("tap Cash In", "wait 1");
		p.EndWithoutHand().Do("wait 3", "tap Game Over Menu", "wait 2");
		string stats = p.Do("tap Single Deck Stats", "wait 1", "tap Single Deck More Stats", "wait 1", "show");
		Assert.Contains("Pairs: 1 | 3-Card Straights: 0 | Three of a Kind: 1 | Straights: 0", stats);
		Assert.Contains("Average Score: 40", stats);
	}
}
