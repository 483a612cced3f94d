/*
 * Boots to the main menu, mostly with the control not yet chosen, then works the menus, the option
 * dialog, the control schemes, the tutorial modules and the story dialog through direct calls,
 * clicks and key presses. Navigation checks go through Showing, which needs the UI state, the
 * loaded scene and an active object to agree, so each change is polled until the screen settles.
 * The settings test boots twice in one test and resets the player loop in between, to see which
 * saved values are applied at start.
 */
using UnityEngine;
using Xunit;

// Menus, options and control schemes, tutorials and stories: from the boot scene to the main menu, then the game's calls.
public class MenuTests : GameTest
{
	static UIController UI { get { return UIController.Instance; } }
	static ApplicationController App { get { return ApplicationController.Instance; } }

	[Fact]
	public void DetailMenuOpensAndBackReturnsThenADialogClosesOnBack()
	{
		ToMainMenu(false);
		// GoToTemple is called directly, where ToHub clicks TempleBtn instead.
		GameObject.Find("MainMenu").GetComponent<SidePanel>().GoToTemple();
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(ApplicationController.AppState.Menu, App.state);
		var hub = GameObject.Find("MenuHub").GetComponent<MenuHub>();
		// GoTo is handed a bare object named BtnCharacter; its name alone picks the Character
		// menu.
		hub.GoTo(new GameObject("BtnCharacter"));
		Assert.True(PlayerLoop.RunUntil(() => Showing("Character")));
		// The hub is hidden rather than destroyed while a detail menu shows, so Back can reveal it
		// again.
		Assert.False(hub.gameObject.activeInHierarchy);
		// The application's Back leaves the detail menu; the hub's own Back then returns to the
		// main menu and its app state.
		App.Back();
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		hub.Back();
		Assert.True(PlayerLoop.RunUntil(() => Showing("MainMenu")));
		Assert.Equal(ApplicationController.AppState.MainMenu, App.state);

		UI.ShowMessage("Title", "Text");
		// The dialog is found by its title, since other message dialogs may already be open.
		var dialog = System.Array.Find(Object.FindObjectsOfType<MessageDialog>(), d => d.title.text == "Title");
		Assert.Equal("Text", dialog.message.text);
		// Escape closes the top dialog as Back does; two frames let it be destroyed.
		Input.PressKey(KeyCode.Escape);
		PlayerLoop.RunFrames(2);
		Assert.True(dialog == null);
		Assert.True(Showing("MainMenu"));
	}

	[Fact]
	public void FirstPlayAsksForTheControlThenTheChosenSchemeInstalls()
	{
		ToMainMenu(false);
		// Starting a mode before the control is chosen opens OptionDialog instead.
		GameObject.Find("MainMenu").GetComponent<MainMenu>().StartOtherMode("MainScene");
		Assert.True(PlayerLoop.RunUntil(() => Showing("OptionDialog")));
		PlayerLoop.RunFrames(2);
		// Showing the dialog already records the choice as made and keeps the manual touch scheme
		// as the current control.
		Assert.Equal(1, (int)SecurePrefs.GetInt("had_chosen_control", 0));
		Assert.Equal(ControlScheme.TOUCH_MANUAL_CONTROL, ControlScheme.GetControlString());
		// OnClick is sent straight to the Button option, and the scheme is read with no frames run
		// in between.
		UICamera.Notify(GameObject.Find("OptionDialog").transform.Find("Button").gameObject, "OnClick", null);
		var scheme = ControlScheme.GetControl();
		Assert.Equal("Button", scheme.name);
		var player = new GameObject("Player");
		// Install adds the PlayerControl to the player and returns it; its GUI must then be
		// active.
		var control = scheme.Install(player);
		Assert.Same(control, player.GetComponent<PlayerControl>());
		Assert.True(control.gui.gameObject.activeInHierarchy);
		scheme.UnInstall(player);
		// The step lets the removal done by UnInstall take effect before the check.
		PlayerLoop.Step();
		Assert.Null(player.GetComponent<PlayerControl>());
	}

	[Fact]
	public void SavedGraphicsQualityAndParallaxApplyAtStartAndParallaxDefaultsOn()
	{
		// Quality 1 is saved before the boot to check that it is applied at start.
		SecurePrefs.SetInt("graphic_settings", 1);
		ToMainMenu(false);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		// No parallax value was saved, yet it reads 1 after the boot, so the boot writes the
		// default as on.
		Assert.Equal(1, (int)SecurePrefs.GetInt("parallax_settings", -1));
		SecurePrefs.SetInt("parallax_settings", 0);
		// Reset restores the engine world before the second boot; the saved prefs stay.
		PlayerLoop.Reset();
		ToMainMenu(false);
		// The saved 0 survives the boot: the default only fills a missing value.
		Assert.Equal(0, (int)SecurePrefs.GetInt("parallax_settings", -1));
	}

	[Fact]
	public void TutorialWaitsForAnotherModuleAndWaitingObjectsShowWhenDone()
	{
		ToMainMenu(false);
		var modules = TutorialManager.Instance.GetComponentsInChildren<TutorialModule>(true);
		var temple = System.Array.Find(modules, m => m.name == "Temple");
		// The boot marks FirstRun done even though the control was not chosen.
		Assert.True(System.Array.Find(modules, m => m.name == "FirstRun").IsDone);
		var go = new GameObject("Marker");
		var marker = go.AddComponent<DisableObjectWaitingModule>();
		marker.modulesToWait = new[] { temple };
		// Inverted: shown while Temple runs, then removed once it is done.
		marker.invert = true;
		// Not inverted: hidden while the module runs, shown once it is done.
		var shown = new GameObject("Shown");
		shown.AddComponent<DisableObjectWaitingModule>().modulesToWait = new[] { temple };
		// After Chest starts, Temple reads as done and no longer started, which is what the
		// markers react to.
		TutorialManager.Instance.StartTutorial("Temple");
		PlayerLoop.RunFrames(3);
		Assert.True(temple.isStarted && !temple.IsDone);
		Assert.True(go.activeSelf && !shown.activeSelf);
		TutorialManager.Instance.StartTutorial("Chest");
		PlayerLoop.RunFrames(3);
		Assert.True(temple.IsDone && !temple.isStarted);
		// The inverted marker's component is destroyed and its object hidden, while the plain one
		// now shows.
		Assert.True(marker == null && !go.activeSelf);
		Assert.True(shown.activeSelf);
	}

	[Fact]
	public void StoryDialogShowsItsTextAndClearsWhatIsMissing()
	{
		ToMainMenu(false);
		var prefab = Resources.Load<GameObject>(App.intro);
		// Show passes its extra strings to the dialog; with two strings, the second fills the
		// description.
		var story = UI.Show(prefab, "Once", "upon").GetComponent<StoryDialog>();
		Assert.Equal("upon", story.descLabel.text);
		story.Close();
		// With one string, the description is cleared to empty instead of keeping "upon" from the
		// last dialog.
		story = UI.Show(prefab, "Again").GetComponent<StoryDialog>();
		Assert.Equal("Again", story.storyLabel.text);
		Assert.Equal("", story.descLabel.text);
	}
}
