/*
 * Plays endless, normal and boss games and checks the pieces the assets add: relics and their
 * effects, drops, birds, the owl, the event egg, day and night on the backdrop, stage effects and
 * the debug overlays. EndlessWith equips a relic through the save before the game starts, so the
 * hero begins with it; Equip adds another EquipRelic component mid-game and steps once so it takes
 * effect. Walker spawns a basic zombie at an offset from the hero and waits until it is ready.
 * Effects are checked when applied and again after their components are destroyed, so removal must
 * undo each of them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// The parts the assets place, reached in play: relics of the chests, drops, birds and
/// the owl, the event item, day and night on the backdrop, stage and effects, the debug overlays.
public class PartsTests : PlayTest
{
	/// <summary>
	/// Looked up on each use, since each game builds a new player.
	/// </summary>
	static PlayerBehavior Hero { get { return GameController.Instance.player.GetComponent<PlayerBehavior>(); } }

	// An endless game whose hero carries the relic equipped on the relic menu.
	static PlayerBehavior EndlessWith(int relicId, int star = 5)
	{
		Play<EndlessMode>(() => {
			// Adds the relic at the given star, 5 by default, and equips its inventory slot on the
			// selected character before StartGame runs.
			var slot = RelicManager.GetRelic(relicId).Add(star);
			PlayerDataManager.Instance.SetEquippedRelic(CharacterManager.selectedCharacter.id, slot.inventoryId);
			ApplicationController.Instance.StartGame();
		});
		// Waits for the hero to land, so each test starts on the ground.
		Assert.True(PlayerLoop.RunUntil(() => Hero.motion.onGround));
		return Hero;
	}

	// One more relic of the table on the hero, as EquipRelic carries it.
	static EquipRelic Equip(PlayerBehavior p, int relicId, int star = 5)
	{
		var e = p.gameObject.AddComponent<EquipRelic>();
		// autoRetrieve is off and the relic is set by hand from the table at the given star; the
		// step lets it apply.
		e.autoRetrieve = false;
		e.relicToEquip = RelicManager.GetRelic(relicId).GetRelic(star);
		PlayerLoop.Step();
		return e;
	}

	static Zombie Walker(float dx)
	{
		// A type 0 zombie dx units to the right of the hero, at the hero's height.
		var z = ZombieManager.GetZombie(0, 0, Hero.transform.position + new Vector3(dx, 0, 0)).GetComponent<Zombie>();
		Assert.True(PlayerLoop.RunUntil(() => z.ready));
		return z;
	}

	[Fact]
	public void VenomAndFrostRelicsPoisonAndSlowTheZombiesTheHeroFights()
	{
		// Relics 7 and 8 are worn together, giving the poison and the slow the test checks.
		var p = EndlessWith(7);
		Equip(p, 8);
		var z = Walker(1f);
		float speed = z.stat.modified.speed;
		// X is held to attack until a hit leaves Poison on the zombie, within 200 frames; the Slow
		// and the lower speed then come from the same hits.
		Input.SetKey(KeyCode.X, true);
		Assert.True(PlayerLoop.RunUntil(() => z.GetComponent<Poison>() != null, 200));
		Input.SetKey(KeyCode.X, false);
		Assert.NotNull(z.GetComponent<Slow>());
		Assert.True(z.stat.modified.speed < speed);
		NoErrors();
	}

	[Fact]
	public void RelicsOfTheChestsActOnTheHeroAndComeOffOnUnequip()
	{
		var p = EndlessWith(9);
		// A blow one point over the hero's health would kill; with relic 9 the hero must live on
		// with health above 0.
		p.target.Hurt(p.target.CurrentHealth + 1, p.transform.position);
		PlayerLoop.RunFrames(2);
		Assert.False(p.target.IsDead);
		Assert.True(p.target.CurrentHealth > 0);
		// Relics 11, 14, 16 and 17 are stacked, each with its own sign: a gravity source on the
		// hero, a forced multiplier of 1.5, the InfectedHoplite animator and a Noctuar.
		var magnet = Equip(p, 11);
		var fortune = Equip(p, 14);
		var plague = Equip(p, 16);
		var owl = Equip(p, 17);
		Assert.True(GravitySource.gravitySources.ContainsKey(p.transform));
		Assert.Equal(1.5f, RecordMonitor.Instance.forcedMultiplier, 3);
		Assert.Equal("InfectedHoplite", p.animator.runtimeAnimatorController.name);
		Assert.NotNull(Object.FindObjectOfType<Noctuar>());
		// Relic 10 is checked by attacking a walker until a projectile from the hero's weapon
		// appears.
		Equip(p, 10);
		Walker(1.5f);
		Input.SetKey(KeyCode.X, true);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<BasicProjectile>().Any(a => a.weaponSource == p.weapon), 600));
		Input.SetKey(KeyCode.X, false);
		// Destroying the four EquipRelic components must undo every effect they brought.
		foreach (var e in new[] { magnet, fortune, plague, owl }) Object.Destroy(e);
		PlayerLoop.RunFrames(2);
		Assert.False(GravitySource.gravitySources.ContainsKey(p.transform));
		Assert.Equal(1f, RecordMonitor.Instance.forcedMultiplier);
		// The ?. allows for an animator left with no controller.
		Assert.NotEqual("InfectedHoplite", p.animator.runtimeAnimatorController?.name);
		Assert.Null(Object.FindObjectOfType<Noctuar>());
		NoErrors();
	}

	[Fact]
	public void FrenzyRelicLaunchesTheFeverAfterItsDelay()
	{
		var p = EndlessWith(15);
		// After 9 seconds no fever has been recorded; the hero then rising above y 3 shows it came
		// later.
		PlayerLoop.RunSeconds(9f);
		Assert.Equal(0, RecordMonitor.record.totalFever);
		Assert.True(PlayerLoop.RunUntil(() => p.transform.position.y > 3f, 200));
		NoErrors();
	}

	[Fact]
	public void KillsDropPickupsAndBirdsWhoseGiftsBurstIntoCoins()
	{
		var p = EndlessWith(17);
		// Drop table 0 must hold at least these five kinds, and table 2 drops a bird at a chance
		// of 1.
		var names = DropManager.Instance.dropTable[0].dropList.Select(e => e.obj.name).ToList();
		Assert.Subset(new[] { "Coin", "Gem", "Power", "Egg", "Bird" }.ToHashSet(), names.ToHashSet());
		Assert.Contains(DropManager.Instance.dropTable[2].dropList, e => e.obj.name == "Bird" && e.chance == 1);
		// A boss falls on the right: the bird flies left, drops its gift over the middle and leaves; the gift bursts into coins.
		DropManager.Instance.GetDrop(2, new Vector3(6, 1, 0));
		PlayerLoop.Step();
		var bird = Object.FindObjectOfType<Bird>();
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<Dropper>() != null, 200));
		// Coins are counted while the gift is falling, so its burst shows as an increase.
		int coins = Object.FindObjectsOfType<CoinParticle>().Length;
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<Dropper>() == null, 200));
		Assert.True(Object.FindObjectsOfType<CoinParticle>().Length > coins);
		Assert.True(PlayerLoop.RunUntil(() => bird == null, 300));
		// The hero picks up a gem and a power pickup; one thrown out at the stage's edge comes back.
		var table = DropManager.Instance.dropTable[0].dropList;
		// Reset gives a known cooldown, so the cut from the power pickup, more than 1.5 seconds,
		// can be measured.
		p.powerSkill.Reset();
		float cooldown = p.powerSkill._cooldown;
		int gems = RecordMonitor.gemCollected;
		foreach (var n in new[] { "Gem", "Power" }) table.First(e => e.obj.name == n).obj.Spawn(p.transform.position);
		// A gem at x 19.5 lies past the stage edge; a leftward velocity shows it is sent back.
		var lost = table.First(e => e.obj.name == "Gem").obj.Spawn(new Vector3(19.5f, 0, 0));
		PlayerLoop.RunSeconds(0.6f);
		Assert.Equal(gems + 1, RecordMonitor.gemCollected);
		Assert.True(p.powerSkill._cooldown < cooldown - 1.5f);
		Assert.True(lost.rigidbody2D.velocity.x < 0);
		// The owl of the relic flies over the hero and drops a pickup or coins.
		p.target.UpdateHealth(50f);
		// Existing coins are removed so that only the owl's drop can end the wait of up to 1200
		// frames.
		foreach (var c in Object.FindObjectsOfType<CoinParticle>().Where(c => c.name == "Coin(Clone)")) Object.Destroy(c.gameObject);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<PickUp>().Length + Object.FindObjectsOfType<CoinParticle>().Count(c => c.name == "Coin(Clone)") > 0, 1200));
		NoErrors();
	}

	[Fact]
	public void EventEggPickedInAWonEventStageFillsTheEventQuest()
	{
		// Plays stage 9990 of world 999, the event stage, and reads its event progress first, so
		// the win must add exactly 1.
		var game = Play<NormalMode>(() => Assert.True(StageManager.PlayDelayed(StageManager.GetStage(StageManager.GetWorld(999), 9990), 0f)));
		var backend = ApplicationController.Instance.GetBackendService();
		int progress = backend.GetEventProgress(1);
		var egg = DropManager.Instance.dropTable[0].dropList.First(e => e.obj.name == "Egg").obj;
		egg.Spawn(Hero.transform.position);
		PlayerLoop.RunSeconds(0.6f);
		// The picked egg is recorded as collectible_0 in the game's record.
		Assert.Equal(1, (int)RecordMonitor.record.collectedItems["collectible_0"]);
		// Kills every ready, living zombie each frame until the game is over.
		Assert.True(PlayerLoop.RunUntil(() => {
			foreach (var z in Zombie.zombies.ToArray())
				if (z.ready && !z.target.IsDead) z.target.Hurt(1000f, z.transform.position, Hero);
			return game.state == GameController.GameState.GameOver;
		}));
		Assert.True(game.isWin);
		// The backend's event progress is updated after the win, polled for up to 600 frames.
		Assert.True(PlayerLoop.RunUntil(() => backend.GetEventProgress(1) == progress + 1, 600));
	}

	[Fact]
	public void EclipseAndMoonRelicsTurnTheDaysAndTheBackdropShowsTheNight()
	{
		var p = EndlessWith(12);
		var day = DayTimeController.Instance;
		// With relic 12 the day lasts 15 and the night 40.
		Assert.Equal(15f, day.dayDuration);
		Assert.Equal(40f, day.nightDuration);
		Equip(p, 13);
		float damage = p.stat.modified.damage;
		var sky = (SpriteRenderer)GameObject.Find("Sky").renderer;
		var moon = (SpriteRenderer)GameObject.Find("Moon").renderer;
		Assert.Equal(0f, moon.color.a);
		// A one-second day plus ResetDay brings the night quickly; after the transition the sky is
		// tinted, the moon opaque and the sun hidden.
		day.dayDuration = 1;
		day.ResetDay();
		Assert.True(PlayerLoop.RunUntil(() => day.State == DayTimeController.DayState.Night));
		PlayerLoop.RunSeconds(day.transitionTime);
		Assert.NotEqual(Color.white, sky.color);
		Assert.Equal(1f, moon.color.a);
		Assert.Equal(0f, ((SpriteRenderer)GameObject.Find("Sun").renderer).color.a);
		// At night the hero's damage is 1.25 times its day value; for example, 20 becomes 25.
		Assert.Equal(damage * 1.25f, p.stat.modified.damage, 3);
		Object.Destroy(p.GetComponents<EquipRelic>()[0]);
		PlayerLoop.Step();
		// Removing the first EquipRelic sets the durations to 30 and 15.
		Assert.Equal(30f, day.dayDuration);
		Assert.Equal(15f, day.nightDuration);
		NoErrors();
	}

	[Fact]
	public void StageEffectsFollowTheHeroHitsAndTaps()
	{
		var p = Endless();
		var backdrop = GameObject.Find("Backdrop").transform;
		// A camera size of 3.6 and a shadow at y -1 are the stage's starting layout.
		Assert.Equal(3.6f, backdrop.Find("Camera").camera.orthographicSize, 3);
		var shadow = p.transform.Find("feet/shadow");
		Assert.Equal(-1f, shadow.position.y, 1);
		// Hits show damage numbers on the UI.
		var z = Walker(1f);
		z.target.Hurt(7, z.transform.position, p);
		// The hit of 7 must show as a "7" label under a DamageNumber object.
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == "7" && l.transform.parent.name.StartsWith("DamageNumber"));
		// The hero walks right: the backdrop follows and its far layers lag.
		p.transform.position = new Vector3(15, -0.2f, 0);
		PlayerLoop.RunFrames(5);
		var hills = backdrop.Find("Hills").position.x;
		Assert.Equal(15f, backdrop.position.x, 1);
		Assert.InRange(hills, 5f, 10f);
		Input.PressKey(KeyCode.Space);
		PlayerLoop.RunSeconds(0.3f);
		// The jump goes up through the platform above, which then holds the hero; the shadow falls on it.
		Assert.True(p.transform.position.y > 1.5f);
		// The shadow lands on the platform at 1.15 while the hero is above it; after landing, the
		// hero stands at 1.95.
		Assert.Equal(1.15f, shadow.position.y, 2);
		PlayerLoop.RunSeconds(1.5f);
		Assert.Equal(1.95f, p.transform.position.y, 1);
		Assert.True(p.motion.onGround);
		// The tap event's UI fills its gauge with the taps.
		Assert.True(PlayerLoop.RunUntil(() => p.powerSkill.isReady));
		Input.PressKey(KeyCode.C);
		PlayerLoop.Step();
		var ui = Object.FindObjectOfType<MaxTapUI>();
		UICamera.Notify(GameObject.Find("Tap"), "OnClick", null);
		Assert.True(ui.slider.value > 0);
		// The sparkle's material must render at queue 3100.
		Assert.Equal(3100, ui.transform.Find("Sparkle").GetComponent<SetRenderQueue>().mMat.renderQueue);
		NoErrors();
	}

	[Fact]
	public void DebugOverlaysOnTheUIRootShowFramesGameTimeAndMessages()
	{
		Endless();
		var overlay = UIController.Instance.transform.Find("DebugOverlay");
		PlayerLoop.RunSeconds(2.1f);
		// After 2.1 seconds the overlay reads 50.00 FPS, and the timer shows under ten seconds but
		// no longer zero.
		Assert.Equal("50.00 FPS", overlay.Find("FPS").guiText.text);
		Assert.StartsWith("00:00:0", overlay.Find("GameTimer").guiText.text);
		Assert.NotEqual("00:00:00", overlay.Find("GameTimer").guiText.text);
		DebugMessage.Write("wave 2");
		Assert.Contains("wave 2", overlay.Find("DebugMessage").guiText.text);
		// A timer that goes leaves the game's start and end.
		var timer = overlay.Find("GameTimer").GetComponent<GameTimer>();
		// Destroying the timer must remove its handlers from the controller's private onStartGame
		// and onEndGame events, which are read through reflection.
		Object.Destroy(timer.gameObject);
		PlayerLoop.Step();
		// An event that is null counts as having no handlers.
		foreach (var e in new[] { "onStartGame", "onEndGame" })
			Assert.DoesNotContain(((System.Delegate)typeof(ApplicationController).GetField(e, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.GetValue(ApplicationController.Instance))?.GetInvocationList() ?? new System.Delegate[0], d => d.Target == (object)timer);
	}
}
