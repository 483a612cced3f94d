using System;
using System.IO;
using System.Reflection;
using Fentaza.Framework;
using Soomla.Store;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Base of the tests: a clean engine world and a fresh save folder for each test.
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir;

	protected GameTest()
	{
		saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveDir);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveDir);
		Debug.echo = false;
		PlayerLoop.Reset();
		Unhook();
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
		Unhook();
	}

	// Copies the base data as the backend does at start-up, then loads the save.
	protected static PlayerDataManager LoadSave(GameObject go)
	{
		var backend = go.AddComponent<DummyBackendService>();
		backend.dummyLoadDuration = 0.1f;
		backend.dummyProgressDelta = 0.5f;
		bool received = false;
		backend.GetFile(PlayerDataManager.BASE_DB_NAME, null, ok => received = ok);
		Assert.True(PlayerLoop.RunUntil(() => received, 100));
		var manager = go.AddComponent<PlayerDataManager>();
		manager.Load();
		return manager;
	}

	// The menu shows: the current state's, in its scene, and active.
	protected static bool Showing(string menu)
	{
		var s = UIController.Instance != null ? UIController.Instance.currentState : null;
		var go = GameObject.Find(menu);
		return s != null && s.menuName == menu && Application.loadedLevelName == s.sceneName && go != null && go.activeInHierarchy;
	}

	// Clicks the button as a player taps it, and lets the screen answer.
	protected static void Click(GameObject button)
	{
		UICamera.Notify(button, "OnClick", null);
		PlayerLoop.RunFrames(10);
	}

	protected static void Click(Component c, string path) { Click(c.transform.Find(path).gameObject); }

	// From the main menu to the temple's hub.
	protected static MenuHub ToHub()
	{
		Click(GameObject.Find("MainMenu").transform, "TempleBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		return GameObject.Find("MenuHub").GetComponent<MenuHub>();
	}

	// Boots to the main menu with the intro seen (and the control chosen, unless the test asks for the first play).
	protected static void ToMainMenu(bool controlChosen = true)
	{
		SecurePrefs.SetInt("intro_viewed", 1);
		if (controlChosen) SecurePrefs.SetInt("had_chosen_control", 1);
		Scenes.StartApp();
		Assert.True(PlayerLoop.RunUntil(() => Showing("MainMenu")));
	}

	// The game boots once a process; tests boot many times, so what a boot subscribed to static events, the hero and skin it cached, a paid market purchase a test readied, the zombies it listed and a pause it left go with it.
	static void Unhook()
	{
		foreach (var t in new[] { typeof(StoreEvents), typeof(FentazaSDK.InAppPurchase), typeof(FentazaSDK.Advertisement), typeof(Ads), typeof(CharacterManager) })
			foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
				if (f.GetValue(null) is Delegate d) f.SetValue(null, t == typeof(StoreEvents) ? d.GetInvocationList()[0] : null);
		foreach (var n in new[] { "_selectedCharacter", "_selectedSkin" })
			typeof(CharacterManager).GetField(n, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		SoomlaStore.TestMarketPaysNext = false;
		Zombie.zombies.Clear();
		Pausable.ResumeObject();
	}
}
