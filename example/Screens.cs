// The host's walk through the screens as a player clicks them from the main menu: options, rewards, the temple's menus, a level.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Fentaza.Framework;
using UnityEngine;

public static partial class Program
{
	// Clicks the button at "Root/child/path" (the root: any active object of that name, or its clone); a missing one fails the run.
	static bool Click(string path)
	{
		// Splits at the first slash only: "Character/NextBtn" gives the root Character and the
		// child path NextBtn, which Transform.Find resolves whole.
		var parts = path.Split(new[] { '/' }, 2);
		var root = GameObject.Find(parts[0]) ?? GameObject.Find(parts[0] + "(Clone)");
		var t = root == null ? null : parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
		// A missing or inactive button is logged as a Step whose condition never holds, which
		// marks the run failed and returns false.
		if (t == null || !t.gameObject.activeInHierarchy) return Step("no button " + path, () => false, 0);
		UICamera.Notify(t.gameObject, "OnClick", null);
		// Two frames let the click's handlers run before the caller checks the result.
		PlayerLoop.RunFrames(2);
		return true;
	}

	/// <summary>
	/// Empty labels are dropped, so the joined text has no empty fields between slashes.
	/// </summary>
	static string Texts(Component c) { return string.Join(" / ", c.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(s => !string.IsNullOrEmpty(s))); }

	// Clicks a play button; the first play asks for the control scheme before the game starts.
	static void Play(string button)
	{
		// Read before the click: a zero here is what makes the control option dialog step below
		// run.
		bool first = (int)SecurePrefs.GetInt("had_chosen_control", 0) == 0;
		Click(button);
		if (!first) return;
		Step("first play: the control option dialog", () => Showing("OptionDialog"));
		Click("OptionDialog/Button");
		Click("OptionDialog/CloseBtn");
	}

	static void Options()
	{
		Click("MainMenu/OptionBtn");
		var dialog = UnityEngine.Object.FindObjectOfType<OptionDialog>();
		Step("option dialog (control / quality / parallax): " + (dialog == null ? "none" : Texts(dialog)), () => dialog != null);
		if (dialog == null) return;
		Click("OptionDialog/Button");
		Click("OptionDialog/CloseBtn");
		// A destroyed dialog compares equal to null under Unity's equality. The step also expects
		// the virtual-button scheme after the click on Button.
		Step("option dialog closed, control " + ControlScheme.GetControlString(), () => dialog == null && Showing("MainMenu") && ControlScheme.GetControlString() == ControlScheme.VBUTTON_CONTROL);
	}

	static void Reward(FentazaServer server)
	{
		// Queues one reward item on the test server under this device's ID, so the reward screen
		// has a row to list.
		server.Items[DeviceInfo.GetUniqueID()] = new List<JsonObject> { new JsonObject { ["title"] = "Gift", ["message"] = "50 gems" } };
		Click("MainMenu/RewardBtn");
		TTNotificationView view = null;
		// The lambda assigns view, so later checks see what the step last found; it waits up to
		// 100 frames for the Loading child to hide.
		Step("reward screen", () => (view = UnityEngine.Object.FindObjectOfType<TTNotificationView>()) != null && !view.transform.Find("Loading").gameObject.activeSelf, 100);
		// After a timeout view can still be null, and the rest is skipped.
		if (view == null) return;
		Console.WriteLine("  rewards: " + string.Join(", ", view.GetComponentInChildren<UINotificationScrollView>().items));
		Click("TTNotificationView/Header/Back");
		Step("reward screen closed", () => view == null && Showing("MainMenu"), 10);
	}

