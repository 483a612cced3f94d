using System.Linq;
using UnityEngine;
using Xunit;

// The endless game played on through its fevers, and the zombies that rise in it.
public class EndlessPlayTests : PlayTest
{
	[Fact]
	public void ZombiesTakenUpByTheFeverLeaveTheZombieList()
	{
		Endless();
		Assert.True(PlayerLoop.RunUntil(() => Zombie.zombies.Count >= 2));
		bool flown = false;
		FeverManager.Instance.onFly += t => flown = true;
		InFrame(() => FeverManager.Instance.InitiateNormalFever());
		Assert.True(PlayerLoop.RunUntil(() => flown));
		Assert.Empty(Zombie.zombies);
	}

	// Five fevers on one save raise its best endless stage past the stages there are: each landing shows one there is, and the
	// waves come again.
	[Fact]
	public void EachLandingShowsAStageThereIsAndTheWavesComeAgain()
	{
		var game = Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		var display = StageDisplayManager.Instance;
		bool landed = false;
		FeverManager.Instance.onLand += t => landed = true;
		for (int i = 1; i <= 5; i++)
		{
			landed = false;
			InFrame(() => FeverManager.Instance.InitiateNormalFever());
			Assert.True(PlayerLoop.RunUntil(() => landed && game.player.GetComponent<PlayerControl>().pcState.isEnabled));
			Assert.Equal(i, game.levelCounter);
			Assert.True(display.stages[display.currentStageId].activeSelf);
			Assert.True(PlayerLoop.RunUntil(() => Zombie.zombies.Any(z => z.ready)));
		}
		NoErrors();
	}

	// Hurt while it rises, a mortar has played only the blink overlay; it still stands idle and shoots.
	[Fact]
	public void MortarHurtWhileRisingStandsIdleAndFires()
	{
		var hero = Endless();
		BasicZombieSpawner.Instance.StopSpawn();
		hero.gameObject.AddComponent<Invulnerable>();
		var mortar = BasicZombieSpawner.Instance.SpawnZombie(6).GetComponent<Zombie>();
		mortar.transform.position = hero.transform.position + new Vector3(5f, 0f, 0f);
		mortar.target.Hurt(1f, mortar.transform.position);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<BasicProjectile>().Any(p => p.weaponSource == mortar.weapon), 600));
		Assert.Contains("idle", mortar.animator.playedStates);
	}
}
