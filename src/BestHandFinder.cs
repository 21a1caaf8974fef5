/*
 * Searches the face-up cards for the best hand by trying every combination of 2 to 5 of them, or
 * up to 6 in cribbage mode. checkHands seeds the first combination for each size. doCheck then
 * walks every combination of that size, scores each one in checkHand and copies each winner into
 * bestHand for callers to read.
 */
using System;
using UnityEngine;

public class BestHandFinder {
	public HandManager bestHand;
	HandManager checkHand;

	public BestHandFinder() {
		bestHand = new HandManager();
		bestHand.init ();
		
		checkHand = new HandManager();
		checkHand.init ();
	}

	public void checkHands (CardInfo[] topCards, bool cribbageMode) {
		bestHand.clearCards();

		int maxHandSize = 5;
		if(cribbageMode) {
			maxHandSize = 6;
		}

		checkHand.cribbageMode = cribbageMode;
		bestHand.cribbageMode = cribbageMode;

		for (int i=2;i<=maxHandSize;i++) {
			int[] handIndicies = new int[i];
			for (int j=0;j<i;j++) {
				handIndicies[j] = j;
			}
			
			doCheck (topCards, handIndicies);
		}
	}

	void doCheck (CardInfo[] topCards, int[] handIndicies) {
		bool doCalk = true;
		while (doCalk) {

			checkHand.clearCards();
			bool useHand = true;
			for (int i=0; i<handIndicies.Length; i++) {
				// Combinations that touch an empty slot are skipped; indices run to 8, so topCards
				// needs at least nine entries.
				if(topCards[handIndicies[i]]!=null) {
					checkHand.addCard(topCards[handIndicies[i]]);
				} else {
					useHand = false;
					break;
				}
			}

			if(useHand) {
				checkHand.processHand();

				if(checkHand.curHandQuality >= bestHand.curHandQuality) {
					bool replaceHand = true;
					// Equal scores are settled by a coin flip, except that for Fifteen the hand
					// with fewer cards always wins.
					if(checkHand.curHandQuality == bestHand.curHandQuality) {
						replaceHand = false;
						if(checkHand.curHandQuality==HandManager.HandQuality.Fifteen) {
							if(checkHand.cards.Count < bestHand.cards.Count) {
								replaceHand = true;
							} else if(UnityEngine.Random.value>0.5f) {
								replaceHand = true;
							}
						} else if(UnityEngine.Random.value>0.5f) {
							replaceHand = true;
						}
					}
					if(replaceHand) {
						bestHand.clearCards();
						foreach(CardInfo info in checkHand.cards) {
							bestHand.addCard (info);
						}
						bestHand.curHandQuality = checkHand.curHandQuality;
					}
				}
			}
			doCalk = false;

			// Steps to the next combination in lexicographic order, where position k from the end
			// can rise to 9 - k: [0,8] becomes [1,2], and the walk ends after [7,8].
			int offset = 1;
			for(int i=handIndicies.Length-1;i>=0;i--) {
				if(handIndicies[i]<9-offset) {
					doCalk = true;

					handIndicies[i]++;
					int addOn = 1;
					for(int j=i+1;j<handIndicies.Length;j++) {
						handIndicies[j] = handIndicies[i]+addOn;
						addOn ++;
					}
					break;
				}
				offset ++;
			}
		}
	}
}
