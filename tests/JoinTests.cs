/*
 * Runs one Vegas session: three clears, set before Reopen so the restarted game reads them, open
 * Vegas Mode. The first bet leaves $450, and New Game, tapped twice to confirm, resets the bank to
 * $500 and starts a second Vegas game.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

public class JoinTests {
	[Fact]
	public void VegasBankResetsToFiveHundredAfterTheVideo() {
		using Play first = Play.AtMenu();
		ObscuredPrefs.SetInt("totalClears_single", 3);
		using Play p = first.Reopen();
		p.Do("wait 1", "tap Vegas Mode");
		p.SkipVegasTutorial();
		Assert.Equal(450, (int)p.m.totalVegasSavings);
		Assert.Contains("New Game Text: <size=64%>Watch an Ad to Reset Vegas Winnings to $500", p.Show());
		p.Do("tap New Game", "wait 1");
		Assert.Contains("Tap again to confirm", p.Show());
		p.Do("tap New Game", "wait 5");
		string table = p.Show();
		Assert.Contains("Best: $500", table);
		Assert.Equal(500, (int)p.m.totalVegasSavings);
		Assert.Equal(2, ObscuredPrefs.GetInt("totalGamesStarted_vegas", -1));
		Assert.Equal(8, p.m.piles[0].cards.Count);
	}
}
