/*
 * Scales zombie health and damage over time in endless mode. Modify adds up the spawner's delta.
 * Each stage change picks the growth curve for the current level and restarts the clock, and
 * Decorate applies the eased value between start and end as multiplying stat modifiers, with
 * bosses always getting the end values. Reset has to run before Decorate, so that usedGrowth and
 * the easing functions exist.
 */
using UnityEngine;
using System;
using DaikonForge.Tween;
using Modifier = DaikonForge.Tween.UpdateCallback;

public class EndlessZombieDecorator : SpawnDecorator {
	public ZombieGrowth[] growths;
	public ZombieGrowth finalGrowth;
	private TweenEasingCallback healthEasing;
	private TweenEasingCallback damageEasing;
	private DaikonForge.Tween.Interpolation.FloatInterpolator interpolator;	
	private ZombieGrowth usedGrowth;

	public float currentHealth {get; private set;}
	public float currentDamage {get; private set;}

	private float elapsedTime = 0;
	private int counter = 0;

	private EndlessMode endlessMode {
		get {
			return GameController.Instance as EndlessMode;
		}
	}

	private void Awake() {
		interpolator = new DaikonForge.Tween.Interpolation.FloatInterpolator();
	}

	public override void Modify(ISpawner s) {
		elapsedTime += s.delta;
	}

	public override void Decorate(GameObject o) {
		Zombie z = o.GetComponent<Zombie>();
		if(z.characterType == CharacterType.Boss) {
			currentHealth = usedGrowth.healthData.end;
			currentDamage = usedGrowth.damageData.end;
		} else {
			// Progress is elapsedTime divided by duration; for example, 15 s into a 30 s curve
			// feeds 0.5 to the easing function.
			currentHealth = interpolator.Interpolate(usedGrowth.healthData.start, usedGrowth.healthData.end, healthEasing(elapsedTime/usedGrowth.healthData.duration));
			currentDamage = interpolator.Interpolate(usedGrowth.damageData.start, usedGrowth.damageData.end, damageEasing(elapsedTime/usedGrowth.damageData.duration));
		}

		z.stat.AddModifier( new StatModifier {
			amount = currentHealth,
			stat = StatModifier.Stat.Health,
			func = StatModifier.Func.Mul,
			priority = -1
		});

		z.stat.AddModifier( new StatModifier {
			amount = currentDamage,
			stat = StatModifier.Stat.Damage,
			func = StatModifier.Func.Mul,
			priority = -1
		});

		z.target.UpdateHealth();
	}

	public override void StartSpawn(ISpawner s) {
		 StageDisplayManager.Instance.onStageChange += UpdateFunction;
	}

	public override void StopSpawn() {
		StageDisplayManager.Instance.onStageChange -= UpdateFunction;
	}

	public override void Reset(ISpawner s) {
		elapsedTime = 0f;
		counter = 0;
		UpdateFunction(0);
	}

	private void UpdateFunction(int level) {
		if(endlessMode.levelCounter < growths.Length) {
			usedGrowth = growths[endlessMode.levelCounter];
		} else {
			// Past the growths table, finalGrowth is multiplied by counter, which counts
			// UpdateFunction calls since Reset. For example, the third call after Reset multiplies
			// start and end by 2.
			usedGrowth = new ZombieGrowth() {
				healthData = new TweenData() {
					type = finalGrowth.healthData.type,
					start = finalGrowth.healthData.start*counter,
					end = finalGrowth.healthData.end*counter,
					duration = finalGrowth.healthData.duration
				},

				damageData = new TweenData() {
					type = finalGrowth.damageData.type,
					start = finalGrowth.damageData.start*counter,
					end = finalGrowth.damageData.end*counter,
					duration = finalGrowth.damageData.duration
				}
			};
		}

		healthEasing = TweenEasingFunctions.GetFunction(usedGrowth.healthData.type);
		damageEasing = TweenEasingFunctions.GetFunction(usedGrowth.damageData.type);
		
		// Restarts the curve for each new stage, so growth begins again from start after every
		// stage change.
		elapsedTime = 0f;
		counter++;
	}
}
