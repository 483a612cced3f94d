using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// Units built in code as their prefabs hold them, beside the play managers of a game scene.
public abstract class PlayTest : GameTest
{
	/// <summary>
	/// Layers of hero, foe and projectile. Filters are bitmasks of them, e.g. 1 &lt;&lt; 11 for
	/// foes.
	/// </summary>
	protected const int Hero = 8, Foe = 11, Shot = 12;

	// The play managers a game scene holds beside the units, over a loaded save.
	protected static GameObject World()
	{
		var go = new GameObject("Game");
		LoadSave(go);
		// Kept inactive while the managers are added and set up, so their Awake runs at
		// SetActive(true) with the fields already filled.
		go.SetActive(false);
		// Reflection on the private "resources" field: renaming that field breaks this only at run
		// time.
		typeof(ResourceManager).GetField("resources", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(go.AddComponent<ResourceManager>(), new Dictionary<string, UnityEngine.Object>());
		go.AddComponent<ComboManager>().baseDecay = 3f;
		go.GetComponent<ComboManager>().decayRate = 0.9f;
		var drops = go.AddComponent<DropManager>();
		drops.dropTable = new Dictionary<int, DropData>();
		drops.genericDrops = new List<DropData>();
		go.AddComponent<RecordMonitor>();
		go.SetActive(true);
		RecordMonitor.Instance.ResetRecord(0);
		new GameObject("CharacterAnimation").AddComponent<CharacterAnimation>();
		// The MainCamera tag makes this Camera.main. It is inactive until GameCamera has its
		// target size.
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.SetActive(false);
		cam.AddComponent<Camera>();
		var gc = cam.AddComponent<GameCamera>();
		gc.targetWidth = 960; gc.targetHeight = 640; gc.pixelsToUnits = 100;
		cam.SetActive(true);
		return go;
	}

	/// <summary>
	/// Passing crit: 100 or dodge: 100 makes every roll succeed, as the tests below use them.
	/// </summary>
	protected static CharacterStat Stat(float health, float damage, float crit = 0, float dodge = 0) =>
		new CharacterStat { health = health, damage = damage, cd = 0.5f, force = 10, speed = 2, critChance = crit, critDamage = 2, dodge = dodge };

	// A unit: behaviour, body, collider, Motion, Targetable and a child "sprite" with its Animator, as the prefabs hold them.
	protected static B Unit<B>(float x, CharacterStat stat, Action<GameObject> parts = null) where B : DefaultBehavior
	{
		// Any PlayerBehavior subtype counts as the hero and decides the layer, the tag and which
		// layer it targets.
		bool hero = typeof(PlayerBehavior).IsAssignableFrom(typeof(B));
		var go = new GameObject(typeof(B).Name) { layer = hero ? Hero : Foe, tag = hero ? "Player" : "Untagged" };
		// Inactive until every part is added, so the behaviours wake up with stat, filter and
		// parts in place.
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		var sprite = new GameObject("sprite");
		sprite.transform.parent = go.transform;
		sprite.AddComponent<Animator>();
		sprite.AddComponent<SpriteRenderer>();
		sprite.AddComponent<SpriteBehaviorInterface>();
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<Motion>().throwable = true;
		go.AddComponent<Pausable>();
		var b = go.AddComponent<B>();
		b.stat = stat;
		b.targetFilter = 1 << (hero ? Foe : Hero);
		parts?.Invoke(go);
		// Defaults are added only when the parts callback gave none. GetComponent<BasicWeapon>
		// also finds subclasses such as FireBallWeapon, so those are never doubled.
		if (!go.GetComponent<Targetable>()) go.AddComponent<Targetable>();
		if (!go.GetComponent<BasicWeapon>()) Weapon<BasicWeapon>(go, 1.5f);
		if (b is Zombie z) z.data = new ZombieData(new Dictionary<string, object> { ["id"] = 0, ["name"] = "Walker", ["prefab"] = "ZombieWalker" });
		go.SetActive(true);
		return b;
	}

	// A weapon with its reach as the prefab's start and end points, facing right.
	protected static W Weapon<W>(GameObject go, float reach) where W : BasicWeapon
	{
		var w = go.AddComponent<W>();
		// No variance, so damage and knockback are exact and the tests can assert exact values.
		w.variance = 0; w.forceVariance = 0;
		w.start = new GameObject("start").transform;
		w.start.parent = go.transform;
		w.start.localPosition = Vector3.zero;
		w.end = new GameObject("end").transform;
		w.end.parent = go.transform;
		// Reach lies along +x, so the weapon faces right: 1.5 reaches a unit at x = 1.
		w.end.localPosition = new Vector3(reach, 0, 0);
		return w;
	}

	// A returning player (intro seen, control chosen) on the main menu starts a mode; runs until it plays.
	protected static T Play<T>(Action start) where T : GameController
	{
		Scenes.StartApp();
		// Set before the main menu appears, so starting a mode shows neither the intro nor the
		// control dialog.
		SecurePrefs.SetInt("intro_viewed", 1);
		SecurePrefs.SetInt("had_chosen_control", 1);
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("MainMenu") != null));
		start();
		Assert.True(PlayerLoop.RunUntil(() => GameController.Instance != null && GameController.Instance is T g && g.state == GameController.GameState.Run));
		return (T)GameController.Instance;
	}

	// The endless game, started from the main menu; runs until the hero stands.
	protected static PlayerBehavior Endless()
	{
		var p = Play<EndlessMode>(() => ApplicationController.Instance.StartGame()).player.GetComponent<PlayerBehavior>();
		Assert.True(PlayerLoop.RunUntil(() => p.motion.onGround));
		return p;
	}

	/// <summary>
	/// Runs its action on the first Update only, then clears it.
	/// </summary>
	class Once : MonoBehaviour { public Action act; void Update() { act?.Invoke(); act = null; } }
	// Runs the call inside a frame's Update, where the game's own calls come from.
	protected static void InFrame(Action act)
	{
		new GameObject("once").AddComponent<Once>().act = act;
		PlayerLoop.Step();
	}

	/// <summary>
	/// The game's logged errors and exceptions fail the test even when nothing was thrown into it.
	/// </summary>
	protected static void NoErrors() =>
		Assert.DoesNotContain(Debug.history, e => e.type == LogType.Exception || e.type == LogType.Error);
}

