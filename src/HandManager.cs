using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A set of cards: a pile of the table, the bonus card, the trash, the scoring hand, or (made
/// bare with new) a hand that BestHandFinder tries.
/// </summary>
public class HandManager : MonoBehaviour {

	// Partial hands stand below Nothing, complete hands above it, each in order of worth.
	public enum HandQuality {
		FifteenDraw, StraightDraw, FullHouseDraw, FlushDraw, StraightFlushDraw,
		Nothing,
		OnePair, ThreeCardStraight, Fifteen, ThreeOfAKind, Straight, FullHouse, Flush, FourOfAKind, StraightFlush
	}

	public List<CardInfo> cards = new List<CardInfo>();
	public HandQuality curHandQuality = HandQuality.Nothing;
	public bool cribbageMode;

	public bool dynamicSpacing = true;
	public float cardSpacing = -1f;

	// The row-bonus marker under the pile's last card, and the mark of a selected top card.
	public tk2dSprite bonus;
	public tk2dSprite selector;

	// Trash only: values of the selected cards, and whether the trash is held open.
	public List<int> revealCards = new List<int>();
	public bool touchDownOnCard;

	SiegeManager manager;
	bool emptied;
	int row;
	Vector3 selectorScale;
	bool selectorScaleSet;

	void Start() {
		manager = GameObject.FindGameObjectWithTag("manager").GetComponent<SiegeManager>();
	}

	public void init() {
		cards = new List<CardInfo>();
		curHandQuality = HandQuality.Nothing;
	}

	public void addCard(CardInfo card) {
		cards.Add(card);
	}

	public void removeCard(CardInfo card) {
		if(cards.Remove(card) && cards.Count == 0) {
			// The pile has just lost its last card: checkForBonus pays this row once.
			emptied = true;
			row = card.def.Row;
		}
	}

	public void clearCards() {
		cards.Clear();
		curHandQuality = HandQuality.Nothing;
		emptied = false;
	}

	public void deleteCards() {
		foreach(CardInfo card in cards) {
			Destroy(card.gameObject);
		}
		clearCards();
		revealCards.Clear();
	}

	public bool checkHandForSuit(int suit) {
		foreach(CardInfo card in cards) {
			if(card.def.Suit == suit) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hands are exact: every card must belong to the hand. Where two hands fit, the higher wins.
	/// </summary>
	public void processHand() {
		int n = cards.Count;
		bool found = false;
		HandQuality best = HandQuality.Nothing;
		System.Action<HandQuality> fit = q => {
			if(!found || q > best) {
				best = q;
				found = true;
			}
		};

		if(n >= 2) {
			int[] values = new int[n];
			bool oneSuit = true;
			int sum = 0;
			for(int i = 0; i < n; i++) {
				values[i] = cards[i].def.Value;
				oneSuit &= cards[i].def.Suit == cards[0].def.Suit;
				// Fifteens count the ace 1 and the faces 10.
				sum += values[i] == 14 ? 1 : Mathf.Min(values[i], 10);
			}
			System.Array.Sort(values);
			// Sizes of the groups of equal values, largest first.
			List<int> groups = new List<int>();
			int run = 1;
			for(int i = 1; i <= n; i++) {
				if(i < n && values[i] == values[i - 1]) {
					run++;
				} else {
					groups.Add(run);
					run = 1;
				}
			}
			groups.Sort();
			groups.Reverse();
			bool distinct = groups[0] == 1;

			if(n == 2 && groups[0] == 2) {
				fit(HandQuality.OnePair);
			} else if(n == 3) {
				if(groups[0] == 3) {
					fit(HandQuality.ThreeOfAKind);
				} else if(distinct && spans(values, 2)) {
					fit(HandQuality.ThreeCardStraight);
				}
			} else if(n == 4) {
				// Four of a kind, or four cards that a fifth would make a bigger hand.
				bool straightDraw = distinct && spans(values, 4);
				if(groups[0] == 4) {
					fit(HandQuality.FourOfAKind);
				} else if(oneSuit && straightDraw) {
					fit(HandQuality.StraightFlushDraw);
				} else if(oneSuit) {
					fit(HandQuality.FlushDraw);
				} else if(groups[0] == 3 || groups[0] == 2 && groups[1] == 2) {
					fit(HandQuality.FullHouseDraw);
				} else if(straightDraw) {
					fit(HandQuality.StraightDraw);
				}
			} else if(n == 5) {
				bool straight = distinct && spans(values, 4);
				if(oneSuit && straight) {
					fit(HandQuality.StraightFlush);
				} else if(oneSuit) {
					fit(HandQuality.Flush);
				} else if(groups[0] == 3 && groups[1] == 2) {
					fit(HandQuality.FullHouse);
				} else if(straight) {
					fit(HandQuality.Straight);
				}
			}

			if(cribbageMode) {
				if(sum == 15) {
					fit(HandQuality.Fifteen);
				} else if(sum < 15) {
					fit(HandQuality.FifteenDraw);
				}
			}
		}
		curHandQuality = best;
	}

	// True when the sorted values lie within span of each other, the ace taken high or low.
	static bool spans(int[] values, int span) {
		int n = values.Length;
		if(values[n - 1] - values[0] <= span) {
			return true;
		}
		// An ace low runs from 1 up to the next highest value.
		return values[n - 1] == 14 && values[n - 2] - 1 <= span;
	}

	/// <summary>
	/// Pile spread: shrinks as the pile grows so a tall pile stays within its cell.
	/// </summary>
	public float getDynamicSpacing() {
		return -Mathf.Min(1.8f, 0.3f * cards.Count);
	}

	public void updateBonusFor(float delay) {
		StartCoroutine(updateBonusIn(delay));
	}

	IEnumerator updateBonusIn(float delay) {
		yield return new WaitForSeconds(delay);
		placeCards(true);
	}

	public void checkForBonus(float delay, bool animate) {
		StartCoroutine(checkForBonusIn(delay, animate));
	}

	IEnumerator checkForBonusIn(float delay, bool animate) {
		yield return new WaitForSeconds(delay);
		bonus.gameObject.SetActive(true);
		placeCards(animate);
		if(cards.Count == 0) {
			if(emptied) {
				emptied = false;
				manager.addPileBonus(this, row);
			} else {
				// Emptied before (a restored table): its bonus was paid already.
				SendMessage("hide");
			}
		}
	}

	// Lays the cards down the pile and puts the bonus marker under the last one.
	void placeCards(bool animate) {
		int n = cards.Count;
		float spacing = dynamicSpacing ? getDynamicSpacing() : cardSpacing;
		Vector3 pos = transform.position;
		for(int k = 0; k < n; k++) {
			CardInfo card = cards[k];
			card.targetPos = pos + new Vector3(0, spacing * k / n / 1.8f, 0);
			card.lerpActive = true;
			if(!animate) {
				card.transform.position = card.targetPos;
			}
		}
		Vector3 marker = n > 0 ? cards[n - 1].targetPos + new Vector3(0, -1.2f, 0) : pos;
		marker.z = bonus.transform.position.z;
		LeanTween.cancel(bonus.gameObject);
		if(animate) {
			LeanTween.move(bonus.gameObject, marker, 0.3f).setEase(LeanTweenType.easeOutCirc);
		} else {
			bonus.transform.position = marker;
		}
	}

	public void turnOffSelector() {
		selector.gameObject.SetActive(false);
	}

	public void pulseSelector(float amount) {
		if(!selectorScaleSet) {
			selectorScale = selector.transform.localScale;
			selectorScaleSet = true;
		}
		LeanTween.cancel(selector.gameObject);
		selector.transform.localScale = selectorScale;
		LeanTween.scale(selector.gameObject, selectorScale * amount, 0.4f).setEase(LeanTweenType.punch);
	}

	void Update() {
		if(manager.trashPile != this) {
			return;
		}
		// The trash fans its cards out while held, and lifts those matching a selected card.
		float step = Mathf.Min(0.9f, 6f / Mathf.Max(1, cards.Count));
		for(int i = 0; i < cards.Count; i++) {
			Vector3 pos = transform.position;
			if(touchDownOnCard) {
				pos.y -= i * step;
			}
			if(revealCards.Contains(cards[i].def.Value)) {
				pos.y += 0.4f;
			}
			cards[i].targetPos = pos;
		}
	}
}
