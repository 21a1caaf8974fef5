using UnityEngine;

public class UnlockManager : MonoBehaviour {

	// Nothing in the game says what is unlocked here; the paid flag "gameStarted" stays as saved.
	public void init() {
	}
}
