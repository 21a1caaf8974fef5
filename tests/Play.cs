// Test helper: one device running the start's scene, driven by the start's own commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable {
	public Runner runner;
	public string data, cloud;
	bool ownsData;

	public SiegeManager m => runner.scene.manager;

	// A new device (fresh data folder) unless data is given; cloud defaults to inside data.
	public Play(int seed = 1, string data = null, string cloud = null) {
		ownsData = data == null;
		this.data = data ?? Path.Combine(Path.GetTempPath(), "solitaire-test-" + Guid.NewGuid().ToString("N"));
		this.cloud = cloud;
		runner = new Runner(this.data, cloud, seed);
	}

	// Runs the commands in order; returns what they print.
	public string Do(params string[] lines) => string.Concat(lines.Select(runner.Do));

	public string Show() => runner.Do("show");

	// The first start's tutorial game: waits for the first tutorial and taps its steps away.
	public Play SkipIntro() {
		Do("wait 4", "tap Tutorial Cards OK", "wait 2", "tap Tutorial Try It OK", "wait 2", "tap Tutorial Complete OK", "wait 1");
		return this;
	}

	// A new Vegas game's first tutorial chain, whose second step places the first bet.
	public Play SkipVegasTutorial() {
		Do("wait 4", "tap Tutorial Vegas Overview OK", "wait 2", "tap Tutorial Vegas Overview 2 OK", "wait 2", "tap Tutorial Vegas Hand Requirement OK", "wait 2");
		return this;
	}

	// From a table to the main menu through the pause menu.
	public Play ToMenu() {
		Do("tap Menu", "wait 1", "tap Main Menu", "wait 2");
		return this;
	}

	// The new device's first start, then the menu.
	public static Play AtMenu(int seed = 1) => new Play(seed).SkipIntro().ToMenu();

	public CardInfo Top(int pile) => m.piles[pile].cards.Last();

	// Gives the top card of a pile another face (its row, pile and face-up state stay).
	public CardInfo SetTop(int pile, string text, string symbol) {
		CardInfo card = Top(pile);
		CardDef def = new CardDef(text, symbol, text + symbol);
		def.Row = card.def.Row;
		def.Pile = card.def.Pile;
		def.revealed = card.def.revealed;
		card.def = def;
		return card;
	}

	public void Tap(CardInfo card) {
		Engine.Tap(card.gameObject);
		Engine.Step();
	}

	// The device stops; the same data folder can start again with Reopen.
	public Play Reopen(int seed = 1) {
		runner.Quit();
		Play next = new Play(seed, data, cloud);
		next.ownsData = ownsData;
		ownsData = false;
		return next;
	}

	public void Dispose() {
		runner.Quit();
		if (ownsData && Directory.Exists(data)) {
			Directory.Delete(data, true);
		}
	}
}
