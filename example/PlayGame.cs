// The host's part in play: from the main menu an endless game, the input of a short play, the hero's death, the record.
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

	// Like a player: turns to the nearest zombie up, then plays on with the attack button held; at the end lets go of the arrows.
	static bool Fight(PlayerBehavior hero, Func<bool> done)
	{
		bool ok = PlayerLoop.RunUntil(() => {
			Zombie near = null;
			foreach (var z in Zombie.zombies)
				if (z.ready && (near == null || Mathf.Abs(z.transform.position.x - hero.transform.position.x) < Mathf.Abs(near.transform.position.x - hero.transform.position.x))) near = z;
			var key = near != null && near.transform.position.x < hero.transform.position.x ? KeyCode.LeftArrow : KeyCode.RightArrow;
			bool turn = near != null && (key == KeyCode.LeftArrow) != (hero.motion.direction == Motion.Direction.Left);
			Input.SetKey(key, turn);
			return done();
		}, 3000);
		Input.SetKey(KeyCode.LeftArrow, false);
		Input.SetKey(KeyCode.RightArrow, false);
		return ok;
	}

	static void Report(string what)
	{
		var r = RecordMonitor.record;
		Console.WriteLine($"  {what}: zombies up {Zombie.zombies.Count}, kills {r.totalZombiesKilled}, combo {ComboManager.Instance.combo}, score {r.score}, coins {r.coinCollected}, fevers {r.totalFever}, jumps {r.totalJump}, skills {r.totalSkillUsed}");
	}

	static partial void PlayGame()
	{
		var app = ApplicationController.Instance;
		if ((int)SecurePrefs.GetInt("had_chosen_control", 0) == 0)
		{
			app.StartGame();
			Step("first play: the control option dialog", () => Showing("OptionDialog"));
			ControlScheme.SetControl(ControlScheme.VBUTTON_CONTROL);
		}
		app.StartGame();
		Step("endless game in " + Scenes.Endless, () => GameController.Instance != null && GameController.Instance.state == GameController.GameState.Run);
		var hero = GameController.Instance.player.GetComponent<PlayerBehavior>();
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
		Step("the hero falls to the zombies", () => hero.target.IsDead, 6000);
		int score = RecordMonitor.score;
		Step("game over", () => GameController.Instance.state == GameController.GameState.GameOver, 1000);
		var last = PlayerDataManager.Instance.lastRecord;
		Console.WriteLine($"Recorded game: score {last.score} (run score {score}; a lost game keeps none), kills {last.totalZombiesKilled}, coins {last.coinCollected}, exp {last.expGained}, highest combo {last.highestCombo}, fevers {last.totalFever}, jumps {last.totalJump}, play time {last.playTime:0.0}s; games played in total {PlayerDataManager.Instance.totalRecord.totalGamesPlayed}, coins now {Store.coin}");
	}
}
