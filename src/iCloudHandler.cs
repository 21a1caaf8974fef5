/*
 * Syncs per-mode stats, vegas/grit savings and achievement flags between local ObscuredPrefs and
 * iCloud key-value data. Start subscribes to the init and data callbacks and starts iCloud; a
 * successful init sets inited and requests eight keys. Each non-empty reply is merged into local
 * prefs field by field, and the merged local state is then uploaded under the same key, so the
 * cloud copy carries what both sides had. For an empty mode key the local state is uploaded
 * instead. The save methods do nothing until inited is true, and the three serializable classes
 * are the payloads passed through PlayerPrefsSerializer.
 */
using UnityEngine;

using System.IO;

/// <summary>
/// Payload for one mode key; for "vegas" and "grit", bestTime carries the biggest win and
/// lifetimeClears the lifetime wins, as saveMode fills them.
/// </summary>
[System.Serializable]
public class ModeData{
    public int bestScore, lifetimeClears, totalGames;
    public float bestTime;

    // statistics
    public int leastTurns, leastTrashes;

    // best saves
    public int nPair, n3Str, n15, n3Kind, n5Str, nFull, nFlush, n4Kind, nStrFlush;
}

/// <summary>
/// A mode's savings total plus the local save tick stamp used to decide which side is newer.
/// </summary>
[System.Serializable]
public class VegasModeData {
	public int totalSavings;
    public long lastSaveTicks;
}
/// <summary>
/// One achieved flag per index of achievementsManager.achievements, so merging relies on both sides
/// keeping the same order.
/// </summary>
[System.Serializable]
public class AchievementData {
    public bool[] storedAchievements;
}

public class iCloudHandler : MonoBehaviour
{
	public AchievementHandler achievementsManager;
	public SiegeManager manager;
	
    void Start ()
    {
        // Saves called before the init callback succeeds are skipped while this is false.
        inited = false;
        // Handlers are attached before init() so its result and the replies it leads to reach this
        // component.
        iCloudManager.OnCloundInitAction += OnCloundInitAction;
        iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedAction;

        iCloudManager.Instance.init();
    }
	
	
	/// <summary>
	/// Uploads a snapshot of every achieved flag under "Achievements"; skipped before init or when
	/// the array is null, though the log line runs either way.
	/// </summary>
	public void saveAchievements(){
		if(inited && achievementsManager.achievements != null){

			AchievementData a = new AchievementData();
			a.storedAchievements = new bool[achievementsManager.achievements.Length];
			for(int i = 0; i < achievementsManager.achievements.Length; i++){
				a.storedAchievements[i] = achievementsManager.achievements[i].achieved;
			}
			
			iCloudManager.instance.setData("Achievements", PlayerPrefsSerializer.EncodeToBytes(a));
		}
        Debug.Log("saved achievements");
	}
	/// <summary>
	/// Merges by OR, so a flag achieved on either side stays achieved. Only the shorter length is
	/// compared: with 10 remote flags and 12 local ones, the last 2 local flags are left as they
	/// are. Each achieved flag also sets "achievement_"+appleID to 1, then updateNumComplete
	/// recounts.
	/// </summary>
	void loadAchievements(MemoryStream value){
		if(achievementsManager.achievements != null){
            AchievementData m = PlayerPrefsSerializer.LoadFromMemoryStream<AchievementData>(value);


            for(int i = 0; i < Mathf.Min(m.storedAchievements.Length, achievementsManager.achievements.Length); i++){
                achievementsManager.achievements[i].achieved = m.storedAchievements[i] || achievementsManager.achievements[i].achieved;
                if(achievementsManager.achievements[i].achieved)
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("achievement_" + achievementsManager.achievements[i].appleID, 1);
			}
			
			achievementsManager.updateNumComplete();
		}
		
	}
	
