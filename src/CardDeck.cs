/*
 * Builds the 52 definitions, copies them into a draw list on Reset, shuffles that list in place
 * and deals from its end. Calling Reset before Initialize leaves the draw list empty, and Pop then
 * gives null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CardDeck {
	List<CardDef> all = new List<CardDef>();
	List<CardDef> cards = new List<CardDef>();

	public void Initialize() {
		all.Clear();
		foreach(string symbol in CardDef.symbols) {
			foreach(string text in CardDef.texts) {
				all.Add(new CardDef(text, symbol, text + symbol));
			}
		}
	}

	public void Reset() {
		cards = new List<CardDef>(all);
	}

	public void Shuffle() {
		// This is a Fisher–Yates shuffle: the int Range excludes its top, so j covers 0..i.
		for(int i = cards.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			CardDef c = cards[i];
			cards[i] = cards[j];
			cards[j] = c;
		}
	}

	public CardDef Pop() {
		if(cards.Count == 0) {
			return null;
		}
		CardDef c = cards[cards.Count - 1];
		cards.RemoveAt(cards.Count - 1);
		return c;
	}
}
