using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The betting modes' unlocks and True Grit's single bank.
public class ModeTests {
	[Fact]
	public void ThreeClearsUnlockVegasAndAVegasBestOf800UnlocksTrueGritAtAGameEndOrAtAStart() {
		{
			using Play first = Play.AtMenu(3);
			ObscuredPrefs.SetInt("totalClears_single", 2);
			ObscuredPrefs.SetInt("vegasStateTotalSavings_vegas", 850);
			using Play p = first.Reopen(3);
			p.Do("wait 1", "tap Single Deck", "wait 4");
			p.ClearTable().Do("wait 3", "tap Game Over Menu", "wait 2");
			string unlocked = p.Show();
			Assert.Contains("Vegas Mode Stats", unlocked);
			Assert.DoesNotContain("True Grit Mode Stats", unlocked);
			// The first bet ($50) takes the bank to $800, a Vegas best that unlocks True Grit at the game's end.
			p.Do("tap Vegas Mode");
			p.SkipVegasTutorial();
			string over = p.EndWithoutHand().Do("wait 3", "tap Game Over Advance", "tap Game Over Advance", "tap Game Over Advance", "tap Game Over Advance", "show");
			Assert.Contains("GO_totalClearText: Total Bank: <#94B77B>$800\n", over);
			Assert.Contains("Tutorial True Grit Text", over);
			string menu = p.Do("tap Game Over Menu", "wait 2", "show");
			Assert.Contains("Vegas Bank: Current Bank: <#94B77B>$800<", menu);
			Assert.Contains("True Grit Bank: Current Bank: <#94B77B>$500\n", menu);
			Assert.Equal(-1, ObscuredPrefs.GetInt("vegasStateTotalSavings_single", -1));
		}

		// A start that finds such records (through the cloud, say) unlocks True Grit and shows its tutorial once.
		using Play other = Play.AtMenu(5);
		ObscuredPrefs.SetInt("totalClears_single", 3);
		ObscuredPrefs.SetInt("highscore_vegas", 900);
		using Play start = other.Reopen();
		start.Do("wait 1");
		Assert.Contains("True Grit Mode Stats", start.Show());
		Assert.True(start.m.tutorialGrit.content.activeSelf);
		using Play again = start.Reopen();
		again.Do("wait 1");
		Assert.False(again.m.tutorialGrit.content.activeSelf);
	}

	[Fact]
	public void TrueGritBetsFromItsOwnBankOffersNoResetAndEndsAtZero() {
		using Play first = Play.AtMenu(3);
		ObscuredPrefs.SetInt("totalClears_single", 3);
		ObscuredPrefs.SetInt("highscore_vegas", 900);
		ObscuredPrefs.SetInt("vegasStateTotalSavings_vegas", 700);
		ObscuredPrefs.SetInt("vegasStateTotalSavings_grit", 50);
		PlayerPrefs.SetInt("doneTutorialGrit", 1);
		using Play p = first.Reopen(3);
		p.Do("wait 1", "tap True Grit Mode");
		p.SkipVegasTutorial();
		string table = p.Do("tap New Game", "wait 1", "show");
		Assert.Contains("Mode: GRIT\n", table);
		Assert.Contains("Best: $0\n", table);
		Assert.DoesNotContain("New Game Text", table);
		p.EndWithoutHand().Do("wait 3");
		Assert.Equal("Done", p.m.tryAgainButton.text);
		string menu = p.Do("tap Play Again", "wait 2", "show");
		Assert.Contains("True Grit Title: <#383838><s>True Grit Mode</s>", menu);
		Assert.Contains("Vegas Bank: Current Bank: <#94B77B>$700", menu);
		// After a restart the menu still shows the run as over.
		using Play after = p.Reopen(3);
		Assert.Contains("True Grit Bank: Final Bank: ", after.Do("wait 1", "show"));
	}
}
