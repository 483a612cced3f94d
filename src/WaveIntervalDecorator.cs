/*
 * Shrinks the spawner's wave interval geometrically each time the stage changes. The level value
 * passed in is not used.
 */
using UnityEngine;
using DaikonForge.Tween;

public class WaveIntervalDecorator : SpawnDecorator {
    public TweenData    tweenData;

    public float        max;
    public float        min;
    public float        reduction;

    private ISpawner   spawner;
    private int         counter;

    public override void Modify(ISpawner s) {
        spawner = s;
    }

    public override void StartSpawn(ISpawner s) {
        StageDisplayManager.Instance.onStageChange += UpdateFunction;
    }

    public override void StopSpawn() {
        StageDisplayManager.Instance.onStageChange -= UpdateFunction;
    }

    public override void Reset(ISpawner s) {
        spawner = s;

        counter = 0;
        UpdateFunction(0);
    }

    /// <summary>
    /// With max 10, reduction 0.9 and min 4, successive calls give 10, 9, 8.1 and so on until the
    /// floor of 4 takes over. Reset's own call uses the first step, so the first stage change
    /// applies the second.
    /// </summary>
    private void UpdateFunction(int level) {
        ((BasicZombieSpawner)spawner).waveInterval = Mathf.Max(min, max * Mathf.Pow(reduction, counter));
        counter++;
    }
}
