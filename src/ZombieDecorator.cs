/*
 * Scales the health, damage and speed of spawned zombies by multipliers that grow with the time
 * elapsed. Modify adds up the spawner's delta. Decorate eases elapsed/duration for each stat
 * between its start and end values and adds the results as multiplying modifiers. Reset builds the
 * easing callbacks and zeroes the clock, so it must run before the first Decorate.
 */
using UnityEngine;
using System;

using DaikonForge.Tween;
using DaikonForge.Tween.Interpolation;

[Serializable]
public class ZombieGrowth {
    public TweenData healthData;
    public TweenData damageData;
    public TweenData speedData;
}

public class ZombieDecorator : SpawnDecorator {
    public ZombieGrowth     growth;

    private TweenEasingCallback     healthEasing;
    private TweenEasingCallback     damageEasing;
    private TweenEasingCallback     speedEasing;
    private FloatInterpolator       interpolator;

    private float                   elapsedTime;

    public float currentHealth      { get; private set; }
    public float currentDamage      { get; private set; }
    public float currentSpeed       { get; private set; }

    private void Awake() {
        interpolator = new FloatInterpolator();
    }

    public override void Modify(ISpawner s) {
        elapsedTime += s.delta;
    }

    public override void Decorate(GameObject o) {
        Zombie z = o.GetComponent<Zombie>();
        // Bosses skip the curve and always get the end multipliers.
        if (z.characterType == CharacterType.Boss) {
            currentHealth = growth.healthData.end;
            currentDamage = growth.damageData.end;
            currentSpeed = growth.speedData.end;
        } else {
            // For example, start 1, end 3, duration 60 and 30 seconds elapsed give t = 0.5. With
            // linear easing the multiplier is then 2.
            currentHealth = interpolator.Interpolate(
                growth.healthData.start,
                growth.healthData.end,
                healthEasing(elapsedTime / growth.healthData.duration));
            currentDamage = interpolator.Interpolate(
                growth.damageData.start,
                growth.damageData.end,
                damageEasing(elapsedTime / growth.damageData.duration));
            currentSpeed = interpolator.Interpolate(
                growth.speedData.start,
                growth.speedData.end,
                speedEasing(elapsedTime / growth.speedData.duration));
        }

        StatModifier healthModifier = new StatModifier {
            amount      = currentHealth, 
            stat        = StatModifier.Stat.Health, 
            func        = StatModifier.Func.Mul,
            priority    = -1
        };
        z.stat.AddModifier(healthModifier);

        StatModifier damageModifier = new StatModifier {
            amount      = currentDamage, 
            stat        = StatModifier.Stat.Damage, 
            func        = StatModifier.Func.Mul,
            priority    = -1
        };
        z.stat.AddModifier(damageModifier);

        StatModifier speedModifier = new StatModifier {
            amount      = currentSpeed,
            func        = StatModifier.Func.Mul, 
            priority    = -1
        };
        z.stat.AddModifier(speedModifier);

        // Runs only after all three modifiers have been added.
        z.target.UpdateHealth();
    }

    public override void Reset(ISpawner s) {
        healthEasing = TweenEasingFunctions.GetFunction(growth.healthData.type);
        damageEasing = TweenEasingFunctions.GetFunction(growth.damageData.type);
        speedEasing = TweenEasingFunctions.GetFunction(growth.speedData.type);

        // The clock restarts, so growth begins again from the start of each curve.
        elapsedTime = 0;
    }
}
