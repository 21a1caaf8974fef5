using UnityEngine;
using TMPro;

/// <summary>
/// The cash-in button: slides in when given a text or colour, out when hidden. A tap while
/// enabled cashes in the selected cards.
/// </summary>
public class MovableButton : MonoBehaviour {
	public TextMeshPro text;
	public tk2dSprite background;

	SiegeManager manager;
	const float outOffset = -3f;
	float inY;
	bool inYSet;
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
		if(!inYSet) {
			inY = transform.localPosition.y;
			inYSet = true;
		}
		if(shown != toIn) {
			shown = toIn;
			LeanTween.cancel(gameObject);
			LeanTween.moveLocalY(gameObject, toIn ? inY : inY + outOffset, 0.25f).setEase(LeanTweenType.easeOutCirc);
		}
	}

	void OnMouseUpAsButton() {
		if(enabled) {
			manager.cashIn();
		}
	}
}