	static void Temple()
	{
		Click("MainMenu/TempleBtn");
		Step("temple: detail menu MenuHub in " + Scenes.Menu, () => Showing("MenuHub"));
		var hub = GameObject.Find("MenuHub").GetComponent<MenuHub>();
		Console.WriteLine("  markers (almanac / blessing / hero / chest): " + string.Join(" / ", new[] { hub.almanacMarker, hub.freeBlessingMarker, hub.characterMarker, hub.chestStashMarker }.Select(m => m.activeSelf ? "on" : "off")));
		Click("MenuHub/BtnCharacter");
		if (Step("character menu", () => Showing("Character")))
		{
			var menu = GameObject.Find("Character").GetComponent<CharacterMenu>();
			var roster = new List<string>();
			// Visits each character once through NextBtn and reads the panel it shows; while the
			// select button is hidden, the price is added.
			foreach (var _ in CharacterManager.GetAllCharacters())
			{
				roster.Add(menu.characterPanel.nameLabel.text + (menu.selectBtn.activeSelf ? "" : " (" + menu.price.text + " gems)"));
				Click("Character/NextBtn");
			}
			Console.WriteLine("  roster: " + string.Join(", ", roster));
			Click("Character/SelectBtn");
			// Selects whichever character the panel shows after the cycle, then checks it became
			// the selected one.
			Step("hero selected: " + CharacterManager.selectedCharacter.name, () => CharacterManager.selectedCharacter.id == menu.characterPanel.activeChar.id);
			Click("Character/BackBtn");
			Step("back to the hub", () => Showing("MenuHub"));
		}
		Click("MenuHub/BtnRecord");
		if (Step("statistics menu", () => Showing("Record")))
		{
			var grid = GameObject.Find("Record").GetComponent<RecordDialog>().grid.transform;
			// Prints at most the first four grid rows, with each row's separators turned into
			// spaces, then the full row count.
			Console.WriteLine("  " + string.Join(", ", Enumerable.Range(0, Math.Min(4, grid.childCount)).Select(i => Texts(grid.GetChild(i)).Replace(" / ", " "))) + ", ... (" + grid.childCount + " lines)");
			Click("Record/BackBtn");
			Step("back to the hub", () => Showing("MenuHub"));
		}
		Click("MenuHub/BtnBlessing");
		if (Step("blessing menu", () => Showing("Blessing")))
		{
			Click("Blessing/FreeRollBtn");
			var b = GameObject.Find("Blessing").GetComponent<BlessingMenu>();
			Console.WriteLine("  free roll: " + b.resultLabel.text + "; tokens (Zeus / Poseidon / Hades): " + b.zeusLabel.text + " / " + b.poseidonLabel.text + " / " + b.hadesLabel.text);
			// Leaves through the Escape key rather than a button, so the back-button path is
			// walked too.
			Input.PressKey(KeyCode.Escape);
			Step("back key: back to the hub", () => Showing("MenuHub"));
		}
		Click("MenuHub/BtnAlmanac");
		if (Step("almanac", () => Showing("Almanac")))
		{
			var grid = GameObject.Find("Almanac").GetComponent<AlmanacMenu>().grid.transform;
			// Keeps only the first non-empty label of each row.
			Console.WriteLine("  " + string.Join(", ", Enumerable.Range(0, grid.childCount).Select(i => Texts(grid.GetChild(i)).Split(" / ")[0])));
			Click("Almanac/BackBtn");
			Step("back to the hub", () => Showing("MenuHub"));
		}
		Click("MenuHub/BtnRelic");
		if (Step("relic menu", () => Showing("Relic")))
		{
			Click("Relic/BackBtn");
			Step("back to the hub", () => Showing("MenuHub"));
		}
		Click("MenuHub/ChestStashBtn");
		var stash = UnityEngine.Object.FindObjectOfType<ChestStashDialog>();
		// stash was looked up once, right after the click, so a dialog that appears later is not
		// seen within these 10 frames.
		if (Step("chest stash: " + (stash == null ? "none" : stash.grid.transform.childCount + " kinds of chest"), () => stash != null, 10))
		{
			Click("ChestStash/CloseBtn");
			Step("chest stash closed", () => stash == null && Showing("MenuHub"), 10);
		}
		Click("MenuHub/BackBtn");
		Step("back to the main menu", () => Showing("MainMenu"));
	}

	// Level select: the first world and stage, played until the hero falls; the revive menu's give-up ends it.
	static void Level()
	{
		Click("MainMenu/LevelSelectBtn");
		var dialog = UnityEngine.Object.FindObjectOfType<LevelSelectDialog>();
		// Lists the active world entries, showing an empty label as (locked); with no dialog the
		// level walk ends here.
		if (!Step("level select: " + (dialog == null ? "none" : string.Join(", ", dialog.worldGrid.GetChildList().Where(w => w.gameObject.activeSelf).Select(w => w.Find("Label").GetComponent<UILabel>().text).Select(n => n == "" ? "(locked)" : n))), () => dialog != null, 10)) return;
		PlayerLoop.RunSeconds(0.2f); // the carousel centres the latest world after 0.1 s; a tap before that only centres
		Click("LevelSelectDialog/WorldPanel/WorldGrid/world00000");
		// Looked up before the world is opened; a null stage only changes the printed text, not
		// the step's condition.
		var stage = dialog.stageGrid.transform.Find("stage00000");
		Step("world " + dialog.worldTitle.text + ", stage (title / coins / exp / stamina): " + (stage == null ? "none" : Texts(stage)), () => dialog.stagePanel.activeSelf, 10);
		PlayerLoop.RunSeconds(0.2f);
		Play("LevelSelectDialog/StagePanel/StageGrid/stage00000/PlayBtn");
		if (!Step("level game (NormalMode) in " + Scenes.Main, () => GameController.Instance is NormalMode g && g.state == GameController.GameState.Run)) return;
		var game = (BasicGame)GameController.Instance;
		// No keys are held here, so the idle hero is left to the zombies until the revive menu
		// shows.
		Fall(game, "the hero falls to the zombies: the revive menu");
		Click("ReviveMenu/GiveUpBtn");
		// Found once, right after the give-up click; the step fails unless it was already there.
		var result = UnityEngine.Object.FindObjectOfType<GameOverDialog>();
		Step("given up: game over shows " + (result == null ? "nothing" : $"score {result.scoreLabel.text}, coins {result.coinLabel.text}, exp {result.expLabel.text}"), () => game.state == GameController.GameState.GameOver && result != null, 10);
		Click("GameOverDialog/HomeBtn");
		Step("main menu", () => Showing("MainMenu"));
	}
}
