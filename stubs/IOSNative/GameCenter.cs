// Stand-in for Stan's iOS Native Game Center types (not the real library): only referenced by iOS handlers that nothing calls.
public class GK_Player {
	public string Id, Alias;
}

public class GK_Score {
	public int rank;
	public string leaderboardId;
}

public class GK_PlayerScoreLoadedResult : ISN_Result {
	public GK_Score loadedScore;
	public GK_PlayerScoreLoadedResult(GK_Score score) : base(score != null) { loadedScore = score; }
}

public static class GameCenterManager {
	public static GK_Player Player;
}
