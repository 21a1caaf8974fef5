using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// Ways to end a game through taps: made-up top cards (Play.SetTop), then Cash In.
static class Finish {
	// Nine faces that make no hand together (no pair, no run of three, no five of a suit).
	static readonly string[] loose = { "A", "2", "4", "5", "7", "8", "10", "J", "K" };

	// Trashes twice and leaves top cards that make no hand; the game ends a second later.
	public static Play EndWithoutHand(this Play p) {
		for (int i = 0; i < 2; i++) {
			p.Tap(p.Top(i));
			p.Do("tap Cash In");
		}
		for (int i = 0; i < 9; i++) {
			if (p.m.piles[i].cards.Count > 0) {
				p.SetTop(i, loose[i], "CDHS"[i % 4].ToString());
			}
		}
		return p;
	}

	// Plays the table empty: straight flushes from the five fullest piles, then k of a kind.
	public static Play ClearTable(this Play p) {
		while (true) {
			int[] piles = Enumerable.Range(0, 9).Where(i => p.m.piles[i].cards.Count > 0).OrderByDescending(i => p.m.piles[i].cards.Count).ToArray();
			int total = piles.Sum(i => p.m.piles[i].cards.Count);
			if (total == 0) {
				return p;
			}
			int k = Math.Min(5, piles.Length);
			if (total - k == 1) {
				k--;
			}
			for (int j = 0; j < k; j++) {
				p.Tap(k == 5 ? p.SetTop(piles[j], (j + 2) + "", "H") : p.SetTop(piles[j], "9", "CDHS"[j].ToString()));
			}
			p.Do("tap Cash In");
		}
	}
}

public class SaveTests {
	[Fact]
	public void ALeftSingleDeckGameComesBackAfterARestartAndIsThenCleared() {
		using Play first = new Play(3).SkipIntro();
		first.Tap(first.SetTop(0, "K", "S"));
		first.Tap(first.SetTop(3, "K", "H"));
		first.Do("tap Cash In", "wait 1");
		first.Tap(first.Top(8));
		first.Do("tap Cash In", "wait 2");
		string[] table = Table(first);
		Assert.Contains("Score: 10", table);
		Assert.Contains("Trash Slot Button", table);
		first.ToMenu();

		using Play later = first.Reopen(4);
		later.Do("wait 1", "tap Single Deck", "wait 2");
		Assert.Equal(table, Table(later));
		Assert.Equal(0, ObscuredPrefs.GetInt("savestate_single", 0));
	}

	[Fact]
	public void TheVegasBankAfterABetAndAFinishedGameIsWhatTheMenuShowsAfterARestart() {
		using Play first = Play.AtMenu(3);
		ObscuredPrefs.SetInt("totalClears_single", 3);
		using Play p = first.Reopen(3);
		p.Do("wait 1", "tap Vegas Mode", "wait 1");
		p.SkipVegasTutorial();
		Assert.Contains("Best: $450", p.Show());
		// Pile 5 (row 1, multiplier +0.25) cleared by five $3 hands: $15 x 0.25 = $3 won.
		string bonus = "CDHS"[p.m.bonusSuit] + "";
		while (p.m.piles[5].cards.Count > 0) {
			p.Tap(p.SetTop(5, "9", bonus));
			p.Tap(p.SetTop(0, "9", "C"));
			p.Tap(p.SetTop(1, "9", "D"));
			p.Do("tap Cash In");
		}
		p.Do("wait 2");
		p.EndWithoutHand().Do("wait 3", "tap Game Over Menu", "wait 2");
		Assert.Contains("Vegas Bank: Current Bank: <#94B77B>$453", p.Show());

		using Play later = p.Reopen(3);
		later.Do("wait 1");
		Assert.Contains("Vegas Bank: Current Bank: <#94B77B>$453", later.Show());
	}

	[Fact]
	public void ASecondDeviceOnTheSameCloudShowsTheFirstOnesBestScoreAndClears() {
		string cloud = Path.Combine(Path.GetTempPath(), "solitaire-cloud-" + Guid.NewGuid().ToString("N"));
		try {
			int best;
			using (Play a = new Play(3, null, cloud).SkipIntro()) {
				a.ClearTable().Do("wait 3");
				best = a.m.score;
			}
			using Play b = new Play(5, null, cloud).SkipIntro().ToMenu();
			string stats = b.Do("tap Single Deck Stats", "wait 1", "show");
			Assert.Contains("Single Deck Best Score: " + best + "\n", stats);
			Assert.Contains("Single Deck Clears: 1\n", stats);
		}
		finally {
			Directory.Delete(cloud, true);
		}
	}

	[Fact]
	public void AVegasBankSavedLaterOnAnotherDeviceOutlastsTheSyncOfAnOlderOne() {
		string root = Path.Combine(Path.GetTempPath(), "solitaire-banks-" + Guid.NewGuid().ToString("N")), cloud = Path.Combine(root, "cloud");
		long now = DateTime.Now.Ticks;
		try {
			// Device a saved $100 two days ago; device b saved $200 a day ago and has not synced since.
			string a = Bank(root, "a", 100, now - 2 * TimeSpan.TicksPerDay), b = Bank(root, "b", 200, now - TimeSpan.TicksPerDay);
			using (Play first = new Play(3, a, cloud)) {
				first.Do("wait 1");
			}
			using (Play second = new Play(5, b, cloud)) {
				Assert.Contains("Vegas Bank: Current Bank: <#94B77B>$200", second.Do("wait 1", "show"));
			}
			using Play again = new Play(3, a, cloud);
			Assert.Contains("Vegas Bank: Current Bank: <#94B77B>$200", again.Do("wait 1", "show"));
		}
		finally {
			Directory.Delete(root, true);
		}
	}

	// A device's data folder holding a Vegas bank saved at the given ticks (and Vegas unlocked).
	static string Bank(string root, string device, int bank, long ticks) {
		string dir = Path.Combine(root, device);
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), "i\tdoneTutorialCards\t1\ni\ttotalClears_single\t3\ni\tvegasStateTotalSavings_vegas\t" + bank + "\ns\tvegasSaveTicks_vegas\t" + ticks + "\n");
		return dir;
	}

	// The table as the screen shows it: score, piles, the trash, trash slots.
	static string[] Table(Play p) {
		string[] lines = p.Show().Split('\n');
		return lines.Where(l => l.StartsWith("Score") || l.StartsWith("Pile") || l.StartsWith("BonusCard") || l.StartsWith("Trash:"))
			.Append(string.Join(", ", lines.Last(l => l.StartsWith("Buttons")).Split(", ").Where(b => b.StartsWith("Trash Slot")))).ToArray();
	}
}
