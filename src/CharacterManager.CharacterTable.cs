/*
 * Loads character rows from the SQLite character table into a static dictionary keyed by id, and
 * answers lookups against it. The dictionary is filled lazily: each public method calls
 * GetCharacters when characters is still null. GetCharacters builds each entry through
 * GetCharacterData, then adds the store id and skin text. GetCharacter, GetAllPedias and
 * GetAllSkins also run their own queries against the same table.
 */
#region Auto Regions
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Exception = System.Exception;

#endregion

public static partial class CharacterManager{
	public static Dictionary<int, PlayerCharacter> characters;

	/// <summary>
	/// The direct casts unbox, so they throw if a column is not stored as exactly that type. The
	/// stat columns go through Convert instead, which accepts any numeric type.
	/// </summary>
	static PlayerCharacter GetCharacterData(Dictionary<string, object> data)
	{
		PlayerCharacter playerCharacter = new PlayerCharacter();
		playerCharacter.id = (int)data["id"];
		playerCharacter.name = Localization.Get((string)data["name"]);
		playerCharacter.maxHealth = (int)data["max_health"];
		playerCharacter.movementRatio = (float)data["movement_ratio"];
		playerCharacter.defaultWeapon = ResourceManager.Load<BasicWeapon>((string)data["default_weapon"]);
		playerCharacter.better = (int)data["better_char"];
		playerCharacter.worse = (int)data["worse_char"];
		playerCharacter.stat.atk = Convert.ToInt32(data["atk"]);
		playerCharacter.stat.criRate = (float)Convert.ToDouble(data["cri"]);
		playerCharacter.stat.block = Convert.ToInt32(data["block"]);
		playerCharacter.stat.eff = (float)Convert.ToDouble(data["eff"]);
		playerCharacter.stat.mtn = Convert.ToInt32(data["move"]);
		playerCharacter.stat.act = Convert.ToInt32(data["action"]);
		playerCharacter.description = (string)data["description"];
		playerCharacter.skillDescription = (string)data["skill_description"];
		return playerCharacter;			
	}
	static void GetCharacters()
	{
		var result = SQLite.ExecuteQuery("SELECT * FROM character", true);
		// Dictionary.Add throws on a repeated key, so every row must carry a distinct id.
		characters = new Dictionary<int, PlayerCharacter>();
		foreach (var row in result) {
			var pc = GetCharacterData(row);
			pc.storeId = (string)row["store_id"];
			pc.description += "\n" + (string)row["skin_description"];
			characters.Add(pc.id, pc);
		}
	}
	/// <summary>
	/// Loads the cache if needed, then scans rows for the first store_id equal to hash and returns
	/// the cached character under that row's character_id. It returns null when no row matches, and
	/// throws KeyNotFoundException when that id is not in the cache.
	/// </summary>
	public static PlayerCharacter GetCharacter(string hash)
	{
		if (characters == null) {
			GetCharacters();
		}
		var result = SQLite.ExecuteQuery("SELECT character_id,store_id FROM character", true);
		foreach (var row in result) {
			var h = (string)row["store_id"];
			if (h == hash) {
				int charId = (int)row["character_id"];
				return characters[charId];
			}
		}
		return null;
	}
	public static List<string> GetAllPedias()
	{
		if (characters == null) {
			GetCharacters();
		}
		var result = new List<string>();
		foreach (var pc in characters.Values) {
			var storeId = pc.storeId;
			// Only characters whose store id begins with bundle_ contribute. For each one, its own
			// store id goes first, followed by the store_id of every row whose character_id equals
			// its id.
			if (!storeId.StartsWith("bundle_", System.StringComparison.InvariantCulture)) {
				continue;
			}
			var skins = SQLite.ExecuteQuery("SELECT * FROM character WHERE character_id = ?", true, pc.id);
			result.Add(storeId);
			foreach (var s in skins) {
				result.Add((string)s["store_id"]);
			}
		}
		return result;
	}
	public static List<PlayerCharacter> GetAllSkins(bool isAdult)
	{
		if (characters == null) {
			GetCharacters();
		}
		var result = new List<PlayerCharacter>();
		string query = "SELECT * FROM character WHERE character_id = ?"; 
		if (!isAdult) {
			query += " AND is_adult = 0";
		}
		// Builds new PlayerCharacter objects straight from the rows rather than taking them from
		// the cache, so their storeId stays unset. The query parameter is fixed at 6. Unless
		// isAdult is true, rows whose is_adult is not 0 are dropped.
		var skins = SQLite.ExecuteQuery(query, true, 6);
		foreach(var row in skins){
			result.Add(GetCharacterData(row));
		}
		return result;
	}

}
