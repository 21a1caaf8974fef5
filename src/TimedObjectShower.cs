/*
 * Reveals a list of TimedObject items one step per delay and plays a sound for each step. An item
 * can take up to three steps: activation, then its extra object, then a message to its target. Its
 * flags are cleared as they are used, so these extras happen once per item. show starts the
 * sequence, advance skips the wait, pause freezes it and hide turns everything off.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimedObjectShower : MonoBehaviour {
	
	public List<TimedObject> objects;
	public float delay = 1f;
	public AudioSource audio;
	public AudioClip defaultShowSound;
	public GameObject advanceButton;

	bool showing;
	bool paused;
	float lastShowTime;
	float pauseOffset;
	int lastShownIndex;

	void Start()
	{
		hide();
	}

	public void advance()
	{
		// Backdates the last step by a full delay, so the next Update after this frame takes the
		// next step.
		lastShowTime = Time.time - delay;
	}

	void Update () {
		if(showing && !paused && Time.time > lastShowTime + delay && lastShownIndex < objects.Count)
		{
			if(objects[lastShownIndex].gameObject.activeSelf)
			{
				if(objects[lastShownIndex].showAuxObject)
				{
					if(objects[lastShownIndex].auxShowSound != null)
					{
						audio.PlayOneShot(objects[lastShownIndex].auxShowSound);
					}else{
						audio.PlayOneShot(defaultShowSound);
					}
					objects[lastShownIndex].auxObject.gameObject.SetActive(true);
					objects[lastShownIndex].showAuxObject = false;

					if(!objects[lastShownIndex].doAuxFunction)
					{
						lastShownIndex++;
					}
				}else if(objects[lastShownIndex].doAuxFunction){
					objects[lastShownIndex].doAuxFunction = false;

					if(objects[lastShownIndex].auxFunctionSound != null)
					{
						audio.PlayOneShot(objects[lastShownIndex].auxFunctionSound);
					}else if(objects[lastShownIndex].auxShowSound != null)
					{
						audio.PlayOneShot(objects[lastShownIndex].auxShowSound);
					}else{
						audio.PlayOneShot(defaultShowSound);
					}

					objects[lastShownIndex].auxFunctionTarget.SendMessage(objects[lastShownIndex].auxFunction);


					lastShownIndex++;
				}else{
					lastShownIndex++;
				}
			}else{
				objects[lastShownIndex].gameObject.SetActive(true);
				objects[lastShownIndex].adjustShareImage();

				if(objects[lastShownIndex].showSound != null)
				{
					audio.PlayOneShot(objects[lastShownIndex].showSound);
				}else{
					audio.PlayOneShot(defaultShowSound);
				}

				// The index stays on this item while extras remain, so the following ticks handle
				// them.
				if(!objects[lastShownIndex].showAuxObject && !objects[lastShownIndex].doAuxFunction)
				{
					lastShownIndex++;
				}
			}
			lastShowTime = Time.time;

			bool show = true;
			if(lastShownIndex < objects.Count){
				show = objects[lastShownIndex].showThis;
			}

			// Items with showThis false are skipped after each step; because the check runs only
			// after a step, the first item is shown whatever its flag.
			while(lastShownIndex < objects.Count && !show )
			{
				if(!objects[lastShownIndex].showThis)
				{
					lastShownIndex++;
				}else{
					show = objects[lastShownIndex].showThis;
				}
			}
		}
	}

	public void show()
	{
		advanceButton.SetActive(true);
		showing = true;
		paused = false;
		lastShowTime = Time.time;
		lastShownIndex = 0;
	}

	public void hide()
	{
		advanceButton.SetActive(false);
		showing = false;
		foreach(TimedObject elem in objects)
		{
			elem.gameObject.SetActive(false);
			if(elem.auxObject != null)
			{
				elem.auxObject.gameObject.SetActive(false);
			}
		}
	}

	public void pause(bool paused)
	{
		if(!this.paused && paused)
		{
			this.paused = paused;
			// Saves how far into the current wait the pause began, and unpausing backdates
			// lastShowTime by that much; e.g. a pause 0.4 s into a 1 s delay resumes with 0.6 s
			// left.
			pauseOffset = Time.time - lastShowTime;
		}else if(this.paused && !paused){
			lastShowTime = Time.time - pauseOffset;
			this.paused = paused;
		}
	}
}
