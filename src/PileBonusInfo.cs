/*
 * Slides the panel between its shown x and 6 units to the right of it. Each call cancels the
 * running tween first, so the last call wins.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// One pile's bonus in the bet window: slides in and out after animationDelay.
/// </summary>
public class PileBonusInfo : MonoBehaviour {
	public TextMeshPro text;
	public float animationDelay;

	const float outOffset = 6f;
	float inX;
	bool inXSet;

	/// <summary>
	/// Captures x on the first call only, so the panel must be at its shown place by then, since
	/// every later move is relative to it.
	/// </summary>
	void setHome() {
		if(!inXSet) {
			inX = transform.localPosition.x;
			inXSet = true;
		}
	}

	public void moveIn() {
		setHome();
		LeanTween.cancel(gameObject);
		LeanTween.moveLocalX(gameObject, inX, 0.3f).setDelay(animationDelay).setEase(LeanTweenType.easeOutCirc);
	}

	public void moveOut() {
		setHome();
		LeanTween.cancel(gameObject);
		LeanTween.moveLocalX(gameObject, inX + outOffset, 0.3f).setDelay(animationDelay).setEase(LeanTweenType.easeOutCirc);
	}

	/// <summary>
	/// Skips both the delay and the tween.
	/// </summary>
	public void hideImmediately() {
		setHome();
		LeanTween.cancel(gameObject);
		Vector3 pos = transform.localPosition;
		pos.x = inX + outOffset;
		transform.localPosition = pos;
	}

	public void swapText(string newText) {
		text.text = newText;
	}
}
