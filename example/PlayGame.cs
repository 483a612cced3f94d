// The host's part in play: from the main menu an endless game, the input of a short play, pause, the hero's death, the
// Hades revive, the second death and the record.
using System;
using UnityEngine;

public static partial class Program
{
	static void Hold(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		PlayerLoop.RunSeconds(seconds);
		Input.SetKey(key, false);
	}

	static Zombie Nearest(PlayerBehavior hero)
	{
		Zombie near = null;
		foreach (var z in Zombie.zombies)
			if (z.ready && (near == null || Mathf.Abs(z.transform.position.x - hero.transform.position.x) < Mathf.Abs(near.transform.position.x - hero.transform.position.x))) near = z;
		return near;
	}

	// Like a player: turns to the nearest zombie up, then plays on with the attack button held.
	static bool Fight(PlayerBehavior hero, Func<bool> done)
	{
		bool ok = PlayerLoop.RunUntil(() => {
			var near = Nearest(hero);
			var key = near != null && near.transform.position.x < hero.transform.position.x ? KeyCode.LeftArrow : KeyCode.RightArrow;
			bool turn = near != null && (key == KeyCode.LeftArrow) != (hero.motion.direction == Motion.Direction.Left);
			Input.SetKey(key, turn);
			return done();
		}, 3000);
		Input.SetKey(KeyCode.LeftArrow, false);
		Input.SetKey(KeyCode.RightArrow, false);
		return ok;
	}

	// The hero, idle, falls to the zombies; the revive menu shows.
	static bool Fall(BasicGame game, string what)
	{
		return Step(what, () => game.state == GameController.GameState.Dead && GameObject.Find("ReviveMenu") != null, 6000);
	}

	static void Report(string what)
	{
		var r = RecordMonitor.record;
		Console.WriteLine($"  {what}: zombies up {Zombie.zombies.Count}, kills {r.totalZombiesKilled}, combo {ComboManager.Instance.combo}, score {r.score}, coins {r.coinCollected}, fevers {r.totalFever}, jumps {r.totalJump}, skills {r.totalSkillUsed}");
	}

	static partial void PlayGame()
	{
		Play("MainMenu/PlayBtn");
		Step("endless game in " + Scenes.Endless, () => GameController.Instance is EndlessMode g && g.state == GameController.GameState.Run);
		var game = (BasicGame)GameController.Instance;
		var hero = game.player.GetComponent<PlayerBehavior>();
		Click("PauseBtn");
		Step("paused: the pause menu", () => game.state == GameController.GameState.Pause && GameObject.Find("PauseMenu") != null, 10);
		Click("PauseMenu/ResumeBtn");
		Step("resumed", () => game.state == GameController.GameState.Run && Time.timeScale == 1f, 10);
		Hold(KeyCode.RightArrow, 0.5f);
		Report("moved right to x " + hero.transform.position.x.ToString("0.0"));
		Input.PressKey(KeyCode.Space);
		PlayerLoop.RunSeconds(1f);
		Report("jumped");
		Input.SetKey(KeyCode.X, true);
		Step("attacking the waves: a kill", () => Fight(hero, () => RecordMonitor.record.totalZombiesKilled > 0));
		Report("attacked");
		// The skill button once the skill is ready, then taps on the quick-time event it shows.
		Step("power skill with its quick-time taps", () => {
			var tap = GameObject.Find("Tap");
			if (tap != null) UICamera.Notify(tap, "OnClick", null);
			else if (Time.frameCount % 10 == 0) Input.PressKey(KeyCode.C);
			return RecordMonitor.record.totalSkillUsed > 0;
		});
		Report("skill used");
		Step("more kills, a golden zombie's fever", () => Fight(hero, () => RecordMonitor.record.totalFever > 0 && GameController.Instance.player.GetComponent<PlayerControl>().pcState.isEnabled));
		Report("after the fever");
		Input.SetKey(KeyCode.X, false);
		Fall(game, "the hero falls to the zombies: the revive menu");
		Click("ReviveMenu/HadesBtn");
		var confirm = UnityEngine.Object.FindObjectOfType<ConfirmationDialog>();
		if (confirm != null)
		{
			// After the first (free) revive Hades costs tokens; the player declines to buy them.
			Step("Hades asks for tokens: " + Texts(confirm) + "; answered no", () => true);
			UICamera.Notify(confirm.transform.Find("NoBtn").gameObject, "OnClick", null);
		}
		else
		{
			Step("Hades revive played to its end, the game resumes", () => UnityEngine.Object.FindObjectOfType<Hades>() == null && game.state == GameController.GameState.Run && !hero.target.IsDead, 600);
			Fall(game, "the hero falls again: the revive menu");
		}
		int score = RecordMonitor.score;
		Step("the revive menu times out: game over", () => GameController.Instance.state == GameController.GameState.GameOver, 1000);
		var last = PlayerDataManager.Instance.lastRecord;
		Console.WriteLine($"Recorded game: score {last.score} (run score {score}; a lost game keeps none), kills {last.totalZombiesKilled}, coins {last.coinCollected}, exp {last.expGained}, highest combo {last.highestCombo}, fevers {last.totalFever}, jumps {last.totalJump}, play time {last.playTime:0.0}s; games played in total {PlayerDataManager.Instance.totalRecord.totalGamesPlayed}, coins now {Store.coin}");
	}
}
