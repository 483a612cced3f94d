// Lazy singleton over the missions (mission table, one per unlockables row not
// yet unlocked). Game events are published by topic to their missions; a completed mission unlocks its row at once and
// reports its achievement; the progress of the others is written by Save.
using System;
using System.Collections.Generic;

public class MissionManager
{
	static MissionManager instance;
	readonly Dictionary<string, List<Mission>> missions = new Dictionary<string, List<Mission>>();
	readonly HashSet<Mission> changed = new HashSet<Mission>();

	public static MissionManager Instance
	{
		get
		{
			if (instance == null) instance = new MissionManager();
			return instance;
		}
	}

	public void InitMission()
	{
		missions.Clear();
		changed.Clear();
		foreach (var row in SQLite.ExecuteQuery("SELECT * FROM mission_with_unlockables WHERE status = 0", true))
		{
			Mission mission = new Mission(new MissionData(row), (float)Convert.ToDouble(row["progress"]));
			List<Mission> list;
			if (!missions.TryGetValue(mission.missionData.topic, out list))
				missions.Add(mission.missionData.topic, list = new List<Mission>());
			list.Add(mission);
		}
	}

	public void Publish(string topic, float value = 1f)
	{
		List<Mission> list;
		if (!missions.TryGetValue(topic, out list)) return;
		foreach (Mission mission in list.ToArray())
		{
			if (!mission.Update(value)) continue;
			if (mission.isCompleted)
			{
				list.Remove(mission);
				changed.Remove(mission);
				SQLite.ExecuteQuery("UPDATE unlockables SET progress = ?, status = 1 WHERE id = ?", false, mission.progress, mission.missionData.id);
				GameService.Instance.ReportAchievement(mission.missionData.achievementInternalID, 1f, 1f);
			}
			else if (mission.saveProgress) changed.Add(mission);
		}
	}

	public void Save()
	{
		foreach (Mission mission in changed)
			SQLite.ExecuteQuery("UPDATE unlockables SET progress = ? WHERE id = ?", false, mission.progress, mission.missionData.id);
		changed.Clear();
	}

	// The unlock was given another way (e.g. bought), so its mission stops.
	public void DestroyMissionByUnlockId(int unlockId)
	{
		foreach (List<Mission> list in missions.Values)
			list.RemoveAll(m => m.missionData.id == unlockId);
		changed.RemoveWhere(m => m.missionData.id == unlockId);
	}
}
