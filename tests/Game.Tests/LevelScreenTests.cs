/*
 * Walks the level select, stamina refill, loading screen, statistics and chest stash screens by
 * clicking their buttons from the main menu, then checks the data each screen changes.
 * ToFirstStage is the shared path: it boots to the main menu, opens level select and picks the
 * first world, checking that the stage panel replaced the world panel and that the first stage is
 * titled Graveyard 1. Destroyed dialogs are checked with == null, since Unity's overloaded
 * equality reports a destroyed object as null while the C# reference remains.
 */
using UnityEngine;
using Xunit;

// Level select, stamina refill, loading screen, statistics, chest stash: the screens as a player reaches them
// from the main menu, clicking their buttons.
public class LevelScreenTests : GameTest
{
	static UIController UI { get { return UIController.Instance; } }

	// Main menu -> level select -> the first world -> its first stage's play button.
	static LevelSelectDialog ToFirstStage()
	{
		ToMainMenu();
		Click(GameObject.Find("MainMenu").transform, "LevelSelectBtn");
		var dialog = Object.FindObjectOfType<LevelSelectDialog>();
		Click(dialog.worldGrid, "world00000");
		Assert.True(dialog.stagePanel.activeSelf && !dialog.worldPanel.activeSelf);
		// The title proves the stage grid was filled from the first world before any stage button
		// is used.
		Assert.Equal("Graveyard 1", dialog.stageGrid.transform.Find("stage00000/Title").GetComponent<UILabel>().text);
		return dialog;
	}

	[Fact]
	public void LevelSelectPicksAWorldAndStageAndPlaysItBackReturnsToTheWorlds()
	{
		var dialog = ToFirstStage();
		Click(dialog, "StagePanel/BackBtn");
		Assert.True(dialog.worldPanel.activeSelf && !dialog.stagePanel.activeSelf);
		Click(dialog.worldGrid, "world00000");
		// Stamina is read before play so that the cost of one stage can be checked; for example, 3
		// before must be 2 after.
		int stamina = CharacterManager.selectedCharacter.GetStamina();
		Click(dialog.stageGrid, "stage00000/PlayBtn");
		// Polled until the controller is a NormalMode in the Run state, since the stage loads
		// through a scene change.
		Assert.True(PlayerLoop.RunUntil(() => GameController.Instance is NormalMode g && g.state == GameController.GameState.Run));
		Assert.Equal(Scenes.Main, Application.loadedLevelName);
		Assert.Equal(0, StageManager.playedStage.id);
		Assert.Equal(stamina - 1, CharacterManager.selectedCharacter.GetStamina());
		// The level select dialog must be destroyed once the game runs.
		Assert.True(dialog == null);
	}

	[Fact]
	public void AStageUnlockedSinceTheWorldWasLastOpenedShowsWithoutItsLock()
	{
		var dialog = ToFirstStage();
		// The same transform is held across the reopen, so the row must be refreshed in place; a
		// rebuilt row would leave this reference destroyed.
		var second = dialog.stageGrid.transform.Find("stage00001");
		Assert.True(second.Find("Lock").gameObject.activeSelf);
		Click(dialog, "StagePanel/BackBtn");
		// The unlock happens while the stage panel is closed, so only reopening the world can show
		// it.
		PlayerDataManager.Instance.UnlockStage(1);
		Click(dialog.worldGrid, "world00000");
		Assert.True(second.Find("PlayBtn").gameObject.activeSelf);
		Assert.False(second.Find("Lock").gameObject.activeSelf);
	}

