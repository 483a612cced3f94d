using System.Linq;
using UnityEngine;
using Xunit;

// The parts placed in the heroes', zombies' and modes' assets, reached in the game as it is played.
public class PlacementTests : PlayTest
{
	static PlayerBehavior Hero { get { return GameController.Instance.player.GetComponent<PlayerBehavior>(); } }

	static Zombie Spawn(int id, float x)
	{
		var z = BasicZombieSpawner.Instance.SpawnZombie(id).GetComponent<Zombie>();
		z.transform.position = new Vector3(x, 0f, 0f);
		Assert.True(PlayerLoop.RunUntil(() => z.ready, 300));
		return z;
	}

	// The endless spawner's decorators: wave interval, spawn spread, growth over the stage's time.
	[Fact]
	public void EndlessSpawnerSpreadsZombiesAndGrowsThemOverTime()
	{
		Endless();
		var spawner = BasicZombieSpawner.Instance;
		Assert.Equal(8f, spawner.waveInterval);
		var first = spawner.SpawnZombie(0);
		Assert.NotEqual(spawner.transform.position.x, first.transform.position.x);
		float health = first.GetComponent<Zombie>().target.MaxHealth;
		PlayerLoop.RunSeconds(30f);
		Assert.True(spawner.SpawnZombie(0).GetComponent<Zombie>().target.MaxHealth > health);
	}

	// The knight boss shields itself but while it pulls its sword out of the ground, drops power as it weakens,
	// moves as a boss; its kill wins the stage and shows its world complete.
	[Fact]
	public void KnightBlocksButWhilePullingItsSwordAndItsKillCompletesTheWorld()
	{
		var game = Play<BossMode>(() => Assert.True(StageManager.PlayDelayed(StageManager.GetStage(StageManager.GetWorld(0), 9), 0f)));
		Zombie boss = null;
		BossNotifier.onBossSpawn += z => boss = z;
		Assert.True(PlayerLoop.RunUntil(() => {
			foreach (var z in Zombie.zombies.ToArray())
				if (z.ready && !z.target.IsDead && z.characterType != CharacterType.Boss) z.target.Hurt(1000f, z.transform.position, Hero);
			return boss != null && boss.ready;
		}));
		Assert.IsType<BossMotion>(boss.motion);
		float health = boss.target.CurrentHealth;
		Assert.False(boss.target.Hurt(50f, boss.transform.position, Hero));
		Assert.Equal(health, boss.target.CurrentHealth);
		Assert.True(PlayerLoop.RunUntil(() => boss.CheckAnimation("pull_sword")));
		Assert.True(boss.target.Hurt(60f, boss.transform.position, Hero));
		PlayerLoop.RunSeconds(0.2f);
		Assert.NotNull(Object.FindObjectOfType<Power>());
		Assert.True(boss.target.Hurt(1000f, boss.transform.position, Hero));
		Assert.True(PlayerLoop.RunUntil(() => boss.target.IsDead, 10));
		Assert.True(PlayerLoop.RunUntil(() => game.state == GameController.GameState.GameOver));
		Assert.True(game.isWin);
		var data = StageManager.GetStageData(StageManager.GetStage(StageManager.GetWorld(0), 9));
		Assert.True(PlayerDataManager.Instance.IsZombieUnlocked(data.bossId * 10));
	}

