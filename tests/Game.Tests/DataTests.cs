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

	[Fact]
	public void NewerBaseDataKeepsUnlockableProgress()
	{
		Boot();
		SQLite.ExecuteQuery("UPDATE unlockables SET progress = 7, status = 1 WHERE id = 1", false);
		PlayerLoop.Reset();
		// The next download brings a base of a higher version: Load copies it and carries the progress over.
		SQLite.OpenAtPersistent(PlayerDataManager.BASE_DB_NAME);
		SQLite.ExecuteQuery("PRAGMA user_version = 9", false);
		SQLite.Close();
		new GameObject("Data").AddComponent<PlayerDataManager>().Load();
		Assert.Equal(9, (int)SQLite.ExecuteQuery("PRAGMA user_version")[0]["user_version"]);
		var row = SQLite.ExecuteQuery("SELECT progress, status FROM unlockables WHERE id = ?", true, 1)[0];
		Assert.Equal(7f, System.Convert.ToSingle(row["progress"]));
		Assert.Equal(1, (int)row["status"]);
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
