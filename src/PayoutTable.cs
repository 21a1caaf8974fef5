/// <summary>
/// Title and value of a hand: points, or dollars in the betting modes. Partial hands name the
/// hand they build toward and pay nothing.
/// </summary>
public class PayoutTable {
	public string handTitle;
	public int payout;

	/// <summary>
	/// Clears the result; figureBonuses overwrites both fields anyway.
	/// </summary>
	public void init() {
		handTitle = "";
		payout = 0;
	}

	/// <summary>
	/// Maps a quality to its title and payout, taking the dollar column when vegas is true and the
	/// points otherwise: FullHouse gives 70 points or 8 dollars.
	/// </summary>
	public void figureBonuses(HandManager.HandQuality quality, bool vegas) {
		switch(quality) {
		// Points rise in HandQuality order from 10 for a pair to 150 for a straight flush.
		case HandManager.HandQuality.OnePair: set("Pair", 10, 1, vegas); break;
		case HandManager.HandQuality.ThreeCardStraight: set("Three-Card Straight", 20, 2, vegas); break;
		// A Fifteen pays 25 points but no dollars.
		case HandManager.HandQuality.Fifteen: set("Fifteen", 25, 0, vegas); break;
		case HandManager.HandQuality.ThreeOfAKind: set("Three of a Kind", 30, 3, vegas); break;
		case HandManager.HandQuality.Straight: set("Straight", 50, 5, vegas); break;
		case HandManager.HandQuality.FullHouse: set("Full House", 70, 8, vegas); break;
		case HandManager.HandQuality.Flush: set("Flush", 90, 10, vegas); break;
		case HandManager.HandQuality.FourOfAKind: set("Four of a Kind", 100, 20, vegas); break;
		case HandManager.HandQuality.StraightFlush: set("Straight Flush", 150, 40, vegas); break;
		case HandManager.HandQuality.FifteenDraw: set("Fifteen Draw", 0, 0, vegas); break;
		case HandManager.HandQuality.StraightDraw: set("Straight Draw", 0, 0, vegas); break;
		case HandManager.HandQuality.FullHouseDraw: set("Full House Draw", 0, 0, vegas); break;
		case HandManager.HandQuality.FlushDraw: set("Flush Draw", 0, 0, vegas); break;
		case HandManager.HandQuality.StraightFlushDraw: set("Straight Flush Draw", 0, 0, vegas); break;
		// Nothing lands here, giving an empty title and a payout of 0.
		default: set("", 0, 0, vegas); break;
		}
	}

	void set(string title, int points, int dollars, bool vegas) {
		handTitle = title;
		payout = vegas ? dollars : points;
	}
}
