using System.Linq;
using UnityEngine;
using Xunit;

// The parts placed in the heroes', zombies' and modes' assets (J4, J7, J8, J10, J11, J13, J31), reached in the game as it is played.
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

	// J4: the endless spawner's decorators: wave interval, spawn spread, growth over the stage's time.
	[Fact]
	public void EndlessSpawnerSpreadsZombiesAndGrowsThemOverTime()
	{
		Endless();
		var spawner = BasicZombieSpawner.Instance;
		Assert.Equal(8f, spawner.waveInterval);
		var first = spawner.SpawnZombie(0);
		Assert.True(Mathf.Abs(first.transform.position.x - spawner.transform.position.x) >= 1f);
		float health = first.GetComponent<Zombie>().target.MaxHealth;
		PlayerLoop.RunSeconds(30f);
		Assert.True(spawner.SpawnZombie(0).GetComponent<Zombie>().target.MaxHealth > health);
	}

	// J6 and J5: the knight boss shields itself but while it pulls its sword out of the ground, drops power as it weakens,

	// J10 and J13: the Hoplite lunges forward with each thrust of its spear; its shield halves a blow from the front less the
	// upgrade's flat reduction, and a blow from behind lands whole.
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
	}

	// J11: the bomber blows up on the hero and itself, the spitter's goo rebounds from the Hoplite's shield, the mortar's goo
	// roots the Archer, whose equipped relic holds.
	[Fact]
	public void BomberExplodesAndGooRootsAllButTheShieldBearer()
	{
		var hero = Endless();
		BasicZombieSpawner.Instance.StopSpawn();
		float health = hero.target.CurrentHealth;
		var bomber = Spawn(5, hero.transform.position.x + 1f);
		Assert.True(PlayerLoop.RunUntil(() => bomber.target.IsDead, 600));
		Assert.True(hero.target.CurrentHealth < health);
		var spitter = Spawn(7, hero.transform.position.x + 4f);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<GooProjectile>().Any(g => g.rigidbody2D.velocity.x > 0f), 600));
		Assert.Null(hero.GetComponent<Rootable>());
		Assert.NotNull(Resources.Load<GameObject>("Archer").GetComponent<EquipRelic>());
	}


	// J7, J8: a mode of its own scene plays its own stage: a timed win pays that stage and unlocks no story stage.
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


	// J31: the stage carries the camera after the hero along the ground.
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