	[Fact]
	public void PlayRefusedForStaminaOpensTheRefillForThatCharacterAndThePanelShowsWhatItGives()
	{
		var dialog = ToFirstStage();
		var pc = CharacterManager.GetCharacter(0);
		// Character 0 is set to no stamina, with its last refill at the backend's current server
		// time, so no stamina has come back by the time Play is clicked.
		PlayerDataManager.Instance.SetStamina(0, 0);
		PlayerDataManager.Instance.SetLastAdded(0, ApplicationController.Instance.GetBackendService().ServerTime.ToUnix());
		Click(dialog.stageGrid, "stage00000/PlayBtn");
		// A refused play opens the refill dialog on top of level select instead of starting a
		// game; the main menu and the dialog both stay.
		var refill = Object.FindObjectOfType<SpeedUpDialog>();
		Assert.NotNull(refill);
		Assert.True(Showing("MainMenu") && dialog != null);
		// The label shows stamina over a maximum of 3, here 0/3.
		Assert.Equal("0/3", dialog.characterPanel.staminaLabel.text);
		Click(refill, "VideoBtn");
		// Up to 1000 frames are allowed for the video to finish and grant one stamina.
		Assert.True(PlayerLoop.RunUntil(() => pc.GetStamina() == 1, 1000));
		// One more step lets the label catch up with the new value, 1/3.
		PlayerLoop.Step();
		Assert.Equal("1/3", dialog.characterPanel.staminaLabel.text);
	}

	[Fact]
	public void LoadingScreenShowsTheScreenshotTakenAtTheSceneChange()
	{
		ToMainMenu();
		ToHub();
		// The search includes inactive children, so the setter is found even if the loading screen
		// is hidden by now.
		var shot = UI.GetComponentInChildren<ScreenShotSetter>(true);
		Assert.StartsWith("LoadingScreen", shot.transform.parent.name);
		// Same reference: the loading screen shows the very texture the application controller
		// holds.
		Assert.Same(ApplicationController.Instance.screenShot, shot.GetComponent<UITexture>().mainTexture);
	}

	[Fact]
	public void StatisticsMenuFromTheHubListsTheRecordsAndBackReturns()
	{
		ToMainMenu();
		var hub = ToHub();
		Click(hub, "BtnRecord");
		Assert.True(Showing("Record"));
		var records = GameObject.Find("Record").GetComponent<RecordDialog>();
		// The record grid holds 25 rows; row 1 is checked as a sample.
		Assert.Equal(25, records.grid.transform.childCount);
		var row = records.grid.transform.GetChild(1);
		Assert.Equal(Localization.Get("record.game.total"), row.Find("Label").GetComponent<UILabel>().text);
		// Values use the #,0 format, so 1234 games shows as 1,234.
		Assert.Equal(PlayerDataManager.Instance.totalRecord.totalGamesPlayed.ToString("#,0"), row.Find("Value").GetComponent<UILabel>().text);
		Click(records, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
	}

	[Fact]
	public void ChestStashListsHeldChestsAndOpensOne()
	{
		ToMainMenu();
		var hub = ToHub();
		// One chest of the first kind is given, then CheckAvailableStash is called so that the
		// stash flag reflects it.
		Store.Give(RelicManager.chests[0].storeId, 1);
		UI.CheckAvailableStash();
		// Relic slots are counted first, so the one relic the chest gives can be checked.
		int relics = PlayerDataManager.Instance.GetRelicSlotCount();
		Click(hub, "ChestStashBtn");
		var stash = Object.FindObjectOfType<ChestStashDialog>();
		Assert.Equal("1", stash.grid.transform.Find("chest00/Count").GetComponent<UILabel>().text);
		// Clicking the chest row opens it: one more relic slot, a chest balance back at 0, the
		// stash flag off and an empty grid.
		Click(stash.grid, "chest00");
		Assert.Equal(relics + 1, PlayerDataManager.Instance.GetRelicSlotCount());
		Assert.Equal(0, Store.GetBalance(RelicManager.chests[0].storeId));
		Assert.False(UI.isStashAvailable);
		Assert.Equal(0, stash.grid.GetChildList().Count);
		Click(stash, "CloseBtn");
		// Closing destroys the dialog and leaves the hub showing.
		Assert.True(stash == null && Showing("MenuHub"));
	}
}
