/*
 * Keeps one persistent copy of the player's progress in memory and writes it to storage, alongside
 * a relic inventory dictionary and an SQLite database. Load must run first: it reads the
 * serialized player data and relic inventory, or starts fresh through InitPlayerData, and may
 * rebuild the database from the base copy while carrying old rows over. After that, the getters
 * create any missing per-character or per-id entry with a default value, and most setters end with
 * AutoSave. PlayerDataSecured holds the numbers as SecureInt while the game runs and converts them
 * to and from plain PlayerData for serialization.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This object will be persistant and will control player's data
/// </summary>
[ExecuteInEditMode]
public class PlayerDataManager : MonoBehaviour
{
	/// <summary>
	/// Player's data filename
	/// </summary>
	public const string FILE_NAME = "PlayerData";
	/// <summary>
	/// Name of the template database file in storage; the working DB_NAME copy is rebuilt from it
	/// whenever its user_version is higher.
	/// </summary>
	public const string BASE_DB_NAME = "base_data.db";
	public const string DB_NAME = "data.db";
	// Private access only used for Save & Load
	private PlayerDataSecured playerData;
	/// <summary>
	/// Keyed by each slot's inventoryId, and serialized on its own under the "RelicInventory" key,
	/// not inside PlayerData.
	/// </summary>
	private Dictionary<int, RelicInventorySlot> _relicInventory;
	/// <summary>
	/// When false, AutoSave does nothing, so a batch of changes can be followed by a single
	/// explicit save.
	/// </summary>
	public bool autoSave = true;
	/// <summary>
	/// Makes Load delete the persistent base database and always run CopyData.
	/// </summary>
	public bool forceCopy = false;

	public static readonly SecureString hexKey = "YOUR_HEX_KEY";

	#region Static instance
	/// <summary>
	/// Set by the first instance to run Awake; other members reach the manager through it.
	/// </summary>
	public static PlayerDataManager Instance { get; private set; }
	#endregion

	/// <summary>
	/// The first instance to wake becomes Instance; any later one only logs an error and does not
	/// replace it.
	/// </summary>
	private void Awake()
	{
		// NOTE On Edit Mode Awake will run at every hot reload making this trigger, 
		// NOTE so it's not a good idea to generate error here
		if (Instance == null)
			PlayerDataManager.Instance = this;
		else
			Debug.LogError("More than one instance of " + GetType());
	}

	public void Load()
	{
		var data = Storage.Deserialize<PlayerData>(FILE_NAME);
		// The key here must match the one used in SaveRelicInventory.
		_relicInventory = Storage.Deserialize<Dictionary<int, RelicInventorySlot>>("RelicInventory");
		// A missing inventory is replaced by an empty one and written at once, so the stored file
		// exists from then on.
		if (_relicInventory == null)
		{
			_relicInventory = new Dictionary<int, RelicInventorySlot>();
			SaveRelicInventory();
		}

		// No saved player data means a new player, who gets fresh data and a fresh database copy.
		if (data == null)
			InitPlayerData();
		else
		{
			playerData = new PlayerDataSecured(data);

			if (forceCopy)
				Storage.Delete(BASE_DB_NAME);

			int baseOpenResult = SQLite.OpenAtPersistent(BASE_DB_NAME);
			int baseVersion = baseOpenResult <= 1
				? (int)SQLite.ExecuteQuery("PRAGMA user_version", true)[0]["user_version"]
				: 0;
			SQLite.Close();

			// This connection is left open: CopyData reads the old rows from it, and otherwise it
			// stays open for later queries.
			int dataOpenResult = SQLite.OpenAtPersistent(DB_NAME);
			// A data file that cannot be opened gets -1, so it is below any readable base version.
			// Example: base 3 and data 2 gives 3 > 2, so the data is rebuilt; base 2 and data 2
			// leaves it alone.
			int versionNum = dataOpenResult <= 1
				? (int)SQLite.ExecuteQuery("PRAGMA user_version", true)[0]["user_version"]
				: -1;

			// USE THIS WISELY ONLY!!!
			if (baseVersion > versionNum || forceCopy)
				CopyData();
		}
	}

	/// <summary>
	/// Needs the DB_NAME connection that Load leaves open. It reads the old rows, swaps the file
	/// for a copy of the base database, and then writes the old rows back into the new file.
	/// </summary>
	private void CopyData()
	{
		// Record old data
		var oldRelicInventory = SQLite.ExecuteQuery("SELECT * FROM relic_inventory");
		var oldUnlockables = SQLite.ExecuteQuery("SELECT * FROM unlockables");
		// The connection must be closed before the file under it can be deleted and rewritten.
		SQLite.Close();

		// Start copy
		Storage.Delete(DB_NAME);
		Storage.WriteTo(Storage.ReadFromPersistent(BASE_DB_NAME), DB_NAME);
		SQLite.OpenAtPersistent(DB_NAME);

		// Overwrite new data with old data
		if (oldRelicInventory.Count > 0)
		{
			// Turned off so every SetRelic call does not save on its own; one SaveRelicInventory
			// follows the loop, and autoSave is then set to true.
			autoSave = false;
			// A row whose inventoryId is already in the serialized inventory replaces that entry.
			foreach (var relicData in oldRelicInventory) SetRelic(new RelicInventorySlot(relicData));
			SaveRelicInventory();
			autoSave = true;
		}

		// One UPDATE carries every id over in a single statement. With two old rows, ids 3 and 7,
		// it reads: UPDATE unlockables SET progress = CASE WHEN id = 3 THEN p3 WHEN id = 7 THEN p7
		// ELSE progress END, status = CASE ... END. Rows not listed keep their base values.
		var updateSql = new System.Text.StringBuilder("UPDATE unlockables SET ");
		var progressSql = new System.Text.StringBuilder("progress = CASE ");
		var statusSql = new System.Text.StringBuilder(", status = CASE ");
		// With no old unlockables, each CASE would have no WHEN branch, which SQLite rejects, so
		// the statement is run only when there is a row to carry over.
		foreach (var unlockable in oldUnlockables)
		{
			progressSql.Append("WHEN id = ")
				.Append(unlockable["id"])
				.Append(" THEN ")
				.Append(unlockable["progress"])
				.Append(" ");
			statusSql.Append("WHEN id = ")
				.Append(unlockable["id"])
				.Append(" THEN ")
				.Append(unlockable["status"])
				.Append(" ");
		}

		progressSql.Append("ELSE progress END");
		statusSql.Append("ELSE status END");
		var updateCommand = updateSql.ToString() + progressSql + statusSql;
		if (oldUnlockables.Count > 0)
			SQLite.ExecuteQuery(updateCommand, false);
	}

	/// <summary>
	/// Converts the SecureInt fields back to plain ints through GetRawData before serializing under
	/// FILE_NAME.
	/// </summary>
	public void SavePlayerData()
	{
		var rawData = playerData.GetRawData();
		Storage.Serialize(rawData, FILE_NAME);
	}

	public void SaveRelicInventory()
	{
		Storage.Serialize(_relicInventory, "RelicInventory");
	}

	/// <summary>
	/// Every setter ends here. When autoSave is on, both the player data and the relic inventory
	/// are written, even if only one of them changed.
	/// </summary>
	void AutoSave()
	{
		if (autoSave)
		{
			SavePlayerData();
			SaveRelicInventory();
		}
	}

	#region Record
	/// <summary>
	/// This is the Stage and Time object
	/// </summary>
	public RecordData lastRecord
	{
		get { return playerData.lastRecord; }
	}

	public RecordData totalRecord
	{
		get { return playerData.totalRecord; }
	}

	/// <summary>
	/// Resets in-memory progress, saves it, and replaces the working database. Any open connection
	/// is closed first so the file can be deleted.
	/// </summary>
	public void InitPlayerData()
	{
		playerData = new PlayerDataSecured();
		AutoSave();
		SQLite.Close();

		Storage.Delete(DB_NAME);
		// In the editor outside play mode, the template is read from StreamingAssets; in every
		// other case it is read from the persistent base copy.
		if (Application.isEditor && !Application.isPlaying)
			Storage.WriteTo(Storage.ReadFromStreamingAssets(BASE_DB_NAME), DB_NAME);
		else
			Storage.WriteTo(Storage.ReadFromPersistent(BASE_DB_NAME), DB_NAME);
		SQLite.OpenAtPersistent(DB_NAME);
	}

	/// <summary>
	/// Stores the run as lastRecord and folds it into totalRecord, then sets the total's charId to
	/// the most-used character.
	/// </summary>
	public void SaveRecord(RecordData newRecord)
	{
		playerData.lastRecord = newRecord;

		// Coins are not summed from the run; they build up only through AddCoinCollected, so the
		// old total's count is put back.
		var total = playerData.totalRecord + newRecord;
		total.coinCollected = playerData.totalRecord.coinCollected;

		// Each step moves charId to a character with a strictly higher count, so it ends on a
		// maximum. Example: counts {1:5, 2:8} and charId 1 gives 2. On a tie the current id stays,
		// and with an empty counter the summed charId is kept.
		foreach (var pair in playerData.usageCounter)
			if (!playerData.usageCounter.ContainsKey(total.charId) || pair.Value > playerData.usageCounter[total.charId])
				total.charId = pair.Key;

		playerData.totalRecord = total;
		AutoSave();
	}

	/// <summary>
	/// Clears both records, including the coin totals kept in totalRecord.
	/// </summary>
	public void ResetRecord()
	{
		playerData.lastRecord = default(RecordData);
		playerData.totalRecord = default(RecordData);
		AutoSave();
	}
	#endregion

	#region Using char
	public int selectedChar
	{
		get { return playerData.selectedChar; }
		set
		{
			playerData.selectedChar = value;
			AutoSave();
		}
	}

	public int selectedSkin
	{
		get { return playerData.selectedSkin; }
		set
		{
			playerData.selectedSkin = value;
			AutoSave();
		}
	}

	public int lastOwnedChar
	{
		get { return playerData.lastOwnedChar; }
	}

	public int lastOwnedSkin
	{
		get { return playerData.lastOwnedSkin; }
	}
	#endregion

	#region Relic handling
	/// <summary>
	/// Return equipped relic on this character,
	/// up to new method to apply bonus to the rest of the party
	/// </summary>
	public int GetEquippedRelic(int charID)
	{
		if (!playerData.equippedRelic.ContainsKey(charID))
		{
			playerData.equippedRelic.Add(charID, -1);
			AutoSave();
		}
		return playerData.equippedRelic[charID];
	}
	/// <summary>
	/// Get who is the equipper of the relic by inventory id
	/// </summary>
	public int GetEquipper(int inventoryID)
	{
		foreach (var pair in playerData.equippedRelic)
			if (pair.Value == inventoryID)
				return pair.Key;
		return -1;
	}

	public void SetEquippedRelic(int charID, int inventoryID)
	{
		playerData.equippedRelic[charID] = inventoryID;
		AutoSave();
	}

	/// <summary>
	/// Check if this inventory id is equipped,
	/// maybe it's not but just to be safe
	/// </summary>
	public bool IsEquipped(int inventoryID)
	{
		foreach (var invId in playerData.equippedRelic.Values)
			if (invId == inventoryID)
				return true;
		return false;
	}

	/// <summary>
	/// Records the character and skin as last owned and adds one to that character's use count,
	/// starting at 1. SaveRecord reads these counts.
	/// </summary>
	public void SaveUsedCharacter(int charID, int skinID)
	{
		playerData.lastOwnedChar = charID;
		playerData.lastOwnedSkin = skinID;

		if (playerData.usageCounter.ContainsKey(charID))
			playerData.usageCounter[charID]++;
		else
			playerData.usageCounter[charID] = 1;
		AutoSave();
	}

	public void AddCoinCollected(int value)
	{
		// The record is read, changed and assigned back, so the change reaches playerData whether
		// RecordData is a value or a reference type.
		var temp = playerData.totalRecord;
		temp.coinCollected = temp.coinCollected + value;
		playerData.totalRecord = temp;
		AutoSave();
	}

	public void AddCoinSpent(int value)
	{
		var temp = playerData.totalRecord;
		temp.coinSpent = temp.coinSpent + value;
		playerData.totalRecord = temp;
		AutoSave();
	}

	/// <summary>
	/// Goes through GetUpgradeData, so a character with no entry first gets four zero levels;
	/// uIndex must fall within that character's array.
	/// </summary>
	public void SaveUpgradeLevel(int charID, int uIndex, int newLevel)
	{
		GetUpgradeData(charID)[uIndex] = newLevel;
		AutoSave();
	}
	/// <summary>
	/// A new character gets an array of four zeros. The array itself is returned, so writing into
	/// it changes the stored data directly.
	/// </summary>
	public SecureInt[] GetUpgradeData(int charID)
	{
		if (!playerData.upgradeData.ContainsKey(charID))
		{
			playerData.upgradeData.Add(charID, new SecureInt[] { 0, 0, 0, 0 });
			AutoSave();
		}
		return playerData.upgradeData[charID];
	}

	/// <summary>
	/// Level and XP are created together at 0, so either getter sets up both entries.
	/// </summary>
	public int GetCharLevel(int charID)
	{
		if (!playerData.charLevel.ContainsKey(charID))
		{
			playerData.charLevel.Add(charID, 0);
			playerData.charXp.Add(charID, 0);
			AutoSave();
		}

		return playerData.charLevel[charID];
	}

	public int GetCharXp(int charID)
	{
		if (!playerData.charXp.ContainsKey(charID))
		{
			playerData.charLevel.Add(charID, 0);
			playerData.charXp.Add(charID, 0);
			AutoSave();
		}

		return playerData.charXp[charID];
	}

	public void SaveCharLevel(int charID, int level, int xp)
	{
		playerData.charLevel[charID] = level;
		playerData.charXp[charID] = xp;
		AutoSave();
	}

	/// <summary>
	/// Stamina starts at 0 for a character seen for the first time.
	/// </summary>
	public int GetStamina(int charID)
	{
		if (!playerData.charStamina.ContainsKey(charID))
		{
			playerData.charStamina.Add(charID, 0);
			AutoSave();
		}
		return playerData.charStamina[charID];
	}

	public void SetStamina(int charID, int stamina)
	{
		playerData.charStamina[charID] = stamina;
		AutoSave();
	}

	/// <summary>
	/// Starts at 0 for a new character; SetLastAdded overwrites the value as given.
	/// </summary>
	public double GetLastAdded(int charID)
	{
		if (!playerData.lastAdded.ContainsKey(charID))
		{
			playerData.lastAdded.Add(charID, 0);
			AutoSave();
		}
		return playerData.lastAdded[charID];
	}

	public void SetLastAdded(int charID, double lastUsed)
	{
		playerData.lastAdded[charID] = lastUsed;
		AutoSave();
	}
	#endregion

	#region Roll data
	public long blessingLastRoll
	{
		get { return playerData.blessingLastRoll; }
		set
		{
			playerData.blessingLastRoll = value;
			AutoSave();
		}
	}
	#endregion

	#region Unlockable
	/// <summary>
	/// Counts only entries set to true; ids added with false by IsZombieUnlocked do not count.
	/// </summary>
	public int GetUnlockedZombiesCount()
	{
		int result = 0;
		foreach (var unlocked in playerData.unlockedZombie.Values)
			if (unlocked) result ++;
		return result;
	}

	public bool IsZombieUnlocked(int id)
	{
		if (!playerData.unlockedZombie.ContainsKey(id))
		{
			playerData.unlockedZombie.Add(id, false);
			AutoSave();
		}
		return playerData.unlockedZombie[id];
	}

	/// <summary>
	/// No AutoSave here or in LockZombie; the change reaches storage with the next save made by
	/// another setter or SavePlayerData.
	/// </summary>
	public void UnlockZombie(int id)
	{
		playerData.unlockedZombie[id] = true;
	}

	public void LockZombie(int id)
	{
		playerData.unlockedZombie[id] = false;
	}

	public bool IsStageUnlocked(int id)
	{
		if (!playerData.unlockedStage.ContainsKey(id))
		{
			playerData.unlockedStage.Add(id, false);
			AutoSave();
		}
		return playerData.unlockedStage[id];
	}

	public void UnlockStage(int id)
	{
		playerData.unlockedStage[id] = true;
		AutoSave();
	}

	public void LockStage(int id)
	{
		playerData.unlockedStage[id] = false;
		AutoSave();
	}

	public int GetStageScore(int id)
	{
		if (!playerData.stageScore.ContainsKey(id))
		{
			playerData.stageScore.Add(id, 0);
			AutoSave();
		}
		return playerData.stageScore[id];
	}

	public void SetStageScore(int id, int score)
	{
		playerData.stageScore[id] = score;
		AutoSave();
	}

	/// <summary>
	/// Returns null when no slot has this inventory id.
	/// </summary>
	public RelicInventorySlot GetRelicSlot(int id)
	{
		RelicInventorySlot result = null;
		_relicInventory.TryGetValue(id, out result);
		return result;
	}

	public IEnumerable<RelicInventorySlot> GetAllRelicSlot() {
		return _relicInventory.Values;
	}

	public int GetRelicSlotCount() {
		return _relicInventory.Count;
	}

	/// <summary>
	/// The next free id is one past the largest key, not the first gap. Example: keys {0, 2, 5}
	/// give 6, and an empty inventory gives 0.
	/// </summary>
	public int GetRelicSlotId() {
		return _relicInventory.Keys.Count <= 0 ? 0 : _relicInventory.Keys.Max() + 1;
	}

	public void AddRelic(RelicInventorySlot slot)
	{
		// Dictionary.Add throws if the inventory id is already present; SetRelic replaces an
		// existing slot instead.
		_relicInventory.Add(slot.inventoryId, slot);
		AutoSave();
	}

	public void SetRelic(RelicInventorySlot slot)
	{
		if (_relicInventory.ContainsKey(slot.inventoryId)) {
			_relicInventory[slot.inventoryId] = slot;
			AutoSave();
		} else{
			AddRelic(slot);
		}
	}

	public void RemoveRelic(int id)
	{
		_relicInventory.Remove(id);
		AutoSave();
	}
	#endregion
}

/// <summary>
/// This object hold PlayerData object
/// with SecuredNumber (ObscuredInt)
/// assured safer data
/// </summary>
public class PlayerDataSecured
{
	/// <summary>
	/// The same fields as PlayerData, with counters held as SecureInt. The dictionaries with plain
	/// value types are shared by reference with the PlayerData they come from or are turned into.
	/// </summary>
	public RecordData lastRecord;
	public RecordData totalRecord;
	public int selectedChar;
	public int selectedSkin;
	public int lastOwnedChar;
	public int lastOwnedSkin;
	public Dictionary<int, int> equippedRelic;
	public Dictionary<int, int> usageCounter;
	public Dictionary<int, SecureInt> charLevel;
	public Dictionary<int, SecureInt> charXp;
	public Dictionary<int, SecureInt[]> upgradeData;
	public Dictionary<int, SecureInt> charStamina;
	public Dictionary<int, double> lastAdded;
	public long blessingLastRoll;
	public Dictionary<int, bool> unlockedZombie;
	public Dictionary<int, bool> unlockedStage;
	public Dictionary<int, SecureInt> stageScore;

	/// <summary>
	/// Fresh state: zeros, default records and empty dictionaries, so the manager's getters can add
	/// entries without null checks.
	/// </summary>
	public PlayerDataSecured()
	{
		lastRecord = default(RecordData);
		totalRecord = default(RecordData);
		selectedChar = 0;
		selectedSkin = 0;
		lastOwnedChar = 0;
		lastOwnedSkin = 0;
		equippedRelic = new Dictionary<int, int>();
		usageCounter = new Dictionary<int, int>();
		charLevel = new Dictionary<int, SecureInt>();
		charXp = new Dictionary<int, SecureInt>();
		upgradeData = new Dictionary<int, SecureInt[]>();
		charStamina = new Dictionary<int, SecureInt>();
		lastAdded = new Dictionary<int, double>();
		blessingLastRoll = 0;
		unlockedZombie = new Dictionary<int, bool>();
		unlockedStage = new Dictionary<int, bool>();
		stageScore = new Dictionary<int, SecureInt>();
	}

	public PlayerDataSecured(PlayerData data)
	{
		lastRecord = data.lastRecord;
		totalRecord = data.totalRecord;
		selectedChar = data.selectedChar;
		selectedSkin = data.selectedSkin;
		lastOwnedChar = data.lastOwnedChar;
		lastOwnedSkin = data.lastOwnedSkin;
		// These dictionaries are assigned, not copied, so the loaded PlayerData and this object
		// share the same instances.
		equippedRelic = data.equippedRelic;
		usageCounter = data.usageCounter;
		// Each SecureInt dictionary is rebuilt entry by entry, using SecureInt's conversion from
		// int.
		charLevel = new Dictionary<int, SecureInt>();
		foreach (var pair in data.charLevel)
			charLevel.Add(pair.Key, pair.Value);
		charXp = new Dictionary<int, SecureInt>();
		foreach (var pair in data.charXp)
			charXp.Add(pair.Key, pair.Value);
		upgradeData = new Dictionary<int, SecureInt[]>();
		foreach (var pair in data.upgradeData)
		{
			// Each upgrade array is copied into a new SecureInt array of the same length, so the
			// raw arrays are not referenced afterwards.
			var temp = new SecureInt[pair.Value.Length];
			for (int i = 0; i < pair.Value.Length; i++) { temp[i] = pair.Value[i]; }
			upgradeData.Add(pair.Key, temp);
		}
		charStamina = new Dictionary<int, SecureInt>();
		foreach (var pair in data.charStamina)
			charStamina.Add(pair.Key, pair.Value);
		lastAdded = data.lastAdded;
		blessingLastRoll = data.blessingLastRoll;
		unlockedZombie = data.unlockedZombie;
		unlockedStage = data.unlockedStage;
		stageScore = new Dictionary<int, SecureInt>();
		foreach (var pair in data.stageScore)
			stageScore.Add(pair.Key, pair.Value);
	}

	/// <summary>
	/// Builds a plain PlayerData for serialization. SecureInt values go into new int collections,
	/// while the plain dictionaries are handed over as the same instances.
	/// </summary>
	public PlayerData GetRawData()
	{
		var result = new PlayerData();
		result.lastRecord = lastRecord;
		result.totalRecord = totalRecord;
		result.selectedChar = selectedChar;
		result.selectedSkin = selectedSkin;
		result.lastOwnedChar = lastOwnedChar;
		result.lastOwnedSkin = lastOwnedSkin;
		result.equippedRelic = equippedRelic;
		result.usageCounter = usageCounter;
		result.charLevel = new Dictionary<int, int>();
		foreach (var pair in charLevel)
			result.charLevel.Add(pair.Key, pair.Value);
		result.charXp = new Dictionary<int, int>();
		foreach (var pair in charXp)
			result.charXp.Add(pair.Key, pair.Value);
		result.upgradeData = new Dictionary<int, int[]>();
		foreach (var pair in upgradeData)
		{
			var temp = new int[pair.Value.Length];
			for (int i = 0; i < pair.Value.Length; i++) { temp[i] = pair.Value[i]; }
			result.upgradeData.Add(pair.Key, temp);
		}
		result.charStamina = new Dictionary<int, int>();
		foreach (var pair in charStamina)
			result.charStamina.Add(pair.Key, pair.Value);
		result.lastAdded = lastAdded;
		result.blessingLastRoll = blessingLastRoll;
		result.unlockedZombie = unlockedZombie;
		result.unlockedStage = unlockedStage;
		result.stageScore = new Dictionary<int, int>();
		foreach (var pair in stageScore)
			result.stageScore.Add(pair.Key, pair.Value);
		return result;
	}
}
