// Stand-in for Google Play Games: PlayGamesPlatform, GooglePlayGames.BasicApi (see README.md). No network: answers locally; sign-in succeeds as a local player, reports are kept in lists.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class Achievement
	{
		public string Id;
		public int CurrentSteps;
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		public static bool DebugLogEnabled;
		static PlayGamesPlatform instance;
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		public readonly List<Achievement> Incremented = new List<Achievement>();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		/// <summary>
		/// This stub only adds the steps to the local Incremented list and reports whether the
		/// local user is signed in; it sends nothing to the Play Games service, unlike the real
		/// plugin.
		/// </summary>
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			if (ok)
			{
				Achievement a = Incremented.Find(x => x.Id == achievementID);
				if (a == null) Incremented.Add(a = new Achievement { Id = achievementID });
				a.CurrentSteps += steps;
				if (DebugLogEnabled) Debug.Log("[Play Games] IncrementAchievement " + achievementID + " +" + steps);
			}
			if (callback != null) callback(ok);
		}
	}
}
