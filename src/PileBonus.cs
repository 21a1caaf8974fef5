using UnityEngine;

/// <summary>
/// The row bonus label of a pile ("+50"). It flies to scoreLocation when the pile is cleared.
/// </summary>
public class PileBonus : MonoBehaviour {
	public Transform scoreLocation;
	public GameObject label;

	Vector3 home;
	bool homeSet;

	void setHome() {
		if(!homeSet) {
			home = label.transform.localPosition;
			homeSet = true;
		}
	}

	void trigger() {
		setHome();
		LeanTween.cancel(label);
		label.SetActive(true);
		LeanTween.move(label, scoreLocation.position, 0.8f).setDelay(0.15f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => label.SetActive(false));
	}

	void hide() {
		setHome();
		LeanTween.cancel(label);
		label.SetActive(false);
	}

	void resetFlyaways() {
		setHome();
		LeanTween.cancel(label);
		label.transform.localPosition = home;
		label.SetActive(true);
	}
}
