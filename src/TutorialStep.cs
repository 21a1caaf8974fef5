/*
 * Shows one tutorial card over a dimming overlay and moves chosen renderers to the
 * TutorialHighlight sorting layer; when dismissed, it hands over to the next step. show pops the
 * card in and sets manager.showingTutorial. doComplete waits out a minimum display time, then
 * calls hide and sends the completion message. hideComplete deactivates everything and sends
 * "show" to nextStep, and only a step with no successor clears the flag.
 */
using UnityEngine;

public class TutorialStep : MonoBehaviour {

	public GameObject content;
	public float hideDelay = 1f;
	public tk2dSprite fadeUp;

	public SiegeManager manager;

	float showTime;
	public GameObject nextStep;

	AudioClip fx_tutorialShow;
	AudioClip fx_tutorialHide;
	AudioSource audio;

	public Renderer[] highlightObjects;
	string[] highlightObjectOldLayers;

	public GameObject onCompleteTarget;
	public string onCompleteMethod;

	void Start () {
		content.transform.localScale = new Vector3(0,0,0);
		fadeUp.gameObject.SetActive(false);
		content.SetActive(false);

		// Looks up the manager by tag and replaces any inspector value; Start must run before
		// show, which needs the audio source and the saved layers.
		manager = GameObject.FindGameObjectWithTag("manager").GetComponent<SiegeManager>();

		audio = this.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		audio.outputAudioMixerGroup = manager.audioGroup;
        fx_tutorialShow = Resources.Load("sounds/tutorialShow") as AudioClip;
        fx_tutorialHide = Resources.Load("sounds/deal2") as AudioClip;

        // Layers are captured once here, and hide restores these values.
        highlightObjectOldLayers = new string[highlightObjects.Length];
        for(int i = 0; i < highlightObjects.Length; i++)
        {
        	highlightObjectOldLayers[i] = highlightObjects[i].sortingLayerName;
        }
	}

	public void show()
	{
		audio.PlayOneShot(fx_tutorialShow);
		showTime = Time.time;
		content.SetActive(true);
		LeanTween.cancel(content);
		LeanTween.scale(content, new Vector3(1,1,1), 1f).setEase(LeanTweenType.easeOutElastic);
		LeanTween.cancel(fadeUp.gameObject);
		LeanTween.value(fadeUp.gameObject, fadeUp.color, new Color(0,0,0,0.4f), 1f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((Color val) => fadeUp.color = val);
		fadeUp.gameObject.SetActive(true);

		manager.showingTutorial = true;

		foreach(Renderer rend in highlightObjects)
		{
			rend.sortingLayerName = "TutorialHighlight";
		}
	}

	void hide()
	{
		audio.PlayOneShot(fx_tutorialHide);
		LeanTween.cancel(content);
		LeanTween.scale(content, new Vector3(0,0,0), 0.25f).setEase(LeanTweenType.easeOutCubic).setOnComplete(hideComplete);
        LeanTween.cancel(fadeUp.gameObject);
       	LeanTween.value(fadeUp.gameObject, fadeUp.color, new Color(0,0,0,0), 0.25f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((Color val) => fadeUp.color = val);

       	if(nextStep == null)
       	{
       		manager.showingTutorial = false;
       	}

       	for(int i = 0; i < highlightObjects.Length; i++)
        {
        	highlightObjects[i].sortingLayerName = highlightObjectOldLayers[i];
        }
	}

	void hideComplete()
	{
		fadeUp.gameObject.SetActive(false);
		content.SetActive(false);

		if(nextStep != null)
		{
			nextStep.SendMessage("show");
		}
	}

	void doComplete()
	{
		// Calls within hideDelay of show are ignored; e.g. with the default 1 s, a call 0.5 s
		// after showing does nothing.
		if(Time.time > showTime + hideDelay)
		{
			hide();

			if(onCompleteTarget != null)
			{
				onCompleteTarget.SendMessage(onCompleteMethod);
			}
		}
	}
}
