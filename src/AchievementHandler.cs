/*
 * Keeps the named achievements, each earned flag stored in ObscuredPrefs under achievement_ plus
 * its name, and shows them as a checklist with a count. load fills the array once from the fixed
 * names and runs from Start, achieve and show, so achieve works even before Start. A new
 * achievement is saved, shown as a notice and sent to the manager's cloud handler. Notices play
 * one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementHandler : MonoBehaviour {

	// Every name the game passes to achieve(), in a fixed order (the cloud copy is kept by index).
	static readonly string[] names = {
		"BOLD", "FOOLISH", "UP", "DOUBLER", "HIGHROLLER", "HIGHESTROLLER", "MONEY", "MONEYMONEY",
		"MONEYMONEYMONEY", "MONEYMONEYMONEYMONNAAYY", "BUMMER", "GREAT", "GREATER", "GREATEST",
		"BRIGHT", "GIFTED", "EXCEPTIONAL", "GENIUS", "INTERESTED", "COMMITTED", "OBSESSED", "LUCKY",
		"WASTEFUL", "REALLYWASTEFUL", "RIDICULOUSLYWASTEFUL", "UNBELIEVABLYWASTEFUL", "JINX",
		"FINALLY", "CLEAN", "IMMACULATE", "SPOTLESS", "ENVIRONMENTALIST", "SPEEDY", "LIGHTSPEEDY",
		"CHEATER", "FLATLAND", "FASHIONABLE", "ORDERLY", "PINWHEEL_1", "PINWHEEL_2"
	};

	public Achievement[] achievements;

	public GameObject list;
	public TextMeshPro listText;
	public TextMeshPro countText;
	public TextMeshPro notice;
	public float noticeTime = 3f;

	public bool showingList;

	SiegeManager manager;
	List<string> notices = new List<string>();

	void Start() {
		load();
		list.SetActive(false);
		// A notice queued by an achieve call before Start keeps the notice text visible.
		if(notices.Count == 0) {
			notice.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing once the array is filled, whether by an earlier call or from outside. Otherwise
	/// a stored 1 counts as achieved, and any other value, or no key, as not.
	/// </summary>
	void load() {
		if(achievements != null && achievements.Length > 0) {
			return;
		}
		achievements = new Achievement[names.Length];
		for(int i = 0; i < names.Length; i++) {
			achievements[i] = new Achievement();
			achievements[i].appleID = names[i];
			achievements[i].achieved = ObscuredPrefs.GetInt("achievement_" + names[i], 0) == 1;
		}
		updateNumComplete();
	}

	public void achieve(string appleID) {
		load();
		Achievement a = System.Array.Find(achievements, x => x.appleID == appleID);
		if(a == null) {
			Debug.LogWarning("unknown achievement " + appleID);
			return;
		}
		// An achievement that is already earned gets no save, notice or cloud call.
		if(a.achieved) {
			return;
		}
		a.achieved = true;
		ObscuredPrefs.SetInt("achievement_" + appleID, 1);
		ObscuredPrefs.Save();
		updateNumComplete();
		showNotice("Achievement: " + appleID);
		// The manager is looked up by its tag on the first new achievement and then kept.
		if(manager == null) {
			manager = GameObject.FindGameObjectWithTag("manager").GetComponent<SiegeManager>();
		}
		manager.cloudDataManager.saveAchievements();
	}

	public void updateNumComplete() {
		int n = 0;
		string lines = "";
		foreach(Achievement a in achievements) {
			if(a.achieved) {
				n++;
			}
			lines += (lines == "" ? "" : "\n") + (a.achieved ? "[x] " : "[ ] ") + a.appleID;
		}
		// With the array from load, three earned gives 3/40.
		countText.text = n + "/" + achievements.Length;
		listText.text = lines;
	}

	public void show() {
		load();
		updateNumComplete();
		list.SetActive(true);
		showingList = true;
	}

	public void hide() {
		list.SetActive(false);
		showingList = false;
	}

	public void showUnlockedVegas() { showNotice("Vegas Mode Unlocked!"); }
	public void showUnlockedGrit() { showNotice("True Grit Unlocked!"); }
	public void show500Bet() { showNotice("$500 Bets Unlocked!"); }
	public void show1000Bet() { showNotice("$1,000 Bets Unlocked!"); }
	public void show10000Bet() { showNotice("$10,000 Bets Unlocked!"); }
	public void show25000Bet() { showNotice("$25,000 Bets Unlocked!"); }
	public void show50000Bet() { showNotice("$50,000 Bets Unlocked!"); }
	public void show100000Bet() { showNotice("$100,000 Bets Unlocked!"); }

	// Notices queue up; each line shows for noticeTime seconds.
	void showNotice(string line) {
		notices.Add(line);
		// Only a line that finds the queue empty starts the coroutine, and the running one picks
		// up later lines: two queued together show 3 seconds each, then the notice hides at 6.
		if(notices.Count == 1) {
			StartCoroutine(showNotices());
		}
	}

	IEnumerator showNotices() {
		while(notices.Count > 0) {
			notice.text = notices[0];
			notice.gameObject.SetActive(true);
			yield return new WaitForSeconds(noticeTime);
			// The head is removed only after its wait, so the queue stays non-empty while a line
			// shows, and showNotice starts no second coroutine.
			notices.RemoveAt(0);
		}
		notice.gameObject.SetActive(false);
	}
}
