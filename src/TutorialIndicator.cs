/*
 * Bobs a tutorial marker up and down in an endless LeanTween loop, and can pop it in, hide it or
 * pulse it.
 */
using UnityEngine;

public class TutorialIndicator : MonoBehaviour {

	/// <summary>
	/// Shares its name with MonoBehaviour.enabled and hides it, so setting this field does not stop
	/// the component.
	/// </summary>
	public bool enabled;
	public tk2dSprite sprite;
    public UnityEngine.MeshRenderer renderer;
	public AnimationCurve curve;

	float initialY;

	// Use this for initialization
	void Start () {
		initialY = this.transform.localPosition.y;
		if(enabled)
		{
			wiggle();
		}else{
			renderer.enabled = false;
			sprite.enabled = false;
		}
	}

	public void setActive(bool active, float delay = 0)
	{
		enabled = active;
		if(enabled)
		{
			this.transform.localScale = new Vector3(0,0,0);
			renderer.enabled = true;
            sprite.enabled = true;
			// wiggle cancels every tween on this object, so it must run before the scale-in tween,
			// or that tween would be cancelled.
			wiggle();
			LeanTween.scale(this.gameObject, new Vector3(1,1,1), 0.3f).setEase(LeanTweenType.easeOutCirc).setDelay(delay);
		}else{
			this.transform.localScale = new Vector3(1,1,1);
            renderer.enabled = false;
            sprite.enabled = false;
			killWiggle();
		}
	}

	public void killWiggle()
	{
		// Cancels every tween here, including scale-in and pulse, then puts the marker back at its
		// start height.
		LeanTween.cancel(this.gameObject);
		this.transform.localPosition = this.transform.localPosition.MoveYTo(initialY);
	}

	public void wiggle( int delay = 0)
	{
		killWiggle();
		// Loops through wiggleAgain until killWiggle cancels it.
		LeanTween.moveLocalY(this.gameObject, initialY+0.05f, 2f).setDelay(delay).setEase(curve).setOnComplete(wiggleAgain);
	}

	void wiggleAgain()
	{
		LeanTween.moveLocalY(this.gameObject, initialY+0.05f, 2f).setEase(curve).setOnComplete(wiggleAgain);
	}

	public void pulse()
	{
		LeanTween.scale(this.gameObject, this.gameObject.transform.localScale*0.4f, 1.8f).setEase(LeanTweenType.punch).setDelay(1f);
	}

}