/// Fighting: hits through Physics2D and the animation events, damage rules, status effects.
public class CombatTests : PlayTest
{
	[Fact]
	public void AttackEventKillsAZombieInReachAndKnocksItBack()
	{
		World();
		// Damage 30 against health 20 kills in one hit.
		var hero = Unit<PlayerBehavior>(0, Stat(100, 30));
		var z = Unit<Zombie>(1f, Stat(20, 5));
		// One frame first so the units have started before the attack.
		PlayerLoop.Step();
		hero.weapon.Attack();
		Assert.False(hero.weapon.CanAttack);
		// The hit lands through the attack animation's event, within up to 50 frames.
		Assert.True(PlayerLoop.RunUntil(() => z.target.IsDead, 50));
		PlayerLoop.Step();
		// The hero stands at x = 0, so knockback pushes the zombie toward +x.
		Assert.True(z.motion.velocity.x > 0);
		Assert.Equal(1, ComboManager.Instance.combo);
		NoErrors();
	}

	[Fact]
	public void DeflectedProjectileTurnsOnTheShootersSide()
	{
		World();
		var hero = Unit<PlayerBehavior>(0, Stat(100, 30), go => {
			var d = go.AddComponent<ProjectileDeflector>();
			d.deflectionFilter = 1 << Shot;
			d.deflectTo = 1 << Foe;
			d.area = new Rect(-2, -1, 4, 2);
			d.deflectSound = new AudioClip();
		});
		var archer = Unit<Zombie>(6f, Stat(50, 10));
		// Lifted to y = 3 so the turned arrow, flying at y = 0, passes beneath the archer and
		// strikes the zombie at x = 8. The archer's damage 10 leaves that zombie at 40.
		archer.transform.position = new Vector3(6, 3, 0);
		var other = Unit<Zombie>(8f, Stat(50, 10));
		BasicProjectile Flying(string name, float x, float vx)
		{
			var go = new GameObject(name) { layer = Shot };
			go.transform.position = new Vector3(x, 0, 0);
			go.AddComponent<Rigidbody2D>().gravityScale = 0;
			go.AddComponent<CircleCollider2D>().isTrigger = true;
			var shot = go.AddComponent<BasicProjectile>();
			shot.SetVelocity(new Vector2(vx, 0));
			return shot;
		}
		var p = Flying("arrow", 5, -10);
		var arrow = p.gameObject;
		// Aimed only at the hero; the deflector turns it onto the foe layer.
		p.filter = 1 << Hero;
		p.weaponSource = archer.weapon;
		PlayerLoop.RunSeconds(1.5f);
		Assert.Equal(100f, hero.target.CurrentHealth);
		Assert.Equal(40f, other.target.CurrentHealth);
		Assert.True(arrow == null || !arrow.activeSelf);
		// An arrow in the area flying away is not turned, and the deflection has sounded only for the first.
		var away = Flying("away", 1, 5).gameObject;
		PlayerLoop.RunFrames(10);
		Assert.True(away.rigidbody2D.velocity.x > 0);
		var clip = hero.GetComponent<ProjectileDeflector>().deflectSound;
		// Counts the clip over every AudioSource, wherever the sound was played.
		Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<AudioSource>().Sum(s => s.played.Count(c => c == clip)));
		NoErrors();
	}

	// The bolt jumps past a collider that is no target to the next zombie.
	[Fact]
	public void ChainLightningJumpsOverAColliderThatIsNoTarget()
	{
		World();
		var hero = Unit<PlayerBehavior>(0, Stat(100, 10), go => {
			var c = go.AddComponent<ChainLightning>();
			c.radius = 3; c.baseDamage = 10; c.maxChain = 2; c.effect = new GameObject("bolt"); c.effectLength = 1;
		});
		var a = Unit<Zombie>(1f, Stat(50, 5));
		var b = Unit<Zombie>(3f, Stat(50, 5));
		// A collider on the foe layer within the radius, but without a Targetable.
		var rock = new GameObject("rock") { layer = Foe };
		rock.transform.position = new Vector3(1.5f, 0, 0);
		rock.AddComponent<BoxCollider2D>();
		PlayerLoop.Step();
		hero.SendMessage("OnAttack", new BasicWeapon.Hit { target = a.target }, SendMessageOptions.RequireReceiver);
		// Each zombie takes the 10 of baseDamage once: 50 → 40.
		Assert.Equal(40f, a.target.CurrentHealth);
		Assert.Equal(40f, b.target.CurrentHealth);
		NoErrors();
	}

	// Below half health the berserker's damage grows with each step; healed back above it, the bonus is gone.
	[Fact]
	public void BerserkBonusGoesWhenTheUnitHealsBack()
	{
		World();
		var hero = Unit<PlayerBehavior>(0, Stat(100, 10), go => {
			var b = go.AddComponent<Berserker>();
			b.threshold = 0.5f; b.step = 0.1f; b.bonusPerStep = new CharacterStat { damage = 2 }; b.bonusType = StatModifier.Func.Add;
		});
		// 80 damage leaves 20 of 100, i.e. 0.2. That is 0.3 below the 0.5 threshold, so 3 steps of
		// 0.1, each adding 2: 10 + 6 = 16.
		hero.target.Hurt(80, Vector2.zero);
		PlayerLoop.Step();
		Assert.Equal(16f, hero.stat.modified.damage);
		hero.target.Heal(80);
		PlayerLoop.Step();
		Assert.Equal(10f, hero.stat.modified.damage);
		NoErrors();
	}

	[Fact]
	public void HurtRollsCritBeforeDodgeAndAShieldBlocksFromTheFront()
	{
		World();
		var hero = Unit<PlayerBehavior>(0, Stat(100, 10, crit: 100), go => go.AddComponent<Recorder>().recordCritical = true);
		var dodger = Unit<Zombie>(1f, Stat(50, 5, dodge: 100));
		// The crit plays on a dodged hit (camera shake, OnCritical), but nothing is hurt or pushed.
		Assert.False(hero.weapon.ApplyDamage(dodger.gameObject, dodger.transform.position));
		Assert.Equal(50f, dodger.target.CurrentHealth);
		Assert.Equal(1, RecordMonitor.record.totalCritical);
		// A knight facing the hit blocks it until it pulls its sword.
		var knight = Unit<Zombie>(1f, Stat(50, 5), go => go.AddComponent<ZombieKnightTarget>().shieldSounds = new AudioClip[0]);
		// Moving left turns the knight to face the hero at x = 0, so the hit from x = 0.5 meets
		// its shield.
		knight.motion.Move(Motion.Direction.Left);
		Assert.False(hero.weapon.ApplyDamage(knight.gameObject, new Vector2(0.5f, 0)));
		Assert.Equal(50f, knight.target.CurrentHealth);
		knight.animator.Play("pull_sword");
		Assert.True(hero.weapon.ApplyDamage(knight.gameObject, new Vector2(0.5f, 0)));
		// Crit 100 with critDamage 2 doubles 10 into 20: 50 → 30.
		Assert.Equal(30f, knight.target.CurrentHealth);
		// Resistance scales what lands; a hit inside the invulnerability window lands for nothing.
		var plain = Unit<Zombie>(1f, Stat(50, 5), go => go.AddComponent<Targetable>().invulTime = 1f);
		// SetDirty so the changed resistance is taken into the modified stat.
		plain.stat.resistance = 0.5f; plain.stat.SetDirty();
		Assert.True(plain.target.Hurt(20, Vector2.zero));
		Assert.True(plain.target.Hurt(20, Vector2.zero));
		// Resistance 0.5 halves the first 20 into 10. The second hit, within invulTime, still
		// returns true but takes nothing: 50 → 40.
		Assert.Equal(40f, plain.target.CurrentHealth);
		NoErrors();
	}

	[Fact]
	public void BurningTicksHalfItsDotEachHalfSecondAndASecondBurnRestartsIt()
	{
		World();
		var oracle = Unit<PlayerBehavior>(0, Stat(100, 10), go => {
			var w = Weapon<FireBallWeapon>(go, 1.5f);
			w.dot = 10; w.dotDuration = 2; w.burningEffect = new GameObject("flames");
		});
		var z = Unit<Zombie>(1f, Stat(50, 5));
		var fire = (FireBallWeapon)oracle.weapon;
		InFrame(() => fire.Burn(z.gameObject));
		PlayerLoop.RunSeconds(1.1f);
		// Two ticks of 5 (half the dot of 10) in 1.1 s.
		Assert.Equal(40f, z.target.CurrentHealth);
		InFrame(() => fire.Burn(z.gameObject));
		// Restarted at about 1.1 s, the burn runs to about 3.1 s. That gives three more ticks of 5
		// by 2.6 s (25), one after (20), then the component is removed.
		PlayerLoop.RunSeconds(1.5f);
		Assert.Single(z.GetComponents<Burning>());
		Assert.Equal(25f, z.target.CurrentHealth);
		PlayerLoop.RunSeconds(2f);
		Assert.Empty(z.GetComponents<Burning>());
		Assert.Equal(20f, z.target.CurrentHealth);
		NoErrors();
	}

	// A second poison, its duration set right after adding it as PoisonOnHit does, extends the first to that duration.
	[Fact]
	public void SecondPoisonExtendsTheFirstToItsDuration()
	{
		World();
		var z = Unit<Zombie>(1f, Stat(100, 5));
		var venom = new GameObject("venom");
		InFrame(() => { var p = z.gameObject.AddComponent<Poison>(); p.poisonEffect = venom; p.duration = 1; });
		InFrame(() => { var p = z.gameObject.AddComponent<Poison>(); p.poisonEffect = venom; p.duration = 3; });
		// Past the first poison's 1 s: only one Poison is left, so the second merged into the
		// first instead of adding another.
		PlayerLoop.RunSeconds(2f);
		Assert.Single(z.GetComponents<Poison>());
		NoErrors();
	}

	[Fact]
	public void ZombieFromTheTableRisesChasesAndAttacksThePlayer()
	{
		World();
		// Layer 9 ground under the units so they can stand and walk.
		var ground = new GameObject("Ground") { layer = 9 };
		ground.transform.position = new Vector3(0, -1.3f, 0);
		ground.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
		var hero = Unit<PlayerBehavior>(-3f, Stat(100, 10));
		var z = ZombieManager.GetZombie(0, new Vector3(2, 0, 0)).GetComponent<Zombie>();
		Assert.Equal("Walker", z.data.name);
		Assert.Equal(0, z.skin.id);
		PlayerLoop.Step();
		// Just spawned, the zombie is still rising: it is not ready and its weapon is off until
		// about a second has passed.
		Assert.False(z.ready);
		Assert.False(z.weapon.enabled);
		PlayerLoop.RunSeconds(1.1f);
		Assert.True(z.ready);
		Assert.True(PlayerLoop.RunUntil(() => hero.target.CurrentHealth < 100, 500));
		Assert.InRange(hero.target.CurrentHealth, 89f, 91f);
		// It stops within its weapon reach to the right of the hero, facing left.
		Assert.InRange(z.transform.position.x - hero.transform.position.x, 0.5f, 1.5f);
		Assert.Equal(Motion.Direction.Left, z.motion.direction);
		NoErrors();
	}

	[Fact]
	public void StunFromAHitHoldsTheZombieUntilItEndsOrTheZombieDies()
	{
		World();
		var stars = new GameObject("stars");
		var hero = Unit<PlayerBehavior>(0, Stat(100, 1), go => { var s = go.AddComponent<StunOnHit>(); s.chance = 100; s.duration = 1; s.effect = stars; });
		// Force 0 so the hit does not push the zombie; its position then shows only whether it
		// moved.
		hero.stat.force = 0; hero.stat.SetDirty();
		var z = Unit<Zombie>(1f, Stat(50, 5));
		PlayerLoop.Step();
		InFrame(() => hero.animator.FireEvent("ConfirmAttack"));
		z.weapon.Attack();
		// While stunned, an attack does not start.
		Assert.False(z.animator.GetBool("attack"));
		z.motion.Move(Motion.Direction.Left);
		PlayerLoop.RunSeconds(0.5f);
		Assert.NotNull(z.GetComponent<Stun>());
		// Movement is held too: the zombie stays at x = 1.
		Assert.Equal(1f, z.transform.position.x, 3);
		PlayerLoop.RunSeconds(0.6f);
		Assert.Null(z.GetComponent<Stun>());
		z.motion.Move(Motion.Direction.Left);
		PlayerLoop.RunFrames(2);
		Assert.True(z.transform.position.x < 1f);
		z.weapon.Attack();
		Assert.True(z.animator.GetBool("attack"));
		InFrame(() => hero.animator.FireEvent("ConfirmAttack"));
		// Stunned again, then killed: death removes the stun.
		z.target.Dead();
		PlayerLoop.RunFrames(2);
		Assert.Null(z.GetComponent<Stun>());
		NoErrors();
	}
}
