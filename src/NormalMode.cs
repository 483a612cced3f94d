/*
 * Runs a fixed number of spawner waves followed by one final wave, and wins once that final wave
 * is cleared with the player alive. OnWaveSpawned counts waves and stops the spawner at
 * maxWaveCount. OnRun then waits for the wave interval or an empty field before spawning the final
 * wave.
 */
using UnityEngine;

public class NormalMode : BasicGame {
    public int maxWaveCount;
    public WaveList finalWave;

    protected int waveCount;
    protected float lastSpawn;
    protected bool finalWaveSpawned;

    #region implemented abstract members of BasicGame
    public override float completionRatio {
        get {
            // For example, 3 of 10 waves gives 0.3, shown as "3/10 waves".
            return Mathf.Clamp01((float)waveCount / maxWaveCount);
        }
    }
    public override string completionString {
        get {
            return waveCount + "/" + maxWaveCount + " waves";
        }
    }
    #endregion

    protected bool needToSpawn {
        get {
            return waveCount < maxWaveCount;
        }
    }
    protected override void OnRun() {
        if (!needToSpawn && !isWin) {
            if (!isFinalWave) {
                // no wave spawned
                float timePass = Time.unscaledTime - lastSpawn;
                if (timePass >= BasicZombieSpawner.Instance.waveInterval || Zombie.zombies.Count == 0) {
                    FinalWave(SpawnFinalWave);
                }
            } else {
                // wave spawned but not cleared
                if (finalWaveSpawned && Zombie.zombies.Count == 0) {
                    PlayerBehavior pc = player.GetComponent<PlayerBehavior>();
                    // you win only if you are still alive
                    if (!pc.target.IsDead) {
                        Win();
                    }
                }
            }
        }

    }
    private void OnWaveSpawned() {
        waveCount++;
        lastSpawn = Time.unscaledTime;
        if (!needToSpawn) {
            BasicZombieSpawner.Instance.StopSpawn();
        }
    }
    protected override void OnRevive() {
        // A revive restarts spawning only if regular waves remain.
        if (needToSpawn) {
            BasicZombieSpawner.Instance.StartSpawn();
        }
    }
    protected override void OnStartGame() {
        waveCount = 0;
        finalWaveSpawned = false;
        BasicZombieSpawner.Instance.Reset();
        BasicZombieSpawner.Instance.StartSpawn();
        // The handler is subscribed on each start and removed in OnEndGame.
        BasicZombieSpawner.Instance.onWaveSpawned += OnWaveSpawned;
    }
    protected override void OnEndGame() {
        BasicZombieSpawner.Instance.onWaveSpawned -= OnWaveSpawned;
    }
    protected void SpawnFinalWave() {
        BasicZombieSpawner.Instance.SpawnWave(finalWave.GetWave());
        finalWaveSpawned = true;
    }
}
