using UnityEngine;
using System.Collections.Generic;

// Cards drifting down the menu's background, made from the card prefab (CardArtManager).
public class FallingCardManager : MonoBehaviour {

	public GameObject cardPrefab;
	public int numCards = 5;
	public float top = 7f;
	public float bottom = -7f;
	public float width = 3f;
	public float speed = 1.5f;

	public bool paused;

	List<CardArtManager> cards;
	SiegeManager manager;
	bool nightMode;
	// Its own generator, so the falling cards never shift the seeded deal.
	System.Random rng = new System.Random(7);

	float randomX() {
		return (float)(rng.NextDouble() * 2 - 1) * width;
	}

	void makeCards() {
		if(cards != null) {
			return;
		}
		manager = GameObject.FindGameObjectWithTag("manager").GetComponent<SiegeManager>();
		cards = new List<CardArtManager>();
		for(int i = 0; i < numCards; i++) {
			GameObject go = (GameObject)Instantiate(cardPrefab, transform);
			go.name = "FallingCard " + i;
			go.SetActive(true);
			go.transform.localPosition = new Vector3(randomX(), top + (bottom - top) * i / numCards, 0f);
			CardArtManager art = go.GetComponent<CardArtManager>();
			art.setupSprite(rng.Next(4), rng.Next(2, 15), (int)manager.cardBGPattern);
			art.setNightMode(nightMode);
			cards.Add(art);
		}
	}

	void Update() {
		makeCards();
		if(paused) {
			return;
		}
		foreach(CardArtManager c in cards) {
			Vector3 p = c.transform.localPosition;
			p.y -= speed * Time.deltaTime;
			if(p.y < bottom) {
				p.y = top;
				p.x = randomX();
			}
			c.transform.localPosition = p;
		}
	}

	public void setNightMode(bool isOn) {
		nightMode = isOn;
		makeCards();
		foreach(CardArtManager c in cards) {
			c.setNightMode(isOn);
		}
	}

	public void changeBackgrounds() {
		makeCards();
		foreach(CardArtManager c in cards) {
			c.changeBackgroundPattern((int)manager.cardBGPattern);
		}
	}

	public void pause() {
		paused = true;
	}

	// Low Motion keeps them still, since moveCameraUp unpauses on every return to the menu.
	public void unpause() {
		paused = manager.lowMotion;
	}
}
