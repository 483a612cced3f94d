/*
 * Drives the in-game menus on a game started from the main menu, clicking buttons as a player
 * would and checking the game's state, the time scale and which menu objects exist after each
 * step. Die is the shared step: it waits for a ready zombie, hurts the hero with that zombie as
 * the source, then polls until the game is Dead and the revive menu exists. The two revive tests
 * differ only in the revive tutorial flag and the free-revive chance set before the death.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// The in-game menus of a game started from the main menu: the pause and revive buttons, the boss bar, the fever label.
public class InGameMenuTests : PlayTest
{
	// The hero falls to a zombie's blow; after the slow-down the revive menu shows.
	static void Die(BasicGame game)
	{
		// A ready zombie must exist first, because the blow two lines down names it as the
		// attacker.
		Assert.True(PlayerLoop.RunUntil(() => Zombie.zombies.Any(z => z.ready)));
		var hero = game.player.GetComponent<PlayerBehavior>();
		// The 1000 damage is meant to end the hero in one call, with the zombie as its source.
		hero.target.Hurt(1000f, hero.transform.position, Zombie.zombies.First(z => z.ready));
		// Polled, because the revive menu shows only after the slow-down; both the Dead state and
		// the ReviveMenu object must be present.
		Assert.True(PlayerLoop.RunUntil(() => game.state == GameController.GameState.Dead && GameObject.Find("ReviveMenu") != null));
	}

	[Fact]
	public void PauseResumesAndADeathOffersTheHadesRevive()
	{
		var game = Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		Click(GameObject.Find("PauseBtn"));
		// Pausing is checked three ways at once: the state, a time scale of 0, and the in-game
		// menu gone.
		Assert.True(game.state == GameController.GameState.Pause && Time.timeScale == 0f && GameObject.Find("InGameMenu") == null);
		Click(GameObject.Find("ResumeBtn"));
		Assert.True(game.state == GameController.GameState.Run && Time.timeScale == 1f && GameObject.Find("PauseMenu") == null);
		// After resuming, the hero must still carry its PlayerControl, or the player would have no
		// input.
		Assert.NotNull(game.player.GetComponent<PlayerControl>());
		// Before the revive tutorial is done no free revive is offered and Hades comes for free.
		Die(game);
		// No revive_tutorial value is saved in this test, so no free revive button is built.
		Assert.Null(GameObject.Find("FreeBtn"));
		Click(GameObject.Find("HadesBtn"));
		// Hades appearing and InGameMenu coming back show that the revive put the game back in
		// play.
		Assert.NotNull(Object.FindObjectOfType<Hades>());
		Assert.NotNull(GameObject.Find("InGameMenu"));
		NoErrors();
	}

	[Fact]
	public void GivingUpEndsTheGameAndTheHomeButtonLeavesForTheMainMenu()
	{
		var game = Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		Die(game);
		Click(GameObject.Find("GiveUpBtn"));
		Assert.Equal(GameController.GameState.GameOver, game.state);
		// The game over's home button leaves for the main menu.
		Click(GameObject.Find("HomeBtn"));
		// Polled, because leaving passes through a scene change; the main menu must be both the UI
		// state and a live object.
		Assert.True(PlayerLoop.RunUntil(() => UIController.Instance.currentState.menuName == "MainMenu" && GameObject.Find("MainMenu") != null));
		// The game over dialog must not outlive the return to the main menu.
		Assert.Null(Object.FindObjectOfType<GameOverDialog>());
	}

	[Fact]
	public void AfterTheReviveTutorialTheFreeReviveComesWithAVideo()
	{
		var game = Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		// Both values are set after the start but before the death, so they are in place when the
		// revive menu opens.
		SecurePrefs.SetInt("revive_tutorial", 1);
		// A chance of 1 makes the free revive offer certain rather than random.
		game.freeReviveChance = 1f;
		Die(game);
		// One extra frame lets the revive menu place its FreeBtn before it is looked up.
		PlayerLoop.Step();
		Click(GameObject.Find("FreeBtn"));
		Assert.NotNull(Object.FindObjectOfType<Hades>());
		Assert.NotNull(GameObject.Find("InGameMenu"));
		// A time scale of 1 shows that the slow-down of the death is over once the revive starts.
		Assert.Equal(1f, Time.timeScale);
		NoErrors();
	}

	[Fact]
	public void BossBarShowsAndFollowsTheBossHealth()
	{
		// Plays stage 9 of world 0 with no delay; PlayDelayed must report success or the test
		// stops here.
		Play<BossMode>(() => Assert.True(StageManager.PlayDelayed(StageManager.GetStage(StageManager.GetWorld(0), 9), 0f)));
		var bar = Object.FindObjectOfType<BossHP>();
		// The bar's panel stays hidden until a boss spawns.
		Assert.False(bar.panel.activeSelf);
		Zombie boss = null;
		// Subscribed before the loop so the boss is caught the moment it spawns.
		BossNotifier.onBossSpawn += z => boss = z;
		var hero = GameController.Instance.player.GetComponent<PlayerBehavior>();
		Assert.True(PlayerLoop.RunUntil(() => {
			// Each frame kills every ready, living non-boss zombie with the hero as the killer,
			// until the boss appears; ToArray copies the list so the loop does not walk a list the
			// kills may change.
			foreach (var z in Zombie.zombies.ToArray())
				if (z.ready && !z.target.IsDead && z.characterType != CharacterType.Boss) z.target.Hurt(1000f, z.transform.position, hero);
			return boss != null;
		}));
		// One step lets the bar open and read the boss's full health.
		PlayerLoop.Step();
		Assert.True(bar.panel.activeInHierarchy);
		Assert.Equal(1f, bar.bar.value);
		// The knight's shield blocks but while it pulls its sword.
		boss.animator.Play("pull_sword");
		boss.target.Hurt(30f, boss.transform.position);
		PlayerLoop.Step();
		// The bar shows current over max health; the range check proves that the hit landed but
		// did not kill.
		Assert.Equal(boss.target.CurrentHealth / boss.target.MaxHealth, bar.bar.value);
		Assert.InRange(bar.bar.value, 0.01f, 0.99f);
		NoErrors();
	}

	[Fact]
	public void FeverLabelShowsTheKillsDuringTheFever()
	{
		var p = Endless();
		// A type 0 zombie three units right of the hero carries a FeverNotifier, so its death is
		// what the label reacts to.
		var z = ZombieManager.GetZombie(0, p.transform.position + new Vector3(3, 0, 0));
		z.AddComponent<FeverNotifier>();
		var label = Object.FindObjectOfType<FeverLabel>();
		Assert.False(label.killPanel.activeSelf);
		PlayerLoop.RunSeconds(1.2f);
		z.GetComponent<Zombie>().target.Dead(p);
		Assert.True(PlayerLoop.RunUntil(() => label.killPanel.activeInHierarchy));
		// The kill count starts at 0 when the panel first shows.
		Assert.Equal("0", label.killLabel.text);
		// The panel must hide again on its own, with nothing else done.
		Assert.True(PlayerLoop.RunUntil(() => !label.killPanel.activeSelf));
		NoErrors();
	}
}
