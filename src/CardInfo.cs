using UnityEngine;

/// <summary>
/// A dealt card: its definition, its art and the pile it lies in. It glides to targetPos while
/// lerpActive; a tap on a pile's top card selects or deselects it.
/// </summary>
public class CardInfo : MonoBehaviour {
	public CardDef def;
	public CardArtManager cardArt;
	public HandManager parentHand;
	public bool lerpActive;
	public Vector3 targetPos;

	SiegeManager manager;
	bool faceUp;
	bool flipping;
	float flipAt;

	const float flipLength = 0.25f;

	// Face up, kept in the definition so a saved table keeps it.
	public bool revealed {
		get { return def.revealed; }
		set { def.revealed = value; }
	}

	void Awake() {
		manager = GameObject.FindGameObjectWithTag("manager").GetComponent<SiegeManager>();
	}

	public void init() {
		lerpActive = false;
		targetPos = transform.position;
		// Dealt face down turned 180 degrees about y.
		Quaternion r = transform.rotation;
		faceUp = r.w * r.w > 0.5f;
	}

	public void AddToHand(HandManager hand) {
		if(parentHand != null) {
			parentHand.removeCard(this);
		}
		parentHand = hand;
		hand.addCard(this);
		def.Pile = hand.name;
		transform.SetParent(hand.transform);
		// The pile spreads its cards when it next checks its bonus.
		targetPos = hand.transform.position;
		lerpActive = true;
	}

	public void revealInstant() {
		revealed = true;
		flipping = false;
		faceUp = true;
		transform.rotation = Quaternion.identity;
	}

	public void revealFast() {
		revealAfter(0f);
	}

	void revealAfter(float wait) {
		revealed = true;
		if(!faceUp && !flipping) {
			flipping = true;
			flipAt = Time.time + wait;
		}
	}

	public void hide() {
		revealed = false;
		flipping = false;
		faceUp = false;
		transform.rotation = Quaternion.Euler(0, 180f, 0);
	}

	/// <summary>
	/// Scored: leaves its pile at once, flies to the score after the delay and is destroyed.
	/// </summary>
	public void use(float delay) {
		HandManager pile = parentHand;
		pile.removeCard(this);
		killWiggle();
		lerpActive = false;
		LeanTween.move(gameObject, manager.txt_score.transform.position, 0.4f).setDelay(delay).setEase(LeanTweenType.easeInOutCubic);
		LeanTween.scale(gameObject, Vector3.zero, 0.4f).setDelay(delay).setEase(LeanTweenType.easeInOutCubic);
		Destroy(gameObject, delay + 0.45f);
		leftPile(pile, delay);
	}

	/// <summary>
	/// Trashed: joins the trash pile, small and layered on its cards.
	/// </summary>
	public void discard() {
		HandManager pile = parentHand;
		killWiggle();
		AddToHand(manager.trashPile);
		transform.localScale = transform.localScale * 0.63f;
		cardArt.updateSortingLayer(manager.trashPile.cards.Count);
		leftPile(pile, 0f);
	}

	// The pile shows its next card and checks its bonus.
	void leftPile(HandManager pile, float delay) {
		pile.turnOffSelector();
		if(pile.cards.Count > 0) {
			CardInfo next = pile.cards[pile.cards.Count - 1];
			if(manager.lowMotion) {
				next.revealInstant();
			} else {
				next.revealAfter(delay + 0.2f);
			}
		}
		pile.checkForBonus(delay + 0.3f, !manager.lowMotion);
	}

	public void wiggle(float delay) {
		killWiggle();
		LeanTween.rotateAroundLocal(gameObject, Vector3.forward, 12f, 1f).setEase(LeanTweenType.punch).setDelay(delay);
	}

	public void killWiggle() {
		LeanTween.cancel(gameObject);
		if(!flipping) {
			transform.rotation = faceUp ? Quaternion.identity : Quaternion.Euler(0, 180f, 0);
		}
	}

	void OnMouseDown() {
		// Only the top card of a table pile answers, while the game is ready and not paused.
		if(!manager.gameReady || manager.paused || System.Array.IndexOf(manager.piles, parentHand) < 0) {
			return;
		}
		if(parentHand.cards.Count == 0 || parentHand.cards[parentHand.cards.Count - 1] != this) {
			return;
		}
		if(manager.scoringHand.cards.Contains(this)) {
			parentHand.turnOffSelector();
			manager.removeCardFromHand(this);
		} else {
			Vector3 pos = targetPos;
			pos.z = parentHand.selector.transform.position.z;
			parentHand.selector.transform.position = pos;
			parentHand.selector.gameObject.SetActive(true);
			manager.addCardToHand(this);
		}
	}

	void Update() {
		if(lerpActive) {
			transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 12f);
		}
		if(flipping && Time.time >= flipAt) {
			// Turns from the back (180) to the face (0) about y.
			float t = Mathf.Min(1f, (Time.time - flipAt) / flipLength);
			transform.rotation = Quaternion.Euler(0, 180f * (1f - t), 0);
			if(t >= 1f) {
				flipping = false;
				faceUp = true;
			}
		}
	}
}
