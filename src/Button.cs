/*
 * Forwards a click to a target object as a named message. When behaveLikeButton is set, it also
 * plays a sound and briefly scales up by 5% while pressed.
 */
using UnityEngine;

public class Button : MonoBehaviour {
	
	public GameObject target;
	public string method;
	
	AudioSource audio;
	AudioClip downSound;
	
	public bool enabled = true;
	
	Vector3 nativeScale;
	
	public bool behaveLikeButton = true;

	// Use this for initialization
	void Start () {
		audio = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		audio.outputAudioMixerGroup = GameObject.FindGameObjectWithTag("manager").GetComponent<SiegeManager>().audioGroup;
		
		downSound = Resources.Load ("Sounds/deal2") as AudioClip;
		
		nativeScale = transform.localScale;
	}
	
	/// <summary>
	/// Unity fires this only when the press and release land on the same collider, so dragging off
	/// cancels the click.
	/// </summary>
	void OnMouseUpAsButton() {
		if(enabled) {
			target.SendMessage(method);
			
			if(behaveLikeButton) {
				audio.PlayOneShot(downSound,1);
			}
		}
	}
	
	void OnMouseDown() {
		if(enabled && behaveLikeButton) {
			// Cancelling first stops an unfinished release tween from fighting the press tween.
			LeanTween.cancel(gameObject);
			LeanTween.scale(gameObject,nativeScale*1.05f,0.1f).setEase(LeanTweenType.easeInOutCubic);
		}
	}
	
	void OnMouseUp() {
		if(enabled && behaveLikeButton) {
			LeanTween.scale(gameObject,nativeScale,0.1f).setEase(LeanTweenType.easeInOutCubic);
		}
	}
	
}