	// The Hoplite lunges forward with each thrust of its spear; its shield halves a blow from the front less the
	// upgrade's flat reduction (a blow from behind lands whole) and sends the spitter's goo back.
	[Fact]
	public void HopliteLungesWithItsSpearAndBlocksBlowsFromTheFront()
	{
		Endless();
		var hero = Hero;
		Assert.IsType<Spartan>(hero);
		var shield = Assert.IsType<SpartanTarget>(hero.target);
		shield.counterChance = shield.barrierChance = 0f;
		PlayerDataManager.Instance.SaveUpgradeLevel(0, 2, 4);
		hero.UpdateUpgrade();
		Assert.Equal(4f, shield.flatReduction);
		float x = hero.transform.position.x;
		Input.PressKey(KeyCode.X);
		PlayerLoop.RunSeconds(0.5f);
		Assert.True(hero.transform.position.x > x + 0.3f);
		Assert.Equal(Motion.Direction.Right, hero.motion.direction);
		float health = hero.target.CurrentHealth;
		hero.target.Hurt(20f, hero.transform.position + Vector3.right);
		Assert.Equal(health - 6f, hero.target.CurrentHealth, 3);
		PlayerLoop.RunSeconds(0.6f);
		hero.target.Hurt(20f, hero.transform.position - Vector3.right);
		Assert.Equal(health - 26f, hero.target.CurrentHealth, 3);
		BasicZombieSpawner.Instance.StopSpawn();
		Spawn(7, hero.transform.position.x + 4f);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<GooProjectile>().Any(g => g.rigidbody2D.velocity.x > 0f), 600));
		Assert.Null(hero.GetComponent<Rootable>());
	}

	// The Archer's equipped relic holds in play; the bomber blows up on the hero and itself, the mortar's goo roots her.
	[Fact]
	public void BomberExplodesAndMortarGooRootsTheArcher()
	{
		Play<DummyGame>(() => {
			RelicManager.GetRelic(6).Add(2).Equip(1);
			CharacterManager.trialCharacter = CharacterManager.GetCharacter(1);
			CharacterManager.trialSkin = CharacterManager.GetSkin(10);
			Object.FindObjectOfType<MainMenu>().StartOtherMode(Scenes.Trial);
		});
		var hero = Hero;
		Assert.True(PlayerLoop.RunUntil(() => hero.motion.onGround));
		BasicZombieSpawner.Instance.StopSpawn();
		Assert.Equal(hero.stat.speed * 1.1f, hero.stat.modified.speed, 3);
		float health = hero.target.CurrentHealth;
		var bomber = Spawn(5, hero.transform.position.x + 1f);
		Assert.True(PlayerLoop.RunUntil(() => bomber.target.IsDead, 600));
		Assert.True(hero.target.CurrentHealth < health);
		Spawn(6, hero.transform.position.x + 5f);
		Assert.True(PlayerLoop.RunUntil(() => hero.GetComponent<Rootable>() != null, 900));
	}

	// Walkers frenzy after a while (the red eye), runners rage at night.
	[Fact]
	public void WalkersFrenzyAndRunnersRageAtNight()
	{
		Endless();
		BasicZombieSpawner.Instance.StopSpawn();
		((SpartanTarget)Hero.target).counterChance = 0f;
		Hero.gameObject.AddComponent<Invulnerable>();
		var walker = Spawn(0, 8f);
		var runner = Spawn(1, -8f);
		float walkSpeed = walker.stat.modified.speed, runSpeed = runner.stat.modified.speed;
		Assert.True(PlayerLoop.RunUntil(() => walker.sprite.Find("eye").GetComponent<SpriteRenderer>().color == Color.red, 1000));
		Assert.True(walker.stat.modified.speed > walkSpeed);
		Assert.True(PlayerLoop.RunUntil(() => DayTimeController.Instance.State == DayTimeController.DayState.Night, 3000));
		PlayerLoop.Step();
		Assert.Equal(runSpeed * 1.3f, runner.stat.modified.speed, 3);
	}

	// A mode of its own scene plays its own stage: a timed win pays that stage and unlocks no story stage.
	[Fact]
	public void TimedWinPaysItsOwnStage()
	{
		var game = Play<TimedAttackMode>(() => Object.FindObjectOfType<MainMenu>().StartOtherMode(Scenes.Timed));
		var stage = StageManager.playedStage;
		Assert.Equal(Scenes.Timed, stage.scene);
		Hero.target.Hurt(1000f, Hero.transform.position);
		Assert.True(PlayerLoop.RunUntil(() => game.state == GameController.GameState.GameOver));
		Assert.True(game.isWin);
		Assert.True(RecordMonitor.coinCollected >= stage.coin && RecordMonitor.expGained >= stage.exp);
		Assert.False(StageManager.IsUnlocked(StageManager.GetStage(StageManager.GetWorld(0), 1)));
	}

	// Tilting toward the fever zombies that rise to the hero in the fall catches them before the landing's coin rain.
	[Fact]
	public void FeverFallCatchesZombiesBeforeTheLanding()
	{
		var hero = Endless();
		BasicZombieSpawner.Instance.StopSpawn();
		bool landed = false;
		FeverManager.Instance.onLand += d => landed = true;
		Spawn(3, 3f).target.Hurt(1000f, hero.transform.position, hero);
		Assert.True(PlayerLoop.RunUntil(() => {
			var near = Object.FindObjectsOfType<ZombiePickup>().Where(z => z.transform.position.y < hero.transform.position.y)
				.OrderBy(z => hero.transform.position.y - z.transform.position.y).FirstOrDefault();
			float dx = near != null ? near.transform.position.x - hero.transform.position.x : 0f;
			Input.acceleration = new Vector3(-0.5f, Mathf.Clamp(dx, -1f, 1f), -1f);
			return landed;
		}, 3000));
		Assert.True(FeverManager.Instance.coinRain.count > 0);
	}

	// The stage carries the camera after the hero along the ground.
	[Fact]
	public void CameraFollowsTheHeroAlongTheGround()
	{
		var hero = Endless();
		Input.SetKey(KeyCode.RightArrow, true);
		PlayerLoop.RunSeconds(3f);
		Input.SetKey(KeyCode.RightArrow, false);
		PlayerLoop.RunSeconds(3f);
		Assert.True(hero.transform.position.x > 8f);
		Assert.True(Camera.main.transform.position.x > hero.transform.position.x - 2f);
		Assert.Equal(0f, Camera.main.transform.position.y, 3);
	}
}
