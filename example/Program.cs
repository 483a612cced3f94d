// The start: does the host's part (see README.md): boots the game, walks the menus and screens (Screens.cs), then plays (PlayGame, if present).
using System;
using UnityEngine;

public static partial class Program
{
	/// <summary>
	/// Set by any failed Step and never cleared, so one failure makes Main return 1 even when later
	/// steps pass.
	/// </summary>
	static bool failed;

	public static int Main(string[] args)
	{
		// Only a missing or empty variable gets the relative folder persistent; a value set by the
		// caller is kept.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", "persistent");
		// The using declaration keeps the server alive until Main returns, so it serves the whole
		// walk.
		using var server = FentazaServer.Start();
		Scenes.StartApp();
		Step("boot: connect, base data, save, sync", () => FindIntro() != null || Showing("MainMenu"));
		if (FindIntro() is StoryDialog intro)
		{
			Console.WriteLine("[ok] intro (first run); closing it");
			UICamera.Notify(intro.transform.Find("CloseBtn").gameObject, "OnClick", null);
		}
		Step("main menu", () => Showing("MainMenu"));
		PlayerLoop.RunSeconds(2f);
		// Closes one dialog at a time and runs a second after each, so a queued dialog can appear;
		// the loop ends when none is found.
		for (BaseMenu d; (d = Dialog()) != null; PlayerLoop.RunSeconds(1f))
		{
			Step(d.name + " shows: " + string.Join(" / ", Array.ConvertAll(d.GetComponentsInChildren<UILabel>(), l => l.text)) + "; closing it", () => true);
			UICamera.Notify(d.transform.Find("OkBtn").gameObject, "OnClick", null);
		}
		Options();
		Reward(server);
		Temple();
		UIController.Instance.ShowMessage("Hello", "A message");
		var dialog = (MessageDialog)Dialog();
		Step("message dialog: " + dialog.title.text + " / " + dialog.message.text, () => true);
		UICamera.Notify(dialog.transform.Find("OkBtn").gameObject, "OnClick", null);
		Step("message dialog closed", () => Dialog() == null);
		Level();
		PlayGame();
		return failed ? 1 : 0;
	}

	static partial void PlayGame();

	/// <summary>
	/// Menu group members are screens, so the first BaseMenu without one counts as the open dialog;
	/// null means none.
	/// </summary>
	static BaseMenu Dialog() { return Array.Find(UnityEngine.Object.FindObjectsOfType<BaseMenu>(), m => !m.GetComponent<MenuGroupMember>()); }

	static StoryDialog FindIntro() { return UnityEngine.Object.FindObjectOfType<StoryDialog>(); }

	static bool Showing(string menu)
	{
		var s = UIController.Instance != null ? UIController.Instance.currentState : null;
		// A menu counts as showing only when the controller's current state names it, that state's
		// scene is loaded, and an active object of that name exists.
		return s != null && s.menuName == menu && Application.loadedLevelName == s.sceneName && GameObject.Find(menu) != null;
	}

	// Runs frames until the condition holds (the game's log is echoed as it comes), then prints a summary line.
	public static bool Step(string what, Func<bool> done, int maxFrames = 3000)
	{
		bool ok = PlayerLoop.RunUntil(done, maxFrames);
		// These two frames run even after a timeout, so the next step always starts after them.
		PlayerLoop.RunFrames(2);
		failed |= !ok;
		Console.WriteLine((ok ? "[ok] " : "[FAILED] ") + what + " (scene " + Application.loadedLevelName + ", frame " + Time.frameCount + ")");
		return ok;
	}
}
