// Stand-in for the Google Play Games plugin's platform; the sign-in service is not rebuilt:
// Authenticate signs in at once, and the leaderboards are kept in memory.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		static Dictionary<string, long> leaderboards = new Dictionary<string, long>();

		public static PlayGamesPlatform Instance { get; set; }

		public static void Activate() => Social.Active = Instance ??= new PlayGamesPlatform();

		public ILocalUser localUser => this;

		public bool authenticated { get; private set; }

		public void Authenticate(System.Action<bool> callback) {
			authenticated = true;
			Debug.Log("signed in");
			callback(true);
		}

		public void ReportScore(long score, string board, System.Action<bool> callback) {
			if (authenticated) {
				leaderboards[board] = System.Math.Max(score, leaderboards.GetValueOrDefault(board));
				Debug.Log("report " + board + " " + score);
			}
			callback(authenticated);
		}

		public void ShowLeaderboardUI(string board) => Debug.Log("leaderboard " + board + " " + leaderboards.GetValueOrDefault(board));
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer {
	public class Invitation { }
}
