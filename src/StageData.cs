// The play set-up of a stage (stage_data row): its boss, its backdrop
// (an index into StageDisplayManager.stages) and the game mode prefab StageGenerator spawns to play it.
using System.Collections.Generic;

public class StageData
{
	public int stageId;
	public int bossId;
	public int display;
	public string game;

	public StageData(Dictionary<string, object> data)
	{
		stageId = (int)data["stage_id"];
		bossId = (int)data["boss_id"];
		display = (int)data["display"];
		game = (string)data["game"];
	}
}
