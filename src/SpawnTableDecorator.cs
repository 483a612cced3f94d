/*
 * Swaps the spawner's wave table whenever the stage changes, and sometimes substitutes a special
 * table. Reset must run before the first stage change, because it captures the spawner and
 * installs the level-0 table.
 */
using UnityEngine;
using System;

public class SpawnTableDecorator : SpawnDecorator {
    public WaveList[]           spawnTables;

    public float                specialChance;
    public WaveList             specialTable;

    private int                 counter;
    private BasicZombieSpawner  spawner;

    public override void StartSpawn(ISpawner s) {
        StageDisplayManager.Instance.onStageChange += ChangeSpawnTable;
    }

    public override void StopSpawn() {
        StageDisplayManager.Instance.onStageChange -= ChangeSpawnTable;
    }

    public override void Reset(ISpawner s) {
        spawner = (BasicZombieSpawner)s;
        counter = 0;

        ChangeSpawnTable(0);
    }

    private void ChangeSpawnTable(int level) {
        WaveList table;
        // With specialChance 0.1, about one change in ten uses specialTable. Otherwise the level's
        // table is used until counter reaches the stage count, and after that the last table is
        // used.
        if (UnityEngine.Random.value < specialChance)
            table = specialTable;
        else if (counter < StageDisplayManager.Instance.stages.Length)
            table = spawnTables[level];
        else
            table = spawnTables[spawnTables.Length - 1];

        // Resetting the table's counter restarts its min/max windows or its cycle for the new
        // stage.
        table.ResetCounter();
        spawner.spawnTable = table;

        counter++;
    }
}
