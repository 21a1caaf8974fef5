using UnityEngine;
using TMPro;

/// <summary>
/// The cash-in button: slides in when given a text or colour, out past the screen's right edge
/// when hidden. A tap while enabled cashes in the selected cards.
/// </summary>
public class MovableButton : MonoBehaviour {
	public TextMeshPro text;
	public tk2dSprite background;

	SiegeManager manager;
	const float outOffset = 3f;
	float inX;
	bool inXSet;
	bool shown = true;

	void Start() {
		manager = GameObject.FindGameObjectWithTag("manager").GetComponent<SiegeManager>();
	}

	public void setText(string newText) {
		text.text = newText;
		show();
	}

	public void setColor(Color color) {
		background.color = color;
		show();
	}

	public void hide() {
		enabled = false;
		move(false);
	}

	void show() {
		enabled = true;
		move(true);
	}

	void move(bool toIn) {
		if(!inXSet) {
			inX = transform.localPosition.x;
			inXSet = true;
		}
		if(shown != toIn) {
			shown = toIn;
			LeanTween.cancel(gameObject);
			LeanTween.moveLocalX(gameObject, toIn ? inX : inX + outOffset, 0.25f).setEase(LeanTweenType.easeOutCirc);
		}
	}

	void OnMouseUpAsButton() {
		if(enabled) {
			manager.cashIn();
		}
	}
}
