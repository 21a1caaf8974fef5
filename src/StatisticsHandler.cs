/*
 * Slides a statistics panel open and shut, pushing one set of objects down out of its way and
 * returning another set to rest. Update records each object's rest height once, after platform
 * adjustments. openStatistics and closeStatistics tween between those heights with LeanTween and
 * send the panel the loadStatistics or hideStatistics message.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatisticsHandler : MonoBehaviour {

	public List<GameObject> nonShoveObjects;
	/// <summary>
	/// Heights sit in lists indexed like shoveObjects and nonShoveObjects, so those lists must keep
	/// their order and size after setup.
	/// </summary>
	List<float> nonshovedPosition;
	public List<GameObject> shoveObjects;
	List<float> unshovedPosition;
	List<float> shovedPosition;

	public GameObject statistics;

	public bool open;
	public bool setup;

	public float shoveAmmount = -2f;

	void Start () {
		setup = false;

		unshovedPosition = new List<float>();
		shovedPosition = new List<float>();
		nonshovedPosition = new List<float>();
	}

	void Update () {
		// Runs on the first frame, or again whenever setup is cleared; platform specifics are
		// applied first, so the recorded heights reflect the adjusted layout.
		if(!setup)
		{
			open = false;
			unshovedPosition.Clear();
			shovedPosition.Clear();
			nonshovedPosition.Clear();

			foreach(GameObject shoveObject in shoveObjects)
			{
				PlatformSpecifics spec = shoveObject.GetComponent<PlatformSpecifics>();
				if(spec != null)
				{
					spec.Init();
					spec.ApplySpecifics(Platforms.platform);
				}

				unshovedPosition.Add(shoveObject.transform.localPosition.y);
				shovedPosition.Add(shoveObject.transform.localPosition.y + shoveAmmount);
			}
			foreach(GameObject nonShoveObject in nonShoveObjects)
			{
				nonshovedPosition.Add(nonShoveObject.transform.localPosition.y);
			}

			setup = true;
		}
	}

	public void openStatistics()
	{
		if(!open)
		{
			open = true;
			// A hidden panel is snapped to its closed pose, y 0 with 0.7 vertical scale, so the
			// opening tween starts from there.
			if(!statistics.activeSelf)
			{
				statistics.transform.localPosition = statistics.transform.localPosition.MoveYTo(0);
				statistics.transform.localScale = statistics.transform.localScale.MoveYTo(0.7f);
			}

			for(int i = 0; i < nonShoveObjects.Count; i++)
			{
				GameObject perm = nonShoveObjects[i];
				LeanTween.cancel(perm);

				if(perm.activeSelf && perm.name != "True Grit Unlock" && perm.name != "Vegas Unlock")
				{
					perm.SendMessage("closeStatistics");
				}

				if(perm.transform.localPosition.y != nonshovedPosition[i])
				{
					LeanTween.cancel(perm);
					LeanTween.moveLocalY(perm, nonshovedPosition[i], 0.3f).setEase(LeanTweenType.easeOutCirc);
				}
			}
			for(int i = 0; i < shoveObjects.Count; i++)
			{
				GameObject shove = shoveObjects[i];
				LeanTween.cancel(shove);
				// With the default shoveAmmount of -2, each object ends 2 units below its recorded
				// height.
				LeanTween.moveLocalY(shove, shovedPosition[i], 0.3f).setEase(LeanTweenType.easeOutCirc);
				if(shove.activeSelf && shove.name != "True Grit Unlock" && shove.name != "Vegas Unlock")
				{
					shove.SendMessage("closeStatistics");
				}
			}

			// Cancelling also drops a pending deactivateStats from a close still in progress, so a
			// quick reopen does not switch the panel off.
			LeanTween.cancel(statistics);
			LeanTween.scaleY(statistics, 1, 0.3f).setEase(LeanTweenType.easeOutCirc);
			LeanTween.moveLocalY(statistics, -1.72f, 0.3f).setEase(LeanTweenType.easeOutCirc);
			statistics.SetActive(true);
			statistics.SendMessage("loadStatistics");
		}else{
			closeStatistics();
		}
	}

	public void refreshStatistics()
	{
		statistics.SendMessage("loadStatistics");
	}

	public void closeStatistics()
	{
		if(open)
		{
			if(statistics.activeSelf)
			{
				statistics.SendMessage("hideStatistics");
			}
			
			open = false;
			for(int i = 0; i < shoveObjects.Count; i++)
			{
				GameObject shove = shoveObjects[i];
				LeanTween.moveLocalY(shove, unshovedPosition[i], 0.3f).setEase(LeanTweenType.easeOutCirc);
			}

			LeanTween.scaleY(statistics, 0.7f, 0.3f).setEase(LeanTweenType.easeOutCirc);
			// The panel is deactivated only when the move back finishes; nonShoveObjects stay
			// where they are.
			LeanTween.moveLocalY(statistics, 0, 0.3f).setEase(LeanTweenType.easeOutCirc).setOnComplete(deactivateStats);
		}
	}

	void deactivateStats()
	{
		statistics.SetActive(false);
	}

}
