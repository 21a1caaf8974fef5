using System.Collections.Generic;

// A running game as saveState writes it and loadState reads it back.
[System.Serializable]
public class GameState {
	public int remainingDitches;
	public int score;
	public float time;
	public List<CardDef> cards;

	public int numTrashes, numTurns;
	public int nPair, n3Str, n15, n3Kind, n5Str, nFull, nFlush, n4Kind, nStrFlush;
}
