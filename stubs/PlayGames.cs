// Stand-in for the Play Games sign-in service (GooglePlayGames): signing in always succeeds, reported
// scores are kept for the session and the leaderboard "UI" prints them.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		static PlayGamesPlatform instance;
		string leaderboard;
		List<long> scores = new List<long>();

		public ILocalUser localUser => this;
		public bool authenticated { get; private set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			instance = new PlayGamesPlatform();
		}

		/// <summary>Makes the platform the engine's active one.</summary>
		public static PlayGamesPlatform Activate() {
			Social.Active = instance;
			return instance;
		}

		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			callback(true);
		}

		public void SetDefaultLeaderboardForUI(string board) {
			leaderboard = board;
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			scores.Add(score);
			callback(true);
		}

		public void ShowLeaderboardUI() {
			Console.WriteLine("leaderboard " + leaderboard + ": " + string.Join(", ", scores));
		}
	}
}

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public Builder RequestIdToken() => this;
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}
