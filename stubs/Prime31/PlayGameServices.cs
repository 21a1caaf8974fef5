// Stand-in for Prime31's Google Play Game Services plugin (not the real library): one local player, answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public enum GPGLeaderboardTimeScope { AllTime }
	public enum GPGToastPlacement { Top }

	public class GPGScore {
		public string leaderboardId, formattedRank, formattedScore, playerId;
		public long rank, value;
	}

	public class GPGPlayerInfo {
		public string playerId;
	}

	public static class GPGManager {
		public static event Action<string> authenticationSucceededEvent, authenticationFailedEvent;
		public static event Action userSignedOutEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> submitScoreFailedEvent, loadScoresFailedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;

		static GPGManager() {
			Engine.onReset += () => {
				authenticationSucceededEvent = authenticationFailedEvent = null;
				userSignedOutEvent = null;
				submitScoreSucceededEvent = null;
				submitScoreFailedEvent = loadScoresFailedEvent = null;
				loadScoresSucceededEvent = null;
			};
		}

		internal static void authenticated(string playerId) => authenticationSucceededEvent?.Invoke(playerId);
		internal static void submitted(string id, Dictionary<string, object> data) => submitScoreSucceededEvent?.Invoke(id, data);
		internal static void submitFailed(string id, string error) => submitScoreFailedEvent?.Invoke(id, error);
		internal static void loaded(List<GPGScore> scores) => loadScoresSucceededEvent?.Invoke(scores);
		internal static void loadFailed(string id, string error) => loadScoresFailedEvent?.Invoke(id, error);
	}

	public static class PlayGameServices {
		const string player = "Player";
		static bool signedIn;
		static readonly Dictionary<string, long> best = new Dictionary<string, long>();

		static PlayGameServices() {
			Engine.onReset += () => { signedIn = false; best.Clear(); };
		}

		public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) {}

		// Sign-in always succeeds; it completes on the next frame.
		public static void authenticate() {
			Engine.Later(() => {
				signedIn = true;
				GPGManager.authenticated(player);
			});
		}

		public static bool isSignedIn() => signedIn;

		public static void signOut() { signedIn = false; }

		public static GPGPlayerInfo getLocalPlayerInfo() => new GPGPlayerInfo { playerId = player };

		public static void submitScore(string leaderboardId, long score, string metadata) {
			if (!signedIn) {
				Engine.Later(() => GPGManager.submitFailed(leaderboardId, "not signed in"));
				return;
			}
			if (!best.TryGetValue(leaderboardId, out long b) || (smallerIsBetter(leaderboardId) ? score < b : score > b)) best[leaderboardId] = score;
			long kept = best[leaderboardId];
			Engine.Later(() => GPGManager.submitted(leaderboardId, new Dictionary<string, object> { { "score", kept } }));
		}

		// The boards' sort order as set up on the server: the timed modes' time boards keep the smallest
		// value, every other board (the betting modes' "TIME" boards hold the biggest win) the largest.
		static bool smallerIsBetter(string id) => id.Contains("TIME") && !id.Contains("VEGAS") && !id.Contains("GRIT");

		// Answers with this player's entry (the only player, rank 1), or no entry before a score is submitted.
		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow) {
			Engine.Later(() => {
				if (!signedIn) {
					GPGManager.loadFailed(leaderboardId, "not signed in");
					return;
				}
				var scores = new List<GPGScore>();
				if (best.TryGetValue(leaderboardId, out long s))
					scores.Add(new GPGScore { leaderboardId = leaderboardId, playerId = player, rank = 1, formattedRank = "1", value = s, formattedScore = s.ToString() });
				GPGManager.loaded(scores);
			});
		}

		public static void showLeaderboard(string leaderboardId) {
			Console.WriteLine("[Google Play] leaderboard " + leaderboardId + ": "
				+ (best.TryGetValue(leaderboardId, out long s) ? "1. " + player + " " + s : "no scores"));
		}
	}
}
