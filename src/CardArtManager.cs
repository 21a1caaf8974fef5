/*
 * Configures the sprites that make up one card: suit icons, numbers, front and back backings and
 * the back pattern. setupSprite chooses the art, updateSortingLayer stacks the pieces and
 * setNightMode swaps the backings.
 */
using UnityEngine;

public class CardArtManager : MonoBehaviour {
	public tk2dSprite backPattern;
	public tk2dSprite backBacking;
	public tk2dSprite frontBacking;
	
	public tk2dSprite bigSuit;
	public tk2dSprite miniSuit;
	public tk2dSprite miniNumber;
	public tk2dSprite number;

	public int layer;

	public void updateSortingLayer (int layer) {
		// Backings sit at layer and all decorations at layer+1, so cards whose orders differ by
		// only one can have their pieces interleave.
		backPattern.SortingOrder = layer+1;
		backBacking.SortingOrder = layer;
		frontBacking.SortingOrder = layer;
		
		bigSuit.SortingOrder = layer+1;
		miniSuit.SortingOrder = layer+1;
		miniNumber.SortingOrder = layer+1;
		number.SortingOrder = layer+1;

		this.layer = layer;
	}

	public void showMiniSuit () {
		//For cribbage mode etc
		miniSuit.GetComponent<MeshRenderer>().enabled = true;
		miniNumber.GetComponent<MeshRenderer>().enabled = true;
	}

	public void changeBackgroundPattern(int pattern) {
		backPattern.SetSprite (backPattern.GetSpriteIdByName("cardBack"+pattern));
	}


	
	public void setNightMode (bool nightMode) {

		int spriteKey = -1;
		if(nightMode) {
			spriteKey = frontBacking.GetSpriteIdByName("cardFrontNight");
		} else {
			spriteKey = frontBacking.GetSpriteIdByName("cardFront");
		}
		
		frontBacking.SetSprite(spriteKey);
		backBacking.SetSprite(spriteKey);
	}

	public void setupSprite (int suit, int value, int backPattern) {
		// Suits 0 to 3 map to fixed sprite indices; any other suit leaves the previous suit art in
		// place.
		if(suit==0) {
			bigSuit.SetSprite(2);
			miniSuit.SetSprite(2);
		} else if (suit==1) {
			bigSuit.SetSprite(0);
			miniSuit.SetSprite(0);
		} else if (suit==2) {
			bigSuit.SetSprite(8);
			miniSuit.SetSprite(8);
		} else if (suit==3) {
			bigSuit.SetSprite(3);
			miniSuit.SetSprite(3);
		}
		
		// Value 14 reuses the n1 sprite, and the mini number copies whatever sprite the big number
		// resolved to.
		if(value==14) {
			number.SetSprite(number.GetSpriteIdByName("n"+1));
		} else {
			number.SetSprite(number.GetSpriteIdByName("n"+value));
		}
		miniNumber.SetSprite(number.spriteId);
		
		changeBackgroundPattern(backPattern);
	}
}
