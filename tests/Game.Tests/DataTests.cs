using UnityEngine;
using Xunit;

/// The save and the base data: PlayerDataManager over Storage and SQLite, fed by DummyBackendService.
public class DataTests : GameTest
{
	static PlayerDataManager Boot()
	{
		return LoadSave(new GameObject("Data"));
	}

	[Fact]
	public void SaveSurvivesAReload()
	{
		Boot().SaveCharLevel(1, 5, 42);
		PlayerLoop.Reset();
		var manager = Boot();
		Assert.Equal(5, manager.GetCharLevel(1));
		Assert.Equal(42, manager.GetCharXp(1));
	}

	// The next download brings a base of a higher version: Load copies it and carries the save over.
	static PlayerDataManager Upgrade(int version)
	{
		PlayerLoop.Reset();
		SQLite.OpenAtPersistent(PlayerDataManager.BASE_DB_NAME);
		SQLite.ExecuteQuery("PRAGMA user_version = " + version, false);
		SQLite.Close();
		var manager = new GameObject("Data").AddComponent<PlayerDataManager>();
		manager.Load();
		return manager;
	}

	[Fact]
	public void NewerBaseDataKeepsUnlockableProgress()
	{
		Boot().AddRelic(new RelicInventorySlot { inventoryId = 0, relicId = 1, star = 2 });
		SQLite.ExecuteQuery("UPDATE unlockables SET progress = 7, status = 1 WHERE id = 1", false);
		// A row the old database lacks, and an old relic row whose id the inventory already holds.
		SQLite.ExecuteQuery("DELETE FROM unlockables WHERE id = 100", false);
		SQLite.ExecuteQuery("INSERT INTO relic_inventory VALUES (0, 3, 1, 0)", false);
		var manager = Upgrade(9);
		Assert.Equal(9, (int)SQLite.ExecuteQuery("PRAGMA user_version")[0]["user_version"]);
		var row = SQLite.ExecuteQuery("SELECT progress, status FROM unlockables WHERE id = ?", true, 1)[0];
		Assert.Equal(7f, System.Convert.ToSingle(row["progress"]));
		Assert.Equal(1, (int)row["status"]);
		Assert.Equal(10f, System.Convert.ToSingle(SQLite.ExecuteQuery("SELECT goal FROM unlockables WHERE id = 100")[0]["goal"]));
		Assert.Equal(3, manager.GetRelicSlot(0).relicId);
		Assert.True(manager.autoSave);
		// An old database with no unlockables leaves the base rows as they are.
		SQLite.ExecuteQuery("DELETE FROM unlockables", false);
		Upgrade(10);
		Assert.Equal(10, SQLite.ExecuteQuery("SELECT id FROM unlockables").Count);
		Assert.DoesNotContain(Debug.history, e => e.type == LogType.Error || e.type == LogType.Exception);
	}

	[Fact]
	public void CharacterManagerReadsTheRosterFromBaseData()
	{
		Boot();
		var roster = CharacterManager.GetAllCharacters();
		Assert.True(roster.Length >= 2);
		Assert.Same(roster[1], CharacterManager.GetCharacter(roster[1].id));
		Assert.Equal(PlayerCharacter.PREFIX + roster[1].id, roster[1].storeId);
	}
}
