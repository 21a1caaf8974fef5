/*
 * Pauses the game and slides the pause menu up from hiddenY to 0. On hide it unpauses at once and
 * slides the menu down, deactivating it when the slide ends.
 */
using UnityEngine;

public class PauseMenuManager : MonoBehaviour {

	public GameObject menu;
	// Local y of the menu when out of sight; shown it rests at y 0.
	public float hiddenY = -12f;

	SiegeManager manager;

	SiegeManager getManager() {
		if(manager == null) {
			manager = GameObject.FindGameObjectWithTag("manager").GetComponent<SiegeManager>();
		}
		return manager;
	}

	public void show() {
		getManager().pauseGame();
		LeanTween.cancel(menu);
		menu.SetActive(true);
		// Each show starts from hiddenY, so a show during a hide slide still rises from below.
		menu.transform.localPosition = menu.transform.localPosition.MoveYTo(hiddenY);
		LeanTween.moveLocalY(menu, 0f, 0.4f).setEase(LeanTweenType.easeOutCirc);
	}

	public void hide() {
		LeanTween.cancel(menu);
		// The game unpauses as the slide starts, not when hideComplete runs.
		LeanTween.moveLocalY(menu, hiddenY, 0.3f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(hideComplete);
		getManager().unpauseGame();
	}

	public void hideComplete() {
		LeanTween.cancel(menu);
		menu.transform.localPosition = menu.transform.localPosition.MoveYTo(hiddenY);
		menu.SetActive(false);
	}
}
