// The worlds and stages of the database, which of them the player has
// unlocked and cleared (PlayerDataManager), and starting a stage.
using System.Collections.Generic;

public static class StageManager
{
	static Dictionary<int, World> worlds;
	static Dictionary<int, Dictionary<int, Stage>> stages;
	static Stage _playedStage;

	static void Load()
	{
		if (worlds != null) return;
		worlds = new Dictionary<int, World>();
		stages = new Dictionary<int, Dictionary<int, Stage>>();
		foreach (var row in SQLite.ExecuteQuery("SELECT * FROM world ORDER BY id", true))
		{
			World world = new World(row);
			worlds.Add(world.id, world);
			stages.Add(world.id, new Dictionary<int, Stage>());
		}
		foreach (var row in SQLite.ExecuteQuery("SELECT * FROM stage ORDER BY id", true))
		{
			Stage stage = new Stage(row);
			stages[stage.worldId].Add(stage.id, stage);
		}
	}

	// The stage last started with PlayDelayed while its scene is on; before that the latest stage, unless the scene on is
	// another one that has a stage of its own (a mode of its own scene); in modes of scenes without stages the latest stage.
	public static Stage playedStage
	{
		get
		{
			string scene = UnityEngine.Application.loadedLevelName;
			if (_playedStage != null && scene == _playedStage.scene) return _playedStage;
			Stage latest = latestStage;
			if (latest.scene != scene)
				foreach (World world in GetAllWorld().Values)
					foreach (Stage stage in stages[world.id].Values)
						if (stage.scene == scene) return stage;
			return latest;
		}
	}

	// The last unlocked story stage.
	public static Stage latestStage
	{
		get
		{
			Stage latest = null;
			foreach (Stage stage in AllStages(StageType.Normal))
				if (IsUnlocked(stage)) latest = stage;
			return latest;
		}
	}

	// Stages of one type across their worlds, in id order.
	static IEnumerable<Stage> AllStages(StageType type)
	{
		foreach (World world in GetAllWorld().Values)
			foreach (Stage stage in stages[world.id].Values)
				if (stage.type == type) yield return stage;
	}

	public static Dictionary<int, World> GetAllWorld()
	{
		Load();
		return worlds;
	}

	public static World GetWorld(int id)
	{
		World world;
		GetAllWorld().TryGetValue(id, out world);
		return world;
	}

	public static World GetWorld(Stage stage)
	{
		return GetWorld(stage.worldId);
	}

	public static Dictionary<int, Stage> GetStages(World world)
	{
		Load();
		Dictionary<int, Stage> list;
		stages.TryGetValue(world.id, out list);
		return list;
	}

	public static Stage GetStage(World world, int stageId)
	{
		Stage stage = null;
		Dictionary<int, Stage> list = GetStages(world);
		if (list != null) list.TryGetValue(stageId, out stage);
		return stage;
	}

	public static StageData GetStageData(Stage stage)
	{
		var result = SQLite.ExecuteQuery("SELECT * FROM stage_data WHERE stage_id = ?", true, stage.id);
		return result.Count > 0 ? new StageData(result[0]) : null;
	}

	public static int GetTotalStages(World world)
	{
		return GetStages(world).Count;
	}

	// A stage counts as cleared once a win has recorded its score.
	public static int GetTotalCompletedStages(World world)
	{
		int count = 0;
		foreach (Stage stage in GetStages(world).Values)
			if (PlayerDataManager.Instance.GetStageScore(stage.id) > 0) count++;
		return count;
	}

	// The first stage of each type is open from the start; every other one once the stage before it is won.
	public static bool IsUnlocked(Stage stage)
	{
		foreach (Stage first in AllStages(stage.type))
			return first.id == stage.id || PlayerDataManager.Instance.IsStageUnlocked(stage.id);
		return false;
	}

	public static bool IsUnlocked(World world)
	{
		foreach (Stage stage in GetStages(world).Values)
			return IsUnlocked(stage);
		return false;
	}

	// Unlocks the stage after this one, which may open the next world.
	public static void UnlockNext(Stage stage)
	{
		bool found = false;
		foreach (Stage next in AllStages(stage.type))
		{
			if (found)
			{
				PlayerDataManager.Instance.UnlockStage(next.id);
				return;
			}
			found = next.id == stage.id;
		}
	}

	// Spends the stage's stamina from the character that plays it and starts its scene after the delay;
	// false when that character has not enough stamina.
	public static bool PlayDelayed(Stage stage, float delay)
	{
		PlayerCharacter pc = stage.reqChar < 0 ? CharacterManager.selectedCharacter : CharacterManager.GetCharacter(stage.reqChar);
		if (!pc.HasStamina(stage.cost)) return false;

		pc.UseStamina(stage.cost);
		_playedStage = stage;
		Coroutiner.WaitAndDo(delay, () => ApplicationController.Instance.StartGame(stage.scene));
		return true;
	}
}
