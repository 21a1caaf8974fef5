/*
 * Holds the per-item settings that TimedObjectShower reads: sounds, an optional extra object to
 * reveal, an optional message to send, and whether the item is shown at all.
 */
using UnityEngine;

public class TimedObject : MonoBehaviour {

	public AudioClip showSound;

	public bool showAuxObject;
	public TimedObject auxObject;
	public AudioClip auxShowSound;

	public AudioClip auxFunctionSound;
	public GameObject auxFunctionTarget;
	public string auxFunction;
	public bool doAuxFunction;

	public GameObject shareImage;

	public bool showThis = true;

	public void adjustShareImage()
	{
	}
}
