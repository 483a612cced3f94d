/*
 * Drives each game mode end to end through the real scenes. Each test starts a mode by passing a
 * starter action to Play<T> and keeps the game it returns. It then advances the frame loop with
 * PlayerLoop.RunUntil, Step, RunFrames or RunSeconds, and checks the GameController state, the
 * hero and the saved records. Game, Hero and Over read GameController.Instance anew on every
 * access, so they follow whichever game is current, including after a scene change. Slay kills
 * ready zombies on the hero's behalf, so stage wins come from real kills. Input is faked through
 * the Input key table and UICamera.Notify events.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The game modes as the game starts them from the main menu, with the scenes of example/Scenes and Resources/Game.
public class PlayModeTests : PlayTest
{
	/// <summary>
	/// Read on each access rather than cached, because the instance changes when another mode
	/// starts; AStageForcesItsCharacterOnlyInItsOwnPlay relies on this when it waits for Game to
	/// become an EndlessMode.
	/// </summary>
	static GameController Game { get { return GameController.Instance; } }
	/// <summary>
	/// Only meaningful once the running mode has spawned its player, since it goes through
	/// Game.player.
	/// </summary>
	static PlayerBehavior Hero { get { return Game.player.GetComponent<PlayerBehavior>(); } }
	static bool Over { get { return Game.state == GameController.GameState.GameOver; } }

	/// <summary>
	/// Goes through the MainMenu object of the loaded scene, so it must be called while the main
	/// menu is up; FindObjectOfType returns null otherwise.
	/// </summary>
	static void OtherMode(string scene) { UnityEngine.Object.FindObjectOfType<MainMenu>().StartOtherMode(scene); }

	// Every zombie up falls to the hero's blow until the condition holds.
	static void Slay(Func<bool> until)
	{
		// Runs frame by frame. On each frame every ready, living zombie takes 1000 damage credited
		// to the hero, and only then is the condition checked, so zombies that become ready later
		// are killed in their turn.
		Assert.True(PlayerLoop.RunUntil(() => {
			// Iterates over a copy, so any change Hurt makes to Zombie.zombies during the loop
			// cannot break the enumeration.
			foreach (var z in Zombie.zombies.ToArray())
				if (z.ready && !z.target.IsDead) z.target.Hurt(1000f, z.transform.position, Hero);
			// The assert around RunUntil turns a condition that never holds into a test failure.
			return until();
		}));
	}

	[Fact]
	public void EndlessGameFromStartToTheRecordPlayerDataKeeps()
	{
		var game = Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		Assert.Equal(Scenes.Endless, Application.loadedLevelName);
		// X is held down until the record shows a first kill, and that kill must also have raised
		// the combo.
		Input.SetKey(KeyCode.X, true);
		Assert.True(PlayerLoop.RunUntil(() => RecordMonitor.record.totalZombiesKilled > 0));
		Assert.True(ComboManager.Instance.combo > 0);
		// With X released, the run goes on until the game ends, and here it must end with the hero
		// dead and no win.
		Input.SetKey(KeyCode.X, false);
		Assert.True(PlayerLoop.RunUntil(() => Over));
		Assert.True(Hero.target.IsDead);
		Assert.False(game.isWin);
		// lastRecord is the stored record: one game played and the same kill count as the live
		// RecordMonitor record show that the finished run was written to player data.
		var last = PlayerDataManager.Instance.lastRecord;
		Assert.Equal(1, (int)last.totalGamesPlayed);
		Assert.Equal(RecordMonitor.record.totalZombiesKilled, last.totalZombiesKilled);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameOverDialog>());
	}

	[Fact]
	public void LevelWinGivesExpAndCoinsAndUnlocksTheNextStage()
	{
		// Filled inside the starter action, so it is set before Play returns.
		System.Collections.Generic.Dictionary<int, Stage> stages = null;
		var game = Play<NormalMode>(() => {
			stages = StageManager.GetStages(StageManager.GetWorld(0));
			Assert.True(StageManager.PlayDelayed(stages[0], 0f));
		});
		Assert.Equal(Scenes.Main, Application.loadedLevelName);
		// Stage 1 starts locked; only winning stage 0 may unlock it, and that win must also store
		// a score for stage 0.
		Assert.False(StageManager.IsUnlocked(stages[1]));
		Slay(() => Over);
		Assert.True(game.isWin);
		Assert.True(StageManager.IsUnlocked(stages[1]));
		Assert.True(PlayerDataManager.Instance.GetStageScore(0) > 0);
		// Checked as lower bounds, so earnings beyond the stage's own exp and coin rewards still
		// pass.
		Assert.True(RecordMonitor.expGained >= stages[0].exp && RecordMonitor.coinCollected >= stages[0].coin);
	}

	[Fact]
	public void AStageForcesItsCharacterOnlyInItsOwnPlay()
	{
		// Stage 10 of world 1 must play with character id 1. After going back to the menu and
		// starting Endless, the hero must be the selected character again, so the stage's choice
		// holds only for its own play.
		Play<NormalMode>(() => Assert.True(StageManager.PlayDelayed(StageManager.GetStage(StageManager.GetWorld(1), 10), 0f)));
		Assert.Equal(1, Hero.pcData.id);
		ApplicationController.Instance.MainMenu();
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("MainMenu") != null));
		ApplicationController.Instance.StartGame();
		// Game is read anew on each frame, so the wait ends only once the current game is an
		// EndlessMode in the Run state.
		Assert.True(PlayerLoop.RunUntil(() => Game is EndlessMode && Game.state == GameController.GameState.Run));
		Assert.Equal(CharacterManager.selectedCharacter.id, Hero.pcData.id);
	}

	[Fact]
	public void LostFocusPausesAndResumeGivesBackTheControlAsItWas()
	{
		var game = Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		// Jump is switched off first, so the test can tell whether resuming restores this setting
		// rather than a default.
		Game.player.GetComponent<PlayerControl>().activeJump = false;
		// Loss of focus takes effect on the next frame: the game pauses, time stops, PlayerControl
		// is removed from the player and a PauseMenu object appears.
		PlayerLoop.Focus(false);
		PlayerLoop.Step();
		Assert.Equal(GameController.GameState.Pause, game.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.Null(Game.player.GetComponent<PlayerControl>());
		Assert.NotNull(GameObject.Find("PauseMenu"));
		// After ResumeGame and one frame, time runs again and the player has a PlayerControl back
		// with jump still off and attack on.
		game.ResumeGame();
		PlayerLoop.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Game.player.GetComponent<PlayerControl>().activeJump);
		Assert.True(Game.player.GetComponent<PlayerControl>().activeAttack);
	}

	[Fact]
	public void BossStageWinsAfterTheBossKillAndTheFeverLanding()
	{
		var game = Play<BossMode>(() => Assert.True(StageManager.PlayDelayed(StageManager.GetStage(StageManager.GetWorld(0), 9), 0f)));
		Zombie boss = null;
		// The handler captures the boss as it spawns, and Slay clears the ordinary zombies until
		// then.
		BossNotifier.onBossSpawn += z => boss = z;
		Slay(() => boss != null);
		// The spawner singleton is cast to BossZombieSpawner, which must be in boss time by the
		// moment the boss appears.
		Assert.True(((BossZombieSpawner)BasicZombieSpawner.Instance).isBossTime);
		Assert.Equal(CharacterType.Boss, boss.characterType);
		// Killing the boss as well must end the stage as a win, with one fever counted in the
		// record and the hero still alive.
		Slay(() => Over);
		Assert.True(game.isWin);
		Assert.Equal(1, (int)RecordMonitor.record.totalFever);
		Assert.False(Hero.target.IsDead);
	}

	// The Lich King of world 2's boss stage fakes death at zero health; hits then drain its phylactery to the next milestone,
	// where it revives, until the last death is real.
	[Fact]
	public void LichKingFakesDeathAndRevivesUntilItsPhylacteryIsDrained()
	{
		var game = Play<BossMode>(() => Assert.True(StageManager.PlayDelayed(StageManager.GetStage(StageManager.GetWorld(1), 19), 0f)));
		Zombie boss = null;
		BossNotifier.onBossSpawn += z => boss = z;
		Slay(() => boss != null);
		var lich = Assert.IsType<LichKingTarget>(boss.target);
		var control = boss.GetComponent<LichKingControl>();
		// Waits until the boss's own spawner has sent at least one wave before the final kill loop
		// starts.
		Assert.True(PlayerLoop.RunUntil(() => ((InstancedZombieSpawner)control.spawner).waveCounter > 0));
		// Slay hits the boss again whenever it is ready and alive, which drives it through every
		// fake death and revive.
		Slay(() => Over);
		Assert.True(game.isWin);
		// For example, with maxDeath 3 the animator plays fake_dead 3 times, the last death
		// included, and revive 2 times, since the last death is real.
		Assert.Equal(lich.maxDeath, lich.deathCounter);
		Assert.Equal(lich.maxDeath, boss.animator.playedStates.Count(s => s == "fake_dead"));
		Assert.Equal(lich.maxDeath - 1, boss.animator.playedStates.Count(s => s == "revive"));
		Assert.Equal(0.5f, control.reactTime);
	}

	// Health and phylactery rescaled to half: the first fake death waits for its milestone of the halved phylactery.
	[Fact]
	public void RescaledLichKingRevivesOnlyAtItsMilestone()
	{
		World();
		// Builds a zombie with Stat(90, 5) and lets the callback add a LichKingTarget with unit
		// scales and three deaths; that component is the zombie's target.
		var lich = (LichKingTarget)Unit<Zombie>(1f, Stat(90, 5), go => {
			var l = go.AddComponent<LichKingTarget>();
			l.healthScale = 1; l.phylacteryScale = 1; l.maxDeath = 3;
		}).target;
		lich.UpdateHealth(0.5f);
		// A 1000 hit takes it to zero health, which must turn into a fake death within three
		// frames.
		lich.Hurt(1000f, Vector2.zero);
		PlayerLoop.RunFrames(3);
		Assert.True(lich.isFakeDead);
		// A single 20-point hit must reach the first milestone, after which it revives within
		// three frames.
		lich.Hurt(20f, Vector2.zero);
		PlayerLoop.RunFrames(3);
		Assert.False(lich.isFakeDead);
		NoErrors();
	}

	[Fact]
	public void DefendIsLostWhenTheCompanionsFall()
	{
		var game = Play<DefendMode>(() => OtherMode(Scenes.Defend));
		// Matching the exact type picks the one plain DefaultBehavior and skips its subclasses;
		// Single throws if there are none or more than one.
		var npc = UnityEngine.Object.FindObjectsOfType<DefaultBehavior>().Single(b => b.GetType() == typeof(DefaultBehavior));
		// Killing this companion alone is enough to lose, with the hero untouched.
		npc.target.Hurt(1000f, npc.transform.position);
		Assert.True(PlayerLoop.RunUntil(() => Over));
		Assert.False(game.isWin);
		Assert.False(Hero.target.IsDead);
		Assert.True(npc.target.IsDead);
	}

	[Fact]
	public void DeathInTimedAttackIsAWin()
	{
		var game = Play<TimedAttackMode>(() => OtherMode(Scenes.Timed));
		Assert.True(PlayerLoop.RunUntil(() => Zombie.zombies.Any(z => z.ready)));
		// The wait for a ready zombie provides an attacker to credit with the kill; in this mode
		// the hero's death must end the game as a win.
		Hero.target.Hurt(1000f, Hero.transform.position, Zombie.zombies.First.Value);
		Assert.True(PlayerLoop.RunUntil(() => Over));
		Assert.True(game.isWin);
	}

	[Fact]
	public void TrialPlaysTheTrialCharacterWithoutBlessingsAndReturnsToCharacters()
	{
		Play<DummyGame>(() => {
			// Character and skin are set before the Trial scene starts, within the same starter
			// action.
			CharacterManager.trialCharacter = CharacterManager.GetCharacter(1);
			CharacterManager.trialSkin = CharacterManager.GetSkin(11);
			OtherMode(Scenes.Trial);
		});
		Assert.Equal(1, Hero.pcData.id);
		Assert.Equal(11, Hero.equippedSkin.id);
		// The Zeus button under Common is hidden, since the trial plays without blessings.
		Assert.False(UIController.Instance.GetComponentInChildren<VButtonControlGUI>().transform.Find("Common/ZeusBtn").gameObject.activeSelf);
		// After the trial hero dies, the app must return to the menu scene with the Character menu
		// as the current state.
		Hero.target.Hurt(1000f, Hero.transform.position);
		Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == Scenes.Menu && UIController.Instance.currentState.menuName == "Character"));
	}

	[Fact]
	public void KeysMoveAndJumpTheHeroWhoBouncesOnZombies()
	{
		Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		var hero = Hero;
		float x = hero.transform.position.x;
		// Half a second on the left arrow must move the hero more than one unit and turn it left;
		// 0.2 s after release its horizontal velocity must be exactly zero.
		Input.SetKey(KeyCode.LeftArrow, true);
		PlayerLoop.RunSeconds(0.5f);
		Assert.True(hero.transform.position.x < x - 1f);
		Assert.Equal(Motion.Direction.Left, hero.motion.direction);
		Input.SetKey(KeyCode.LeftArrow, false);
		PlayerLoop.RunSeconds(0.2f);
		Assert.Equal(0f, hero.motion.velocity.x);
		// A Space press must lift the hero above y 1 within 60 frames; it must then land with the
		// jump counter back at zero.
		Input.PressKey(KeyCode.Space);
		Assert.True(PlayerLoop.RunUntil(() => hero.transform.position.y > 1f, 60));
		Assert.True(PlayerLoop.RunUntil(() => hero.motion.onGround && hero.motion.jumpCounter == 0));
		// A zombie from spawner index 0 is placed 3 units to the right, and after 1.5 s it must be
		// ready.
		var zombie = BasicZombieSpawner.Instance.SpawnZombie(0);
		zombie.transform.position = hero.transform.position + new Vector3(3f, 0f, 0f);
		PlayerLoop.RunSeconds(1.5f);
		Assert.True(zombie.GetComponent<Zombie>().ready);
		// Placing the hero 1.2 above the zombie must count a bounce within 10 frames, send the
		// hero upward within 5 more and leave the zombie buried in its GroundRiser.
		hero.transform.position = zombie.transform.position + new Vector3(0f, 1.2f, 0f);
		Assert.True(PlayerLoop.RunUntil(() => RecordMonitor.record.totalBounce > 0, 10));
		Assert.True(PlayerLoop.RunUntil(() => hero.motion.velocity.y > 0f, 5));
		Assert.True(zombie.GetComponent<GroundRiser>().buried);
	}

	[Fact]
	public void JumpButtonTakesTheHeroUpThroughAPlatformOntoIt()
	{
		Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		var hero = Hero;
		// The solid collider, 4 by 0.2 and centred at y 2, spans y 1.9 to 2.1. The trigger zone is
		// centred 0.8 lower, at y 1.2, and with a height of 1.4 it spans y 0.5 to 1.9, ending
		// right under the platform.
		var platform = new GameObject("Platform") { layer = LayerMask.NameToLayer("Terrain") };
		platform.transform.position = new Vector3(hero.transform.position.x, 2f, 0f);
		platform.AddComponent<BoxCollider2D>().size = new Vector2(4f, 0.2f);
		var zone = platform.AddComponent<BoxCollider2D>();
		zone.isTrigger = true;
		zone.offset = new Vector2(0f, -0.8f);
		zone.size = new Vector2(4f, 1.4f);
		platform.AddComponent<ConditionalPlatform>();
		// Presses the on-screen Jump button through NGUI's Notify instead of a key.
		UICamera.Notify(UIController.Instance.GetComponentInChildren<VButtonControlGUI>().transform.Find("Jump").gameObject, "OnPress", true);
		// The hero must rise past y 3 within 100 frames, that is, through the platform. After 2 s
		// it must stand on the platform at y 2.9, to one decimal, and be on the ground.
		Assert.True(PlayerLoop.RunUntil(() => hero.transform.position.y > 3f, 100));
		PlayerLoop.RunSeconds(2f);
		Assert.Equal(2.9f, hero.transform.position.y, 1);
		Assert.True(hero.motion.onGround);
	}

	// The Touch scheme's JoyPad, pressed and dragged on the main input as NGUI sends it: sideways moves, up jumps.
	[Fact]
	public void JoyPadDraggedSidewaysMovesTheHeroAndUpJumps()
	{
		Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		var hero = Hero;
		var input = GameObject.FindGameObjectWithTag("MainInput");
		float x = hero.transform.position.x;
		// The touch position is set before the press is sent.
		UICamera.currentTouch.pos = new Vector2(200f, 200f);
		UICamera.Notify(input, "OnPress", true);
		// A drag of 80 to the left with no vertical part must move the hero more than a unit left
		// and turn it left within half a second.
		UICamera.Notify(input, "OnDrag", new Vector2(-80f, 0f));
		PlayerLoop.RunSeconds(0.5f);
		Assert.True(hero.transform.position.x < x - 1f);
		Assert.Equal(Motion.Direction.Left, hero.motion.direction);
		// A drag up and to the right must make the hero jump above y 1 within 60 frames while its
		// motion state reads Stand.
		UICamera.Notify(input, "OnDrag", new Vector2(80f, 100f));
		Assert.True(PlayerLoop.RunUntil(() => hero.transform.position.y > 1f, 60));
		Assert.Equal(Motion.State.Stand, hero.motion.state);
		// Releasing the press must put the JoyPad's x back to 0.
		UICamera.Notify(input, "OnPress", false);
		Assert.Equal(0f, UIController.Instance.GetComponentInChildren<JoyPad>().x);
	}
}
