using UnityEngine;

public class GameOverManager : MonoBehaviour {

	public GameObject screen;
	// Must sit on an object active from the first frame: its Start hides everything once.
	public TimedObjectShower shower;

	public bool gameover;

	public void doGameOver() {
		gameover = true;
		screen.SetActive(true);
		shower.show();
	}

	public void hide() {
		gameover = false;
		shower.hide();
		screen.SetActive(false);
	}
}
