// Stand-in for Unity's social API and for Google Play Games, which becomes the active platform: sign-in
// answers success unless PlayerRefuses is set; scores are kept in memory, the best per leaderboard, and a load
// answers for a signed-in player, with no score where the player has no entry, formatted as a leaderboard shows it.
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate (Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IScore {
		long value { get; }
		string formattedValue { get; }
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
	}
}

namespace UnityEngine {
	public static class Social {
		// Until a platform is activated, Unity's own local one answers, its user not signed in.
		class Local : ISocialPlatform, ILocalUser {
			public ILocalUser localUser { get { return this; } }
			public bool authenticated { get { return false; } }
			public void Authenticate (Action<bool> callback) { callback (false); }
			public void ReportScore (long score, string board, Action<bool> callback) { callback (false); }
		}
		internal static readonly ISocialPlatform Default = new Local ();
		public static ISocialPlatform Active = Default;
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore (long score, string board, Action<bool> callback) { Active.ReportScore (score, board, callback); }
	}
}

namespace GooglePlayGames.BasicApi {
	public enum LeaderboardStart { TopScores, PlayerCentered }
	public enum LeaderboardCollection { Public, Social }
	public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

	public class LeaderboardScoreData {
		public bool Valid;
		public IScore PlayerScore;
	}
}

namespace GooglePlayGames {
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		class Score : IScore {
			public long value { get; set; }
			public string formattedValue { get { return value.ToString ("N0", CultureInfo.InvariantCulture); } }
		}

		public static bool DebugLogEnabled;
		public static bool PlayerRefuses;
		public static PlayGamesPlatform Instance = new PlayGamesPlatform ();
		bool signedIn;
		Dictionary<string, long> scores = new Dictionary<string, long> ();

		public static void Activate () { UnityEngine.Social.Active = Instance; }
		internal static void Reset () {
			Instance = new PlayGamesPlatform ();
			PlayerRefuses = false;
			UnityEngine.Social.Active = UnityEngine.Social.Default;
		}

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }
		public void Authenticate (Action<bool> callback) {
			signedIn = !PlayerRefuses;
			Console.WriteLine ("[play games] sign-in " + (signedIn ? "successful" : "refused"));
			callback (signedIn);
		}

		public void ReportScore (long score, string board, Action<bool> callback) {
			if (signedIn && (!scores.ContainsKey (board) || scores [board] < score))
				scores [board] = score;
			callback (signedIn);
		}

		public void LoadScores (string board, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback) {
			bool held = signedIn && scores.ContainsKey (board);
			callback (new LeaderboardScoreData { Valid = signedIn, PlayerScore = held ? new Score { value = scores [board] } : null });
		}

		public void ShowLeaderboardUI () {
			foreach (KeyValuePair<string, long> s in scores)
				Console.WriteLine ("[leaderboard] " + s.Key + ": " + s.Value);
		}
	}
}
