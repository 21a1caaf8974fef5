/*
 * Fills a statistics panel for one game mode from locally saved values and, when the player is
 * signed in to Google Play Games, requests the player's rank on three leaderboards. loadStatistics
 * writes the saved values into the text fields, subscribes onLoadScoresSuccess and
 * onLoadScoresFailure to the Prime31 GPGManager events, and sends the requests; hideStatistics
 * removes those subscriptions. The callbacks find the player's own entry and compare its rank with
 * the rank saved from the previous load. They then show the rank with an ordinal suffix from
 * getEndingForNum and a coloured gain or loss. Every saved key ends in modeName, so each mode
 * keeps separate values.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;

public class Statistics : MonoBehaviour {

	/// <summary>
	/// Supplies leaderboard IDs for a mode and category, and maps an ID back to a name for the
	/// callbacks.
	/// </summary>
	public SiegeManager manager;
	/// <summary>
	/// "vegas" and "grit" switch the panel to money figures, and the value is appended to every
	/// saved key, e.g. "highscore_vegas".
	/// </summary>
	public string modeName;
	public TMPro.TextMeshPro tx_score;
	public TMPro.TextMeshPro tx_score_rank;
	public TMPro.TextMeshPro tx_time;
	public TMPro.TextMeshPro tx_time_rank;
	public TMPro.TextMeshPro tx_clears;
	public TMPro.TextMeshPro tx_clears_rank;
	public TMPro.TextMeshPro tx_leastTrashes;
	public TMPro.TextMeshPro tx_totalGames;

	/// <summary>
	/// Reads each shown value from ObscuredPrefs, with a default for keys never saved, and requests
	/// ranks only when signed in; otherwise the rank fields say Google Play is required. Each call
	/// adds another subscription to both events, and each hideStatistics call removes one.
	/// </summary>
	void loadStatistics()
    {
        Prime31.GPGManager.loadScoresSucceededEvent += onLoadScoresSuccess;
        Prime31.GPGManager.loadScoresFailedEvent += onLoadScoresFailure;

        // In the two money modes the three rows read the highscore_, biggestWin_ and lifetimeWins_
        // keys and prefix "$", while the leaderboard categories stay Score, Time and Clears.
        if(modeName == "vegas" || modeName == "grit")
        {
            tx_score.text = "$"+ObscuredPrefs.GetInt("highscore_"+modeName, 0).ToCommaString();
            if(!PlayGameServices.isSignedIn())
            {
                tx_score_rank.text = "rank requires Google Play";
            }
            else
            {
                tx_score_rank.text = "loading";
                PlayGameServices.loadScoresForLeaderboard(manager.getLeaderboardID(modeName, "Score"), GPGLeaderboardTimeScope.AllTime, true, true);
            }

            tx_time.text = "$"+ObscuredPrefs.GetInt("biggestWin_"+modeName, 0).ToCommaString();
            if(!PlayGameServices.isSignedIn())
            {
                tx_time_rank.text = "rank requires Google Play";
            }
            else
            {
                PlayGameServices.loadScoresForLeaderboard(manager.getLeaderboardID(modeName, "Time"), GPGLeaderboardTimeScope.AllTime, true , true);
            }

            tx_clears.text = "$"+ObscuredPrefs.GetInt("lifetimeWins_"+modeName, 0).ToCommaString();
            if(!PlayGameServices.isSignedIn())
            {
                tx_clears_rank.text = "rank requires Google Play";
            }
            else
            {
                tx_clears_rank.text = "loading";
                PlayGameServices.loadScoresForLeaderboard(manager.getLeaderboardID(modeName, "Clears"), GPGLeaderboardTimeScope.AllTime, true , true);
            }
        }
        else
        {
            tx_score.text = ObscuredPrefs.GetInt("highscore_"+modeName, 0)+"";
            if(!PlayGameServices.isSignedIn())
            {
                tx_score_rank.text = "rank requires Google Play";
            }
            else
            {
                tx_score_rank.text = "loading";
                Debug.Log("[Zalmevel] LOOKIN FOR SCORES ON: "+manager.getLeaderboardID(modeName, "Score"));
                PlayGameServices.loadScoresForLeaderboard(manager.getLeaderboardID(modeName, "Score"), GPGLeaderboardTimeScope.AllTime, true, true);
            }
            
            // 999999 is the default for a mode never timed and shows as "n/a"; a stored time is
            // rounded to two decimals, e.g. 12.3456 becomes 1234.56, rounds to 1235 and shows as
            // 12.35.
            float val = ObscuredPrefs.GetFloat("bestTime_"+modeName, 999999);

            if(val == 999999)
            {
                tx_time.text = "n/a";
            }
            else
            {
                val = Mathf.Round(val*100)/100;
                tx_time.text = val+"";
            }
            if(!PlayGameServices.isSignedIn())
            {
                tx_time_rank.text = "rank requires Google Play";
            }
            else
            {
                tx_time_rank.text = "loading";
                PlayGameServices.loadScoresForLeaderboard(manager.getLeaderboardID(modeName, "Time"), GPGLeaderboardTimeScope.AllTime, true , true);
            }

            tx_clears.text = ObscuredPrefs.GetInt("totalClears_"+modeName, 0)+"";
            if(!PlayGameServices.isSignedIn())
            {
                tx_clears_rank.text = "rank requires Google Play";
            }
            else
            {
                tx_clears_rank.text = "loading";
                PlayGameServices.loadScoresForLeaderboard(manager.getLeaderboardID(modeName, "Clears"), GPGLeaderboardTimeScope.AllTime, true , true);
            }
        }

		// 999 is the default when nothing is saved and shows "n/a"; a saved zero gets an
		// exclamation mark, as "0!".
		int leastTrashes = ObscuredPrefs.GetInt("leastTrashes_"+modeName, 999);
		if(leastTrashes == 999)
		{
			tx_leastTrashes.text = "n/a";
		}else if(leastTrashes == 0)
		{
			tx_leastTrashes.text = leastTrashes+"!";
		}
		else
		{
			tx_leastTrashes.text = leastTrashes+"";
		}

		tx_totalGames.text = ObscuredPrefs.GetInt("totalGamesFinished_"+modeName, 0)+"";
	}

	/// <summary>
	/// Once unsubscribed, results that come back after the panel closes no longer write into its
	/// labels.
	/// </summary>
	void hideStatistics()
    {
        Prime31.GPGManager.loadScoresSucceededEvent -= onLoadScoresSuccess;
        Prime31.GPGManager.loadScoresFailedEvent -= onLoadScoresFailure;
    }

	public ExtendedStatistics extendedStats;
	/// <summary>
	/// Hands this panel to the extended view so it can read the same mode.
	/// </summary>
	void openExtendedStats()
	{
		extendedStats.show(this);
	}

    /// <summary>
    /// Handles a single-score result whose category comes from the raw leaderboard ID containing
    /// "Score", "Time" or "Clears", checked in that order; a failed result changes nothing. Unlike
    /// onLoadScoresSuccess it has no upper rank limit and reads a missing saved rank as -1, so a
    /// first rank of 4 gives 4 - (-1) and shows "(+5)".
    /// </summary>
    private void OnPlayerScoreLoaded(GK_PlayerScoreLoadedResult result)
    {
        if (result.IsSucceeded)
        {
            int rank = result.loadedScore.rank;
            if (result.loadedScore.leaderboardId.Contains("Score"))
            {
                if (rank > 0)
                {
                    string changed = string.Empty;
                    int lastRank = ObscuredPrefs.GetInt("Score_LastGCRank_" + modeName, -1);
                    // A smaller rank number is better, so rising from 5th to 3rd shows in green as
                    // "+2"; with no earlier rank (0 or below) the new rank counts as the gain.
                    int change = lastRank > 0 ? lastRank - rank : rank - lastRank;
                    if (change > 0)
                    {
                        // Rich-text tags draw the change at 70% size; a loss writes the minus sign
                        // itself and shows the absolute value, and no change adds nothing.
                        changed = "<size=70%><#94B77B>(+" + change + ")</color>";
                    }
                    else if (change < 0)
                    {
                        changed = "<size=70%><#DA6E54>(-" + (-change) + ")</color>";
                    }
                    // The new rank is saved even when unchanged, so the next load compares against
                    // it.
                    ObscuredPrefs.SetInt("Score_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();

                    tx_score_rank.text = rank + getEndingForNum(rank) + changed + " amongst friends";
                }
                else
                {
                    // A rank of 0 or less is stored as well, so the next positive rank is measured
                    // from it as a full gain.
                    tx_score_rank.text = "not ranked";
                    ObscuredPrefs.SetInt("Score_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();
                }
            }
            else if (result.loadedScore.leaderboardId.Contains("Time"))
            {
                if (rank > 0)
                {
                    string changed = string.Empty;
                    int lastRank = ObscuredPrefs.GetInt("Time_LastGCRank_" + modeName, -1);
                    int change = lastRank > 0 ? lastRank - rank : rank - lastRank;
                    if (change > 0)
                    {
                        changed = "<size=70%><#94B77B>(+" + change + ")</color>";
                    }
                    else if (change < 0)
                    {
                        changed = "<size=70%><#DA6E54>(-" + (-change) + ")</color>";
                    }
                    ObscuredPrefs.SetInt("Time_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();

                    tx_time_rank.text = rank + getEndingForNum(rank) + changed + " amongst friends";
                }
                else
                {
                    tx_time_rank.text = "not ranked";
                    ObscuredPrefs.SetInt("Time_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();
                }
            }
            else if (result.loadedScore.leaderboardId.Contains("Clears"))
            {
                if (rank > 0)
                {
                    string changed = string.Empty;
                    int lastRank = ObscuredPrefs.GetInt("Clears_LastGCRank_" + modeName, -1);
                    int change = lastRank > 0 ? lastRank - rank : rank - lastRank;
                    if (change > 0)
                    {
                        changed = "<size=70%><#94B77B>(+" + change + ")</color>";
                    }
                    else if (change < 0)
                    {
                        changed = "<size=70%><#DA6E54>(-" + (-change) + ")</color>";
                    }
                    ObscuredPrefs.SetInt("Clears_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();

                    tx_clears_rank.text = rank + getEndingForNum(rank) + changed + " amongst friends";
                }
                else
                {
                    tx_clears_rank.text = "not ranked";
                    ObscuredPrefs.SetInt("Clears_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();
                }

            }
        }
    }

    /// <summary>
    /// Receives the batch for one request and takes the category from the manager's name for the
    /// leaderboard, not the raw ID. Only ranks 1 to 99 are displayed; any other rank reads "not
    /// ranked" and still overwrites the saved rank. A missing saved rank reads as 0 here. With a
    /// stored 12 and a new 9, the label becomes "9th", a green "(+3)" and " amongst friends"; a
    /// first rank of 9 shows "(+9)".
    /// </summary>
    private void onLoadScoresSuccess(List<Prime31.GPGScore> scores)
    {
        Debug.Log("[Zalmevel] We got " + scores.Count + " scores");
        foreach (var score in scores)
        {
            Debug.Log("[Zalmevel] Leaderboard " + manager.getLeaderboardNameFromID(score.leaderboardId) + "  " + score.leaderboardId + " rank: " + score.formattedRank + " : " + score.formattedScore);
            // A player-centred window also holds the neighbours; only the player's own entry counts.
            if (score.playerId != PlayGameServices.getLocalPlayerInfo().playerId)
                continue;
            int rank = (int)score.rank;

            string leaderboardName = manager.getLeaderboardNameFromID(score.leaderboardId);
            // Names are tested for "Score", then "Time", then "Clears"; a name matching none
            // leaves every label untouched.
            if (leaderboardName.Contains("Score"))
            {
                if (rank > 0 && rank < 100)
                {
                    string changed = string.Empty;
                    int lastRank = ObscuredPrefs.GetInt("Score_LastGCRank_" + modeName, 0);
                    int change = lastRank > 0 ? lastRank - rank : rank - lastRank;
                    if (change > 0)
                    {
                        changed = "<size=70%><#94B77B>(+" + change + ")</color>";
                    }
                    else if (change < 0)
                    {
                        changed = "<size=70%><#DA6E54>(-" + (-change) + ")</color>";
                    }
                    ObscuredPrefs.SetInt("Score_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();

                    tx_score_rank.text = rank + getEndingForNum(rank) + changed + " amongst friends";
                }
                else
                {
                    tx_score_rank.text = "not ranked";
                    ObscuredPrefs.SetInt("Score_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();
                }
            }
            else if (leaderboardName.Contains("Time"))
            {
                if (rank > 0 && rank < 100)
                {
                    string changed = string.Empty;
                    int lastRank = ObscuredPrefs.GetInt("Time_LastGCRank_" + modeName, 0);
                    int change = lastRank > 0 ? lastRank - rank : rank - lastRank;
                    if (change > 0)
                    {
                        changed = "<size=70%><#94B77B>(+" + change + ")</color>";
                    }
                    else if (change < 0)
                    {
                        changed = "<size=70%><#DA6E54>(-" + (-change) + ")</color>";
                    }
                    ObscuredPrefs.SetInt("Time_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();

                    tx_time_rank.text = rank + getEndingForNum(rank) + changed + " amongst friends";
                }
                else
                {
                    tx_time_rank.text = "not ranked";
                    ObscuredPrefs.SetInt("Time_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();
                }
            }
            else if (leaderboardName.Contains("Clears"))
            {
                if (rank > 0 && rank < 100)
                {
                    string changed = string.Empty;
                    int lastRank = ObscuredPrefs.GetInt("Clears_LastGCRank_" + modeName, 0);
                    int change = lastRank > 0 ? lastRank - rank : rank - lastRank;
                    if (change > 0)
                    {
                        changed = "<size=70%><#94B77B>(+" + change + ")</color>";
                    }
                    else if (change < 0)
                    {
                        changed = "<size=70%><#DA6E54>(-" + (-change) + ")</color>";
                    }
                    ObscuredPrefs.SetInt("Clears_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();

                    tx_clears_rank.text = rank + getEndingForNum(rank) + changed + " amongst friends";
                }
                else
                {
                    tx_clears_rank.text = "not ranked";
                    ObscuredPrefs.SetInt("Clears_LastGCRank_" + modeName, rank);
                    ObscuredPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Routes the error to one rank label by leaderboard name; any name containing neither "Score"
    /// nor "Time" lands on the clears label.
    /// </summary>
    private void onLoadScoresFailure(string leaderboardId, string error)
    {
        Debug.Log("[Zalmevel] Could not load leaderboard " + leaderboardId + ": " + error);
        string leaderboardName = manager.getLeaderboardNameFromID(leaderboardId);
        TMPro.TextMeshPro rankText = leaderboardName.Contains("Score") ? tx_score_rank : leaderboardName.Contains("Time") ? tx_time_rank : tx_clears_rank;
        rankText.text = "rank unavailable";
    }

    /// <summary>
    /// Returns the English ordinal suffix: 11, 12 and 13 take "th", and other numbers follow their
    /// last digit. For example, 22 gives 22 - 20 = 2 and "nd", 43 gives "rd", and 0 or 10 give
    /// "th".
    /// </summary>
    string getEndingForNum(int num)
	{
		if(num == 11 || num == 12 || num == 13)
		{
			return "th";
		}else{
			int lastDigit;
			if(num < 10)
			{
				lastDigit = num;
			}else{
				lastDigit = num - Mathf.FloorToInt(num/10)*10;
			}
			if(lastDigit == 1)
			{
				return "st";
			}
			else if(lastDigit == 2)
			{
				return "nd";
			}else if(lastDigit == 3)
			{
				return "rd";
			}else{
				return "th";
			}
		}
	}
}
