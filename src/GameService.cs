/*
 * Lazily created singleton that wraps Unity's Social API on the Google Play Games platform,
 * activated on first access. A successful sign-in loads achievements and then, once, the map from
 * internal achievement IDs to Google IDs read from the SQLite achievement table. UI and score
 * calls sign in first when needed and continue after success. Achievement reports are dropped when
 * not signed in or when the ID has no mapping.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameService
{
	private static GameService instance;
	private Dictionary<string, IAchievement> achievements;
	private Dictionary<string, string> idMap;


	private GameService() 
	{
		PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
	}

	public static GameService Instance 
	{
        get {
        	if(instance == null) instance = new GameService();
        	return instance;
        }
    }

    public bool IsAuthenticated
	{
		get { return Social.localUser.authenticated; }
	}
	
	public void Authenticate()
	{
		if(!IsAuthenticated) 
		{
			Social.localUser.Authenticate(ProcessAuthentication);
		}
	}
	
	public void Authenticate(Action callback)
	{
		if(!IsAuthenticated)
		{
			Social.localUser.Authenticate((bool result) => {
				ProcessAuthentication(result);
				// The callback runs only on success; a failed sign-in leaves nothing pending.
				if (result == true) callback();
			});
		}
	}
	
	public void ShowAchievementsUI()
	{
		if(IsAuthenticated) Social.ShowAchievementsUI();
		else Authenticate(ShowAchievementsUI);
	}
	
	public void ShowLeaderboardUI()
	{
		if(IsAuthenticated) Social.ShowLeaderboardUI();
		else Authenticate(ShowLeaderboardUI);
	}
	
	public void ReportScore(long score, string leaderBoardID)
	{
		if(IsAuthenticated)
		{
			Social.ReportScore(score, leaderBoardID, null);
		}
		else 
		{
			Authenticate(() => {
				Social.ReportScore(score, leaderBoardID, null);
			});
		}
	}
	
	public void ReportAchievement(string internalID, float diff, float total)
	{
		if(IsAuthenticated) 
		{
			string gID = GetID(internalID);
			if(gID == null || gID.Equals(string.Empty)) return;

			// A total of 1 or less is sent as plain progress using diff. Larger totals are sent as
			// increments, with diff truncated to an int, and a diff below 1 sends nothing.
			if(total <= 1)
			{
				Social.ReportProgress(gID, diff, null);
			}
			else if (diff >= 1)
			{
				PlayGamesPlatform.Instance.IncrementAchievement(gID, (int)diff, null);
			}
		}
	}

	public void ResetAchievements()
	{
	}


	private void LoadAchievements()
	{
		Social.LoadAchievements(ProcessLoadedAchievements);
	}


	private void ProcessAuthentication(bool isSuccess) 
	{
		if(isSuccess)
		{
			LoadAchievements();
		}
	}
	
	private void ProcessLoadedAchievements(IAchievement[] achievements) 
	{
		if(achievements != null && achievements.Length > 0)
		{
			this.achievements = new Dictionary<string, IAchievement>();
			foreach(var a in achievements) 
			{
				this.achievements.Add(a.id, a);
			}
		}

		// The ID map loads only once, while the achievement dictionary is replaced on each load
		// that returns entries.
		if(idMap == null) LoadAchievementIDs();
	}

	private void LoadAchievementIDs()
	{
		List<Dictionary<string, object>> table;
		table = SQLite.ExecuteQuery("SELECT * FROM achievement");
		idMap = new Dictionary<string, string>();

		foreach(var row in table)
		{
			// Dictionary.Add throws if the table has the same id twice.
			idMap.Add((string)row["id"], (string)row["google_id"]);
		}
	}

	private string GetID(string internalID)
	{
		// Null until the first successful sign-in has loaded the map, so reports before then are
		// ignored.
		if(idMap == null) return null;
		string returnValue;
		idMap.TryGetValue(internalID, out returnValue);
		return returnValue;
	}
	
	private IAchievement GetAchievement(string achievementID)
	{
		if(achievements != null)
		{
			IAchievement returnValue;
			achievements.TryGetValue(achievementID, out returnValue);
			return returnValue;
		}
		return null;
	}
	
	private void ResetAchievementsHandler(bool isSuccess)
	{
		if(isSuccess) 
		{
			achievements = null;
			LoadAchievements();
		}
	}
}
