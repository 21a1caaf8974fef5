/*
 * Holds one card's rank and suit, as text and as numbers, plus its table row, pile and face; it is
 * serializable so a saved game can restore it.
 */
using System;

[Serializable]
public class CardDef {
	public string Text;
	public string Symbol;
	public string Pattern;
	public int Suit;
	public int Value;
	// -99: no row stored yet; -1: the bonus card.
	public int Row = -99;
	public string Pile = "";
	public bool revealed;

	internal static readonly string[] symbols = { "C", "D", "H", "S" };
	internal static readonly string[] texts = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

	public CardDef(string text, string symbol, string pattern) {
		Text = text;
		Symbol = symbol;
		Pattern = pattern;
		// Suit indexes symbols: C 0, D 1, H 2, S 3. A symbol not in that list gives -1.
		Suit = Array.IndexOf(symbols, symbol);
		// Values run 2..14, the ace high.
		Value = Array.IndexOf(texts, text) + 2;
	}
}
