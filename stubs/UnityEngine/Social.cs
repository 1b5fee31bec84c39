// Stand-in for the sign-in, leaderboard and achievement service (not the service): sign-in
// succeeds; reported best scores and achievement progress are kept in a file under
// persistentDataPath and read back; the service's own screens are only logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile { string userName { get; } string id { get; } }

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement { string id { get; set; } double percentCompleted { get; set; } }

	public interface IScore { string leaderboardID { get; set; } long value { get; set; } }

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore localUserScore { get; }
		void LoadScores(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		ILeaderboard CreateLeaderboard();
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class Record
		{
			public Dictionary<string, long> scores = new Dictionary<string, long>();
			public Dictionary<string, double> achievements = new Dictionary<string, double>();
		}

		class Achievement : IAchievement { public string id { get; set; } public double percentCompleted { get; set; } }
		class Score : IScore { public string leaderboardID { get; set; } public long value { get; set; } }

		class LocalUser : ILocalUser
		{
			public string userName { get { return "Player"; } }
			public string id { get { return "local"; } }
			public bool authenticated { get; private set; }
			/// <summary>
			/// Sign-in completes inside the call with no prompt, whereas the platform reports it
			/// later.
			/// </summary>
			public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		}

		class Leaderboard : ILeaderboard
		{
			public string id { get; set; }
			public IScore localUserScore { get; private set; }
			public void LoadScores(Action<bool> callback)
			{
				// A board that was never reported loads a best of 0 rather than no score, and a
				// null id is looked up under the empty string.
				Read().scores.TryGetValue(id ?? "", out long best);
				localUserScore = new Score { leaderboardID = id, value = best };
				callback(true);
			}
		}

		class Platform : ISocialPlatform
		{
			public ILocalUser localUser { get; } = new LocalUser();

			public void ReportScore(long score, string board, Action<bool> callback)
			{
				Record r = Read();
				r.scores.TryGetValue(board, out long best);
				// The stored value only rises. A lower report is dropped, and a board with no
				// entry counts as 0, so a negative first score is stored as 0.
				r.scores[board] = Math.Max(best, score);
				Write(r);
				Debug.Log("Social: score " + score + " reported to " + board);
				callback?.Invoke(true);
			}

			public void ReportProgress(string achievementID, double progress, Action<bool> callback)
			{
				Record r = Read();
				r.achievements.TryGetValue(achievementID, out double before);
				r.achievements[achievementID] = Math.Max(before, progress);
				Write(r);
				Debug.Log("Social: achievement " + achievementID + " at " + progress);
				callback?.Invoke(true);
			}

			public void LoadAchievements(Action<IAchievement[]> callback)
			{
				callback(Read().achievements.Select(a => (IAchievement)new Achievement { id = a.Key, percentCompleted = a.Value }).ToArray());
			}

			public ILeaderboard CreateLeaderboard() { return new Leaderboard(); }
			public void ShowLeaderboardUI() { Console.Out.WriteLine("[leaderboard] " + string.Join(", ", Read().scores.Select(s => s.Key + " " + s.Value))); }
			public void ShowAchievementsUI() { Console.Out.WriteLine("[achievements] " + string.Join(", ", Read().achievements.Keys)); }
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "Social.json"); } }
		static Record Read() { return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Record>(File.ReadAllText(FilePath)) : new Record(); }
		static void Write(Record r) { File.WriteAllText(FilePath, JsonConvert.SerializeObject(r, Formatting.Indented)); }

		public static ISocialPlatform Active { get; set; } = new Platform();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}
