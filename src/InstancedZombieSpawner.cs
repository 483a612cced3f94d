/*
 * Spawns zombies in waves taken from a WaveList and starts a new wave once the wave timer runs out
 * or no zombies are left alive. Each wave entry goes through SpawnZombie, which runs every
 * decorator on the new object and hooks the zombie's death into a kill tally. Night and day
 * callbacks switch a rage flag that scales the next interval, and onWaveSpawned fires after each
 * wave.
 */
using UnityEngine;
using System;

public class InstancedZombieSpawner : AbstractZombieSpawner, ISpawnByWave {
    public float            waveInterval;

    public WaveList         spawnTable;

    public float            rageWaveMultiplier;
    protected bool          isRage;
    public event Action onWaveSpawned;

    public float            waveTimer           { get; protected set; }
    public int              waveCounter         { get; protected set; }
    public int              zombieKilledCount   { get; protected set; }

    protected override void OnAwake() {
        if (DayTimeController.Instance != null)
            DayTimeController.Instance.AddListener(OnNight, OnDay);
    }

    protected override void OnStart() {
    }

    protected override void OnUpdate() {
        waveTimer -= delta;
    }

    protected override void Spawn() {
        SpawnFromTable ();
        ResetWaveTimer ();
        waveCounter++;

        if(onWaveSpawned != null)
            onWaveSpawned();
    }

    protected void SpawnFromTable() {
        SpawnWave(spawnTable.GetWave());
    }

    protected override bool IsValidToSpawn {
        get {
            // Either condition is enough. Clearing the field early therefore brings the next wave
            // without waiting for the timer.
            return (waveTimer <= 0 || Zombie.zombies.Count == 0) && base.IsValidToSpawn;
        }
    }

    protected void ResetWaveTimer() {
        // At night the interval is scaled: an interval of 20 with a multiplier of 0.5 gives 10.
        if (isRage) 
            waveTimer = waveInterval * rageWaveMultiplier;
        else 
            waveTimer = waveInterval;
    }

    protected virtual void RegisterKill(Zombie killedZombie) {
        // Unsubscribing first means each subscription added in SpawnZombie is counted at most
        // once. The tally adds the zombie's crystalValue, not one per kill.
        killedZombie.onDead -= RegisterKill;
        zombieKilledCount+= killedZombie.crystalValue;
    }

    private void OnNight(float transTime) {
        isRage = true;
    }

    private void OnDay(float transTime) {
        isRage = false;
    }

    public void SpawnWave(WaveData waveData) {
        spawnSound.PlayOneShot();
        for (int i = 0; i < waveData.spawnList.Count; i++) {
            int zombieId    = waveData.spawnList[i].zombieId;
            int skinId      = waveData.spawnList[i].skinId;

            GameObject go = SpawnZombie(zombieId, skinId);
            waveData.RegisterSpawnedObject(go);

            // A riser that would rise on its own is switched to a manual rise. Its third argument
            // is 0.5 plus a random value up to spawnVariance, so zombies in one wave get different
            // values.
            if(spawnVariance > 0) {
                GroundRiser riser = go.GetComponent<GroundRiser>();
                if (riser != null && riser.raiseOnStart) {
                    riser.raiseOnStart = false;
                    riser.RiseFromGround(1f, 0.5f, 0.5f + UnityEngine.Random.Range(0, spawnVariance));
                }
            }
        }
    }

    public GameObject SpawnZombie(int id, int skinId = -1) {
        GameObject go = null;
        // A negative skinId picks a weighted random skin from those the player's kill count has
        // unlocked.
        if (skinId < 0)
            go = ZombieManager.GetZombie(id, transform.position);
        else
            go = ZombieManager.GetZombie(id, skinId, transform.position);

        foreach (SpawnDecorator sd in decorators) {
            sd.Decorate(go);
        }

        go.GetComponent<Zombie>().onDead += RegisterKill;
        GenerateZap(go);

        return go;
    }

    public override void Reset() {
        spawnTable.ResetCounter();

        waveCounter = 0;
        zombieKilledCount = 0;

        base.Reset();
    }
}