	/// <summary>
	/// The remote total is applied only when its ticks are strictly greater than the local ones (0
	/// if none stored); equal ticks keep the local value.
	/// </summary>
	void loadVegasMode(string modeName, MemoryStream value){

        VegasModeData m = PlayerPrefsSerializer.LoadFromMemoryStream<VegasModeData>(value);

        Debug.Log("loading " + modeName + ": their ticks: " + m.lastSaveTicks + "    /   my ticks: " + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong("vegasSaveTicks_" + modeName, 0));

        if (m.lastSaveTicks > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong("vegasSaveTicks_" + modeName, 0)){
            Debug.Log("setting total savings to: " + m.totalSavings);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("vegasStateTotalSavings_" + modeName, m.totalSavings);
            // Storing the remote ticks makes the same upload no longer newer, so it is not
            // reapplied next time.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong("vegasSaveTicks_" + modeName, m.lastSaveTicks);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

            manager.vegasManager.setupMainMenuText();
        }
    }
    /// <summary>
    /// Uploads under modeName+"Savings". -9999999 is the default when no local total is stored, and
    /// in that case nothing is uploaded.
    /// </summary>
    public void saveVegasMode(string modeName){
		if(inited){
			VegasModeData m = new VegasModeData();
            m.totalSavings = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("vegasStateTotalSavings_" + modeName, -9999999);
            // The ticks of the local save (local clock ticks), not of this upload, so a newer
            // save on another device still wins; comparisons depend on the clocks agreeing.
            m.lastSaveTicks = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong("vegasSaveTicks_" + modeName, 0);

            if(m.totalSavings != -9999999)
                iCloudManager.instance.setData(modeName + "Savings", PlayerPrefsSerializer.EncodeToBytes(m));
		}
        Debug.Log("saved vegas Mode " + modeName);
    }
	/// <summary>
	/// Field-by-field merge: higher wins for score, clears, games and hand counts; lower wins for
	/// times in timed modes, leastTurns and leastTrashes. Each local default (0 for maxima,
	/// 999999/99999/999 for minima) loses to any real remote value.
	/// </summary>
	void loadMode(string modeName, MemoryStream value){

        ModeData main = PlayerPrefsSerializer.LoadFromMemoryStream<ModeData>(value);

        // regular modes
        if(main.bestScore > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("highscore_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("highscore_" +modeName, main.bestScore);
        }
        if (modeName == "vegas" || modeName == "grit"){
			// For vegas/grit the biggest win sits in an int pref; 999999 is skipped and the remote
			// value is floored, e.g. 1500.0 beats a local 1200 and is stored as 1500.
			if(main.bestTime != 999999 && main.bestTime > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("biggestWin_" +modeName, 0)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("biggestWin_" +modeName, Mathf.FloorToInt(main.bestTime));
			}
			if(main.lifetimeClears > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("lifetimeWins_" +modeName, 0)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("lifetimeWins_" +modeName, main.lifetimeClears);
			}
        }else{
			// Other modes: a smaller time is better, and 999999 means no time yet.
			if(main.bestTime	< CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("bestTime_" +modeName, 999999f)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("bestTime_" +modeName, main.bestTime);
			}
			if(main.lifetimeClears > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("totalClears_" +modeName, 0)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("totalClears_" +modeName, main.lifetimeClears);
			}
        }
        if (main.totalGames > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("totalGamesFinished_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("totalGamesFinished_" +modeName, main.totalGames);
        }

        // statistics / bests
        if (main.leastTurns < CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("numTurns_" +modeName, 99999)) {
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("numTurns_" +modeName, main.leastTurns);
        }
        if (main.leastTrashes < CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("leastTrashes_" + modeName, 999)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("leastTrashes_" +modeName, main.leastTrashes);
        }
        
        if (main.nPair > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nPair_" + modeName, 0)){
		    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("nPair_"+modeName, main.nPair);
        }
        if (main.n3Str > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n3Str_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("n3Str_"+modeName, main.n3Str);
        }
        if (main.n15 > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n15_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("n15_"+modeName, main.n15);
        }
        if (main.n3Kind > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n3Kind_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("n3Kind_"+modeName, main.n3Kind);
        }
        if (main.n5Str > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n5Str_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("n5Str_"+modeName, main.n5Str);
        }
        if (main.nFull > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nFull_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("nFull_"+modeName, main.nFull);
        }
        if (main.nFlush > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nFlush_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("nFlush_"+modeName, main.nFlush);
        }
        if (main.n4Kind > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n4Kind_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("n4Kind_"+modeName, main.n4Kind);
        }
        if (main.nStrFlush > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nStrFlush_" + modeName, 0)){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("nStrFlush_"+modeName, main.nStrFlush);
        }
        // Tutorial completion follows from games played: more than 0 completes the first tutorial,
        // more than 1 the second as well.
        if(modeName == "vegas") {
            if (main.totalGames > 0) {
                manager.completeTutorialVegas();
            }
            if (main.totalGames > 1) {
                manager.completeTutorialVegas2();
            }
        }
			

        Debug.Log("loaded Mode " + modeName);
    }
    /// <summary>
    /// Reads local prefs with the same defaults loadMode uses, so an unplayed mode uploads 0s and
    /// the large sentinel values, which loadMode on another device never prefers.
    /// </summary>
    public void saveMode(string modeName)
    {
        if (inited)
        {
            ModeData m = new ModeData();

			m.bestScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("highscore_" + modeName, 0);
            if (modeName == "vegas" || modeName == "grit")
            {
				// The biggest win is read as an int and carried in the float bestTime field.
				m.bestTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("biggestWin_" + modeName, 0);
				m.lifetimeClears = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("lifetimeWins_" +modeName, 0);
            }
            else
            {
				m.bestTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("bestTime_" + modeName, 999999f);
				m.lifetimeClears = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("totalClears_" +modeName, 0);
            }
			m.totalGames = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("totalGamesFinished_" + modeName, 0);

			// statistics
			m.leastTurns = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("numTurns_" +modeName, 99999);
			m.leastTrashes = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("leastTrashes_" + modeName, 999);
		
			// pokers
			m.nPair = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nPair_" + modeName, 0);
			m.n3Str = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n3Str_" + modeName, 0);
			m.n15 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n15_" + modeName, 0);
			m.n3Kind = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n3Kind_" + modeName, 0);
			m.n5Str = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n5Str_" + modeName, 0);
			m.nFull = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nFull_" + modeName, 0);
			m.nFlush = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nFlush_" + modeName, 0);
			m.n4Kind = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("n4Kind_" + modeName, 0);
			m.nStrFlush = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nStrFlush_" + modeName, 0);
			

			// The upload key is the bare mode name, the same key refreshiCloudData requests.
			iCloudManager.instance.setData(modeName, PlayerPrefsSerializer.EncodeToBytes(m));
        }
        Debug.Log("saved Mode " + modeName);
    }


    /// <summary>
    /// Requests the five mode keys, the two savings keys and Achievements; each reply arrives
    /// through OnCloudDataReceivedAction.
    /// </summary>
    public void refreshiCloudData()
    {
        iCloudManager.Instance.requestDataForKey("single");
        iCloudManager.Instance.requestDataForKey("double");
        iCloudManager.Instance.requestDataForKey("cribbage");
        iCloudManager.Instance.requestDataForKey("vegas");
        iCloudManager.Instance.requestDataForKey("grit");
        
        iCloudManager.Instance.requestDataForKey("vegasSavings");
        iCloudManager.Instance.requestDataForKey("gritSavings");
        
        iCloudManager.Instance.requestDataForKey("Achievements");
    }

    //inited flag
    bool inited = false;

    //--------------------------------------
    // INITIALIZE CALLBACKS
    //--------------------------------------

    void OnCloundInitAction(ISN_Result result)
    {
        if (result.IsSucceeded)
        {
            // Set before refreshing so the saves run from the data callback are allowed.
            inited = true;
            refreshiCloudData();
        }
        else
        {
            inited = false;
        }
    }

    void OnCloudDataReceivedAction(iCloudData data)
    {
        // No cloud copy yet, so local state is uploaded; vegas and grit also upload their savings
        // here. Empty "vegasSavings", "gritSavings" or "Achievements" replies match no branch and
        // upload nothing.
        if (data.IsEmpty) {
            if (data.key == "single")
            {
                saveMode(data.key);
            }
            else if (data.key == "double")
            {
                saveMode(data.key);
            }
            else if (data.key == "cribbage")
            {
                saveMode(data.key);
            }
            else if (data.key == "vegas")
            {
                saveMode(data.key);
				saveVegasMode(data.key);
            }
            else if (data.key == "grit")
            {
                saveMode(data.key);
				saveVegasMode(data.key);
            }
        }else{
            // Remote data is merged into local first, then the merged local state is uploaded back
            // under the same key.
            if (data.key == "single")
            {
                loadMode(data.key, new MemoryStream(data.bytesValue));
                saveMode(data.key);
            }
            else if (data.key == "double")
            {
                loadMode(data.key, new MemoryStream(data.bytesValue));
                saveMode(data.key);
            }
            else if (data.key == "cribbage")
            {
                loadMode(data.key, new MemoryStream(data.bytesValue));
                saveMode(data.key);
            }
            else if (data.key == "vegas")
            {
                loadMode(data.key, new MemoryStream(data.bytesValue));
                saveMode(data.key);
            }
            else if (data.key == "grit")
            {
                loadMode(data.key, new MemoryStream(data.bytesValue));
                saveMode(data.key);
            }
			else if (data.key == "vegasSavings")
			{
				// Savings keys map back to the base mode name used in the pref keys.
				loadVegasMode("vegas", new MemoryStream(data.bytesValue));
				saveVegasMode("vegas");
			}
			else if (data.key == "gritSavings")
			{
				loadVegasMode("grit", new MemoryStream(data.bytesValue));
				saveVegasMode("grit");
			}
            else if (data.key == "Achievements")
            {
                loadAchievements(new MemoryStream(data.bytesValue));
                saveAchievements();
            }
		}
        
    }

}
