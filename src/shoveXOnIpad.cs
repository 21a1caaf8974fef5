/*
 * On iPad or iPad Retina, shifts the object's local x by shoveAmt once in Awake.
 */
using UnityEngine;

public class shoveXOnIpad : MonoBehaviour {
	
	public float shoveAmt;
	
	void Awake () {
        if (Platforms.platform == Platform.iPad || Platforms.platform == Platform.iPadRetina) {
			transform.localPosition = transform.localPosition.AddXTo (shoveAmt);
        }
	}
}
