/*
 * Ends a run by defeating a boss. Progress is the spawner's kill ratio, and reaching a ratio of 1
 * calls FinalWave once per run. Killing the boss stops spawning and adds a Resistance modifier to
 * the player. After that, the fever manager's fly and fall events hide and show the stage display,
 * and landing schedules Win. Handlers are attached in OnStartGame and detached in OnEndGame and
 * OnDestroy.
 */
using UnityEngine;
using System;

public class BossMode : BasicGame
{
    /// <summary>
    /// Extra seconds after landing before Win is called.
    /// </summary>
    public float finalPickUpDuration;

	public override float completionRatio
	{
		get { return ((BossZombieSpawner)BasicZombieSpawner.Instance).killRatio; }
	}

	public override string completionString
	{
		get { 
			BossZombieSpawner spawner = (BossZombieSpawner)BasicZombieSpawner.Instance;
			// Shows, for example, "12/40 souls" from the kill count and the crystal value.
			return spawner.zombieKilledCount + "/" + spawner.bossCrystalValue + " souls"; 
		}
	}
	
	protected override void OnRun()
	{	
		// isFinalWave is reset in StartGame, so the final wave starts once per run.
		if (((BossZombieSpawner)BasicZombieSpawner.Instance).killRatio >= 1f && !isFinalWave)
		{
			FinalWave(null);
		}
	}

	void OnDestroy()
	{
		// Remove the original event handlers.
		BossNotifier.onBossKill -= OnBossKill;

		if (FeverManager.Instance != null)
		{
			FeverManager.Instance.onFly -= OnFly;
			FeverManager.Instance.onFall -= OnFall;
			FeverManager.Instance.onLand-= OnLand;
		}
	}

    void OnBossKill(Zombie boss)
    {
        isPausable = false;

        // Remove the original event handlers.
        BossNotifier.onBossKill -= OnBossKill;

        BasicZombieSpawner.Instance.StopSpawn();

		PlayerBehavior pb = player.GetComponent<PlayerBehavior>();
		pb.stat.AddModifier(new StatModifier{ amount = 1f, stat = StatModifier.Stat.Resistance, func = StatModifier.Func.Rep, priority = 20 });
	}

	void OnFly(float time)
	{
        StageDisplayManager.Instance.Hide(time);
	}

	void OnFall(float time)
	{
        StageDisplayManager.Instance.Show(time, true, false);
	}

	void OnLand(float time)
	{
        // Win runs after the landing time plus finalPickUpDuration.
        CoroutineHelper.DoAfter(this, time + finalPickUpDuration, Win);
	}

    protected override void OnStartGame()
    {
        BasicZombieSpawner.Instance.Reset();

        BasicZombieSpawner.Instance.StartSpawn();

        // Removing before adding keeps a single boss-kill subscription when StartGame runs again.
        BossNotifier.onBossKill -= OnBossKill;
        BossNotifier.onBossKill += OnBossKill;

        FeverManager.Instance.onFly += OnFly;
        FeverManager.Instance.onFall += OnFall;
        FeverManager.Instance.onLand += OnLand;
    }

    protected override void OnEndGame()
    {
		// Remove the original event handlers.
		BossNotifier.onBossKill -= OnBossKill;

		FeverManager.Instance.onFly -= OnFly;
		FeverManager.Instance.onFall -= OnFall;
		FeverManager.Instance.onLand-= OnLand;
    }
}
