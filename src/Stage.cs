// One row of the stage table.
using System.Collections.Generic;

public class Stage
{
	public int id;
	public int worldId;
	public string name;
	public StageType type;
	public int reqChar;		// <0: any character
	public int reqLevel;	// <0: the character's own upgrade levels
	public int cost;		// stamina
	public int coin;
	public int exp;
	public string scene;

	public Stage(Dictionary<string, object> data)
	{
		id = (int)data["id"];
		worldId = (int)data["world_id"];
		name = Localization.Get((string)data["name"]);
		type = (StageType)(int)data["type"];
		reqChar = (int)data["req_char"];
		reqLevel = (int)data["req_level"];
		cost = (int)data["cost"];
		coin = (int)data["coin"];
		exp = (int)data["exp"];
		scene = (string)data["scene"];
	}
}
