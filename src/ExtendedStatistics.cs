/*
 * Builds the stats panel's text from one mode's saved counters, each read under a key made of a
 * prefix plus the mode name, then shows the panel; hide only deactivates it.
 */
using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class ExtendedStatistics : MonoBehaviour {

	public GameObject panel;
	public TextMeshPro tx_stats;

	// Lists one mode's saved totals (written at each finished game in SiegeManager).
	public void show(Statistics stats) {
		string m = stats.modeName;
		string t = "";
		t += "Pairs: " + count("nPair_", m) + "\n";
		t += "3-Card Straights: " + count("n3Str_", m) + "\n";
		// Modes other than cribbage leave out the fifteens line.
		if(m == "cribbage") {
			t += "Fifteens: " + count("n15_", m) + "\n";
		}
		t += "Three of a Kind: " + count("n3Kind_", m) + "\n";
		t += "Straights: " + count("n5Str_", m) + "\n";
		t += "Full Houses: " + count("nFull_", m) + "\n";
		t += "Flushes: " + count("nFlush_", m) + "\n";
		t += "Four of a Kind: " + count("n4Kind_", m) + "\n";
		t += "Straight Flushes: " + count("nStrFlush_", m) + "\n";

		// An absent key returns 99999, which shows as n/a.
		int turns = ObscuredPrefs.GetInt("numTurns_" + m, 99999);
		t += "Least Turns: " + (turns == 99999 ? "n/a" : turns + "") + "\n";

		int games = ObscuredPrefs.GetInt("totalGamesFinished_" + m, 0);
		// avgScore_ holds a running total that is divided here by the finished games: 1250 over 4
		// is 312.5, which RoundToInt takes to the even 312.
		int sum = ObscuredPrefs.GetInt("avgScore_" + m, 0);
		t += "Average Score: " + (games == 0 ? "n/a" : Mathf.RoundToInt((float)sum / games) + "");

		tx_stats.text = t;
		panel.SetActive(true);
	}

	int count(string key, string mode) {
		return ObscuredPrefs.GetInt(key + mode, 0);
	}

	public void hide() {
		panel.SetActive(false);
	}
}
