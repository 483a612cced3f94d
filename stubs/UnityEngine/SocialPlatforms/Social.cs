// Stand-in for the Unity engine: Social, UnityEngine.SocialPlatforms (ISocialPlatform, ILocalUser, IAchievement, Local) (see README.md). No network: answers locally; sign-in succeeds as a local player, reports are kept in lists.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public Local platform;
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) { platform.Authenticate(this, callback); }
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		readonly User user;
		public readonly List<IAchievement> Achievements = new List<IAchievement>();
		public readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();

		public Local() { user = new User { platform = this }; }
		public ILocalUser localUser { get { return user; } }

		public void Authenticate(ILocalUser u, Action<bool> callback)
		{
			user.authenticated = true;
			if (callback != null) callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated)
			{
				IAchievement a = Achievements.Find(x => x.id == achievementID);
				if (a == null) Achievements.Add(a = new Achievement { id = achievementID });
				a.percentCompleted = Math.Max(a.percentCompleted, progress);
			}
			if (callback != null) callback(user.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated) Scores.Add(new KeyValuePair<string, long>(board, score));
			if (callback != null) callback(user.authenticated);
		}

		public void LoadAchievements(Action<IAchievement[]> callback) { callback(Achievements.ToArray()); }
		public void ShowAchievementsUI() { Debug.Log("[Social] Achievements UI: " + Achievements.Count + " achievements"); }
		public void ShowLeaderboardUI() { Debug.Log("[Social] Leaderboard UI: " + Scores.Count + " scores"); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// Always a Local platform in this stub; in Unity the default platform depends on the build
		/// target, such as Game Center on iOS.
		/// </summary>
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
