/*
 * Runs short fights in a built world and checks what they set off: combo and score, drops, camera
 * and stage follow, the FPS readout, the power skill, fevers, day and night, and blessings. Each
 * test builds its world with a PlayTest helper (World, Unit, Endless or Play), except the FPS
 * test. It then advances the simulated PlayerLoop by steps, frames, seconds or until a condition
 * holds. It asserts on shared singletons such as ComboManager.Instance, BlessingManager.Instance
 * and DayTimeController.Instance, and on the static RecordMonitor totals. Every test except the
 * FPS one ends with NoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// What a fight sets off: combo and score, drops, day and night, skills, blessings, fever, camera, FPS.
public class EffectsTests : PlayTest
{
	[Fact]
	public void ComboHoldsWhileHitsComeAndPaysCoinsWhenItDecays()
	{
		World();
		var combo = ComboManager.Instance;
		// Twenty-four combo steps are banked before any unit exists, so the single kill below is
		// what takes the count to 25.
		for (int i = 0; i < 24; i++) combo.AddCombo();
		// Only zombie a gives score on death; b is kept alive so the later 1-point hit can refill
		// the combo window without adding a kill.
		var a = Unit<Zombie>(1f, Stat(10, 5), go => { var s = go.AddComponent<ScoreGiver>(); s.onDead = true; s.score = 10; });
		var b = Unit<Zombie>(2f, Stat(100, 5));
		// The death is handled on the next loop step, so the combo and score are read only after
		// PlayerLoop.Step.
		a.target.Dead();
		PlayerLoop.Step();
		// The kill is the 25th: 10 points times the combo bonus of 24.
		Assert.Equal(25, combo.combo);
		Assert.Equal(240, RecordMonitor.score);
		// The window at 25 is 3 * 0.9^23 = 0.27 s; a hit on a zombie refills it.
		PlayerLoop.RunSeconds(0.2f);
		b.target.Hurt(1, Vector2.zero);
		PlayerLoop.RunSeconds(0.2f);
		Assert.Equal(25, combo.combo);
		PlayerLoop.RunSeconds(0.2f);
		Assert.Equal(0, combo.combo);
		// The coin payout is checked only after the combo has dropped to zero, because it is paid
		// at decay and not per kill.
		Assert.Equal(72, RecordMonitor.coinCollected);
		NoErrors();
	}

	// A hero spawned away from the origin has travelled nothing until it moves.
	[Fact]
	public void TravelCountsFromWhereTheHeroSpawned()
	{
		World();
		Unit<PlayerBehavior>(5f, Stat(100, 10), go => go.AddComponent<Recorder>().recordTravel = true);
		PlayerLoop.RunFrames(2);
		Assert.Equal(0f, (float)RecordMonitor.record.totalDistanceTravelled);
		NoErrors();
	}

	/// <summary>
	/// Builds an inactive gem template whose pickup is masked to the Hero layer bit alone. Because
	/// it stays inactive, FindObjectsOfType below counts only the spawned copies, not the two
	/// templates.
	/// </summary>
	static GameObject Gem()
	{
		var gem = new GameObject("Gem");
		gem.SetActive(false);
		var p = gem.AddComponent<VirtualItemPickUp>();
		p.storeId = "currency_gem";
		p.filter = 1 << Hero;
		return gem;
	}

	[Fact]
	public void KillDropsFromTheTableAndTheDropperAndThePlayerCollects()
	{
		World();
		var table = ScriptableObject.CreateInstance<DropData>();
		// The global table always drops exactly 2 gems, because its chance is 1 and its min and
		// max counts are both 2.
		table.dropList = new List<RandomElement> { new RandomElement { chance = 1, minCount = 2, maxCount = 2, obj = Gem() } };
		DropManager.Instance.dropTable[0] = table;
		var own = ScriptableObject.CreateInstance<DropData>();
		// The zombie's own exclusive table has one entry holding all the weight, so it drops
		// exactly 1 gem; with the table's 2, that makes the 3 counted below.
		own.exclusive = true;
		own.totalWeight = 1;
		own.dropList = new List<RandomElement> { new RandomElement { weight = 1, minCount = 1, maxCount = 1, obj = Gem() } };
		Unit<PlayerBehavior>(0, Stat(100, 10));
		var z = Unit<Zombie>(0.5f, Stat(10, 5), go => { var d = go.AddComponent<Dropper>(); d.onDead = true; d.dropData = own; });
		z.target.Dead();
		PlayerLoop.Step();
		var gems = Object.FindObjectsOfType<VirtualItemPickUp>();
		Assert.Equal(3, gems.Length);
		Assert.Equal(0, RecordMonitor.gemCollected);
		// The hero stands at the origin and the gems appear near 0.5. After 0.6 s all three have
		// been collected.
		PlayerLoop.RunSeconds(0.6f);
		Assert.Equal(3, RecordMonitor.gemCollected);
		// Collected pickups are destroyed, and Unity's overloaded == makes a destroyed object
		// compare equal to null.
		Assert.All(gems, g => Assert.True(g == null));
		// A delayed drop on destroy still comes where the object was.
		var box = new GameObject("Box");
		box.transform.position = new Vector3(50, 0, 0);
		// The box is destroyed at once with a 0.5 s delayed drop; running 0.6 s passes that delay.
		// The earlier gems are gone, so the only pickup found is this one, and its x of 50 is the
		// box's position.
		var d = box.AddComponent<Dropper>(); d.onDestroy = true; d.delay = 0.5f; d.dropData = own;
		Object.Destroy(box);
		PlayerLoop.RunSeconds(0.6f);
		Assert.Equal(50f, Object.FindObjectOfType<VirtualItemPickUp>().transform.position.x);
		NoErrors();
	}

	[Fact]
	public void CameraShakesBackToRestAndTheStageFollowsThePlayer()
	{
		World();
		var cam = GameCamera.Instance;
		// 3.2 is half of a 640-pixel height at 100 pixels per unit: 640 / 100 / 2.
		Assert.Equal(3.2f, cam.camera.orthographicSize);
		// The fixed 960x640 viewport on the 1280x720 screen, centred; a camera fitter makes the same one.
		Assert.Equal(new Rect(0.125f, 80f / 1440, 0.75f, 640f / 720), cam.camera.rect);
		var other = new GameObject("Fitted");
		// The object is inactive while the fitter is configured, so its Unity Awake runs only on
		// SetActive(true), after the target size is set.
		other.SetActive(false);
		var fitter = other.AddComponent<CameraFitter>();
		fitter.targetWidth = 960; fitter.targetHeight = 640; fitter.pixelsToUnits = 100;
		other.SetActive(true);
		Assert.Equal(cam.camera.rect, fitter.camera.rect);
		// Three frames into a 0.3 s shake the camera is off its rest position. After 0.5 s, longer
		// than the shake, it is back exactly at defaultPos.
		cam.Shake(new Vector2(0.5f, 0.5f), 0.3f);
		PlayerLoop.RunFrames(3);
		Assert.NotEqual(cam.defaultPos, cam.transform.position);
		PlayerLoop.RunSeconds(0.5f);
		Assert.Equal(cam.defaultPos, cam.transform.position);
		var hero = Unit<PlayerBehavior>(0, Stat(100, 10));
		var follow = new GameObject("MovingStage").AddComponent<Follow>();
		follow.target = hero.gameObject;
		follow.xAxis = true;
		follow.threshold = new Vector2(1, 0);
		follow.min = new Vector2(-5, 0);
		follow.max = new Vector2(5, 0);
		// Follow traced on x with a threshold of 1, clamped to -5..5. At 0.8 the hero is within
		// the threshold, so the stage stays at 0. At 3 the stage moves to 3. At 9 it stops at the
		// max of 5.
		hero.transform.position = new Vector3(0.8f, 0, 0);
		PlayerLoop.Step();
		Assert.Equal(0f, follow.transform.position.x);
		hero.transform.position = new Vector3(3, 0, 0);
		PlayerLoop.Step();
		Assert.Equal(3f, follow.transform.position.x);
		hero.transform.position = new Vector3(9, 0, 0);
		PlayerLoop.Step();
		Assert.Equal(5f, follow.transform.position.x);
		NoErrors();
	}

	[Fact]
	public void FpsShowsTheFrameRateAndAveragesOnlyWhileCounting()
	{
		var go = new GameObject("FPS");
		go.AddComponent<GUIText>();
		go.AddComponent<FPS>();
		// Stopping and then resetting leaves the average with no samples, which is why it reads
		// NaN below while the live readout still updates.
		FPS.StopAverage();
		FPS.ResetAverage();
		PlayerLoop.RunSeconds(0.6f);
		// A reading of exactly 50.00 means the test loop advances 1/50 s per frame.
		Assert.Equal("50.00 FPS", go.guiText.text);
		Assert.Equal(Color.green, go.guiText.color);
		Assert.True(float.IsNaN(FPS.averagedFPS));
		FPS.StartAverage();
		// Only the 10 frames between StartAverage and StopAverage are averaged; the 10 after
		// StopAverage must leave the value at 50.
		PlayerLoop.RunFrames(10);
		FPS.StopAverage();
		PlayerLoop.RunFrames(10);
		Assert.Equal(50f, FPS.averagedFPS, 3);
	}

	[Fact]
	public void SkillKeyRunsTheTapEventThenTheSkyfallStompsEveryZombie()
	{
		var p = Endless();
		var skill = p.powerSkill;
		// The C key only works once the skill is ready and the hero is grounded, and zombies must
		// be present for the stomp to hit anything.
		Assert.True(PlayerLoop.RunUntil(() => skill.isReady && Zombie.zombies.Count > 0 && p.motion.onGround));
		Input.PressKey(KeyCode.C);
		PlayerLoop.Step();
		Assert.True(skill.qte.isStarted);
		Assert.False(GameController.Instance.isPausable);
		Assert.NotNull(p.GetComponent<Invulnerable>());
		// A snapshot of the live zombies before the skyfall. The hit record is compared with >=
		// because zombies spawned after the snapshot may also be hit.
		var zombies = Zombie.zombies.Where(z => z.gameObject.activeInHierarchy && !z.target.IsDead).ToList();
		var tap = GameObject.Find("Tap");
		// Four taps on the quick-time button, each followed by a step so the tap is processed
		// before the next one.
		for (int i = 0; i < 4; i++) { UICamera.Notify(tap, "OnClick", null); PlayerLoop.Step(); }
		Assert.True(PlayerLoop.RunUntil(() => RecordMonitor.record.totalSkillUsed == 1));
		Assert.True(RecordMonitor.record.highestZombiesHitPerSkill >= zombies.Count);
		Assert.All(zombies, z => Assert.True(z.target.IsDead || z.target.CurrentHealth < z.target.MaxHealth));
		Assert.True(GameController.Instance.isPausable);
		// Invulnerability is removed on its own about a second after the skill ends, so 1.1 s is
		// enough to see it gone.
		PlayerLoop.RunSeconds(1.1f);
		Assert.Null(p.GetComponent<Invulnerable>());
		NoErrors();
	}

	[Fact]
	public void FeverKillLaunchesTheHeroWhoTiltsOntoZombiesAndCatchesTheCoinRain()
	{
		var p = Endless();
		var mode = (EndlessMode)GameController.Instance;
		// Killing this zombie, which carries the FeverNotifier, is what starts the fever.
		var z = ZombieManager.GetZombie(0, p.transform.position + new Vector3(3, 0, 0));
		z.AddComponent<FeverNotifier>();
		// A flight high enough for the zombies below to come up to the falling hero (they close in at speedDiff).
		FeverManager.Instance.heights = new[] { 20f };
		PlayerLoop.RunSeconds(1.2f);
		z.GetComponent<Zombie>().target.Dead(p);
		Assert.True(PlayerLoop.RunUntil(() => mode.levelCounter == 1));
		Assert.Equal(1, RecordMonitor.record.highestFever);
		// The flight height was set to 20, so a hero above 15 is well into the flight, with player
		// control turned off.
		Assert.True(p.transform.position.y > 15);
		Assert.False(p.GetComponent<PlayerControl>().pcState.isEnabled);
		int score = RecordMonitor.score;
		var rain = Object.FindObjectOfType<CoinParticle>().transform;
		// The player tilts the device toward the zombies coming up from below, then, near the ground, to land under the coin rain.
		Assert.True(PlayerLoop.RunUntil(() => {
			// Each frame the steering target is the nearest ZombiePickup below the hero. Below a
			// height of 6, or when none is left, the target is the coin rain. The x gap is clamped
			// to -1..1 and used as the tilt. The loop ends when control comes back, that is, on
			// landing.
			var next = p.transform.position.y < 6 ? rain : Object.FindObjectsOfType<ZombiePickup>().Where(f => f.transform.position.y < p.transform.position.y)
				.OrderBy(f => p.transform.position.y - f.transform.position.y).Select(f => f.transform).FirstOrDefault() ?? rain;
			Input.acceleration = new Vector3(-1, Mathf.Clamp(next.position.x - p.transform.position.x, -1, 1), 0);
			return p.GetComponent<PlayerControl>().pcState.isEnabled;
		}));
		Assert.True(RecordMonitor.score > score);
		Assert.True(ComboManager.Instance.combo > 0);
		// The coin rain is caught after landing, so coins are awaited with a larger bound of 300.
		Assert.True(PlayerLoop.RunUntil(() => RecordMonitor.coinCollected > 0, 300));
		NoErrors();
	}

	// A level stage's spawner holds no boss crystal: its fever falls and lands all the same.
	[Fact]
	public void FeverInALevelStageFallsAndLands()
	{
		// Starts world 0, stage 0 in NormalMode with no delay, and takes the PlayerBehavior from
		// the spawned player.
		var p = Play<NormalMode>(() => Assert.True(StageManager.PlayDelayed(StageManager.GetStage(StageManager.GetWorld(0), 0), 0f))).player.GetComponent<PlayerBehavior>();
		var z = ZombieManager.GetZombie(0, p.transform.position + new Vector3(3, 0, 0));
		z.AddComponent<FeverNotifier>();
		bool fell = false;
		// onFall firing shows the flight reached its falling phase even without a boss crystal.
		FeverManager.Instance.onFall += t => fell = true;
		PlayerLoop.RunSeconds(1.2f);
		z.GetComponent<Zombie>().target.Dead(p);
		Assert.True(PlayerLoop.RunUntil(() => fell));
		Assert.True(PlayerLoop.RunUntil(() => p.GetComponent<PlayerControl>().pcState.isEnabled));
		NoErrors();
	}

	[Fact]
	public void NightOnTheClockRecoloursEnragesAndBuffsUntilDayComesBack()
	{
		var p = Endless();
		var day = DayTimeController.Instance;
		Assert.Equal(DayTimeController.DayState.Day, day.State);
		// A 1-unit day and a 2-unit night, restarted with ResetDay, so both switches come quickly.
		day.dayDuration = 1; day.nightDuration = 2;
		day.ResetDay();
		var lamp = new GameObject("lamp");
		lamp.AddComponent<SpriteRenderer>();
		lamp.AddComponent<ColorOnSpecificTime>().nightColor = Color.blue;
		// NightRage with a multiplier of 2 doubles the zombie's speed at night, from 2 to 4, and
		// daylight restores 2.
		var z = Unit<Zombie>(5f, Stat(50, 5), go => go.AddComponent<NightRage>().rageMultiplier = 2);
		// Equipping a buff with no day modifiers and a night damage multiplier of 2 doubles the
		// hero's damage only at night.
		new BuffOnSpecificTime { dayModifier = new List<StatModifier>(),
			nightModifier = new List<StatModifier> { new StatModifier { stat = StatModifier.Stat.Damage, func = StatModifier.Func.Mul, amount = 2 } } }.OnEquip(p);
		float damage = p.stat.modified.damage;
		int cycles = RecordMonitor.record.totalCycleChange;
		Assert.True(PlayerLoop.RunUntil(() => day.State == DayTimeController.DayState.Night));
		// Colours and stats are checked only after transitionTime, once the switch has finished.
		PlayerLoop.RunSeconds(day.transitionTime);
		Assert.Equal(Color.blue, ((SpriteRenderer)lamp.renderer).color);
		Assert.Equal(4f, z.stat.modified.speed);
		Assert.Equal(1f, z.stat.modified.cd);
		Assert.Equal(2 * damage, p.stat.modified.damage);
		Assert.True(PlayerLoop.RunUntil(() => day.State == DayTimeController.DayState.Day));
		PlayerLoop.RunSeconds(day.transitionTime);
		Assert.Equal(Color.white, ((SpriteRenderer)lamp.renderer).color);
		Assert.Equal(2f, z.stat.modified.speed);
		Assert.Equal(damage, p.stat.modified.damage);
		// Day to night and night back to day add two cycle changes.
		Assert.Equal(cycles + 2, RecordMonitor.record.totalCycleChange);
		NoErrors();
	}

	[Fact]
	public void FreeRollGivesTokensForZeusAFreeHadesReviveAndPoseidon()
	{
		var p = Endless();
		var bm = BlessingManager.Instance;
		var game = (BasicGame)GameController.Instance;
		// With no tokens, Zeus cannot be used. The first free roll gives 3 results, one token of
		// each blessing.
		Assert.False(bm.UseZeus());
		Assert.Equal(3, bm.FreeRoll().Count);
		Assert.True(bm.zeusCount == 1 && bm.poseidonCount == 1 && bm.hadesCount == 1);
		Assert.True(PlayerLoop.RunUntil(() => Zombie.zombies.Count >= 2));
		// The first zombie is recorded before the strike. It may be destroyed or pooled
		// afterwards, so null also counts as struck.
		var struck = Zombie.zombies.First();
		Assert.True(bm.UseZeus());
		Assert.False(bm.UseZeus());
		PlayerLoop.RunSeconds(1);
		Assert.True(struck == null || struck.target.IsDead);
		Assert.True(RecordMonitor.record.totalZombiesKilled >= 1);
		// Before the revive tutorial is done, Hades brings the hero back for free.
		p.target.Hurt(1000, p.transform.position, struck);
		Assert.True(PlayerLoop.RunUntil(() => game.state == GameController.GameState.Dead));
		// A zombie is spawned while the hero is dead so that the revive's spell has something to
		// kill.
		BasicZombieSpawner.Instance.SpawnZombie(0);
		PlayerLoop.Step();
		game.UseHadesRevive();
		var doomed = Zombie.zombies.ToList();
		// Firing the Hades animator's CastSpell event directly runs the spell without waiting for
		// the animation.
		Object.FindObjectOfType<Hades>().GetComponent<Animator>().FireEvent("CastSpell");
		Assert.Equal(GameController.GameState.Run, game.state);
		Assert.False(p.target.IsDead);
		// The revive was free, so the single Hades token is still there.
		Assert.Equal(1, bm.hadesCount);
		PlayerLoop.RunSeconds(1);
		Assert.NotEmpty(doomed);
		Assert.All(doomed, z => Assert.True(z.target.IsDead));
		// Poseidon washes the light zombies away as debris.
		Assert.True(PlayerLoop.RunUntil(() => Zombie.zombies.Any(z => z.ready && !z.target.IsDead)));
		var washed = Zombie.zombies.Where(z => !z.target.IsDead).ToList();
		Assert.True(bm.UsePoseidon());
		PlayerLoop.RunSeconds(0.5f);
		Assert.All(washed, z => Assert.True(z == null));
		Assert.Equal(0, bm.zeusCount + bm.poseidonCount);
		NoErrors();
	}

	[Fact]
	public void LaterFreeRollsWaitForTheRegenPaidRollsChargeGemsAndHadesCostDoubles()
	{
		Endless();
		var bm = BlessingManager.Instance;
		bm.FreeRoll();
		// A second free roll right after the first may give anywhere from 0 to 3 results, after
		// which rolling waits for the regen.
		Assert.InRange(bm.FreeRoll().Count, 0, 3);
		Assert.False(bm.isAbleToRoll);
		Assert.Null(bm.FreeRoll());
		// Paying with no gems returns null and opens a confirmation dialog, which is dismissed
		// here.
		Assert.Null(bm.PaidRoll());
		Object.FindObjectOfType<ConfirmationDialog>().No();
		// Exactly the roll price is added, so a paid roll succeeds and leaves 0 gems.
		Store.AddGem(bm.rollPrice);
		Assert.InRange(bm.PaidRoll().Count, 1, 3);
		Assert.Equal(0, Store.gem);
		// Once the revive tutorial is done, the third revive needs 2^2 tokens; short of them, time stops for the gem offer.
		SecurePrefs.SetInt("revive_tutorial", 1);
		Store.Replace(BlessingType.blessing_hades.ToString(), 3);
		// With 3 tokens the third revive needs 2^2 = 4, one short. So the offer shows a count of 1
		// at revivePrice, and time is frozen at scale 0 until the offer is declined.
		Assert.False(bm.UseHades(2));
		Assert.Equal(0f, Time.timeScale);
		var offer = GameObject.Find("GemConfirmDialog(Clone)").GetComponent<ConfirmationDialog>();
		Assert.Equal("1", offer.count.text);
		Assert.Equal((bm.revivePrice).ToString(), offer.price.text);
		offer.No();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(3, bm.hadesCount);
		// The second revive costs 2^1 = 2 tokens, leaving 3 - 2 = 1.
		Assert.True(bm.UseHades(1));
		Assert.Equal(1, bm.hadesCount);
		Object.FindObjectOfType<Hades>().GetComponent<Animator>().FireEvent("CastSpell");
		PlayerLoop.RunSeconds(1);
		Assert.All(Zombie.zombies, z => Assert.True(z.target.IsDead || !z.gameObject.activeInHierarchy));
		NoErrors();
	}
}
