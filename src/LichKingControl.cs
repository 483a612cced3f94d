/*
 * Boss AI built on GenericZombieControl. Init gives the boss's spawner the growth of the main
 * spawner's decorator and starts it, and death or destruction stops it. Whenever ReadyToReact
 * allows, Decide picks a random action: walk within xMin..xMax, drop pools, fire a death ray, or
 * stand. While the target is fake dead, only the death ray or standing can be picked. Pool and
 * DeathRay need deathCounter to reach their thresholds, and both run through GiveWarning first.
 */
using System;
using UnityEngine;

public class LichKingControl : GenericZombieControl {

	public float xMin;
	public float xMax;

	public GameObject poolOfDarkness;
	public float poolDuration;
	public float poolScale;

	public float poolDistance;

	public AudioClip deathRaySound;

	public AbstractZombieSpawner spawner;

	public int poolThreshold;
	public int deathRayThreshold;

	public int deathRageThreshold;
	public float deathRageMultiplier;

	private LichKingTarget lkTarget;

	protected override void OnDestroy () {
		spawner.StopSpawn();
		base.OnDestroy();
	}

	protected override void OnDead () {
		Zombie.SleepAll();
		spawner.StopSpawn();

		base.OnDead();
	}

	protected override void Init () {
		base.Init();
		lkTarget = zombie.target as LichKingTarget;

		var spawnerDeco = spawner.GetComponent<ZombieDecorator>();
		if (spawnerDeco == null) {
			spawnerDeco = spawner.gameObject.AddComponent<ZombieDecorator>();
		}
		// BasicZombieSpawner.Instance must carry a ZombieDecorator, because its growth is copied
		// before the spawner is reset and restarted.
		spawnerDeco.growth = BasicZombieSpawner.Instance.GetComponent<ZombieDecorator>().growth;

		spawner.Reset();
		spawner.StartSpawn();
	}

	protected override void Decide () {
		// The fakeDead animator flag is updated every frame, even before the ready check.
		zombie.animator.SetBool("fakeDead", lkTarget.isFakeDead);

		if (!zombie.ready) {
			return;
		}

		// No new action is chosen while the pool animation plays.
		if (zombie.CheckAnimation("attack_death_carpet")) {
			return;
		}

		int firstAction = lkTarget.isFakeDead ? (int)LichKingAction.DeathRay : (int)LichKingAction.Walk;
		if(ReadyToReact) {
			// Random.Range with ints excludes its maximum, so +1 makes Deciding reachable: four
			// equally likely actions normally, or DeathRay and Deciding at one half each while
			// fake dead.
			LichKingAction action = (LichKingAction)UnityEngine.Random.Range(firstAction, (int)LichKingAction.Deciding + 1);
			switch(action) {
				case LichKingAction.Walk:
					Walk();
					break;
				case LichKingAction.Pool:
					Pool();
					break;
				case LichKingAction.DeathRay:
					DeathRay();
					break;
				case LichKingAction.Deciding:
					zombie.motion.Stand();
					break;
			}
		}
	}

	private void ConfirmAttack() {
		ReadyToReact = false;
	}

	private void ConfirmSkill() {
		Vector3 myPos = zombie.GetPosition();

		// One pool is placed poolDistance to each side of the boss, at y 0.
		GeneratePool(new Vector3(myPos.x + poolDistance, 0, 0));
		GeneratePool(new Vector3(myPos.x - poolDistance, 0, 0));
	}

	private void ConfirmDead() {
		// Multiplies reactTime when the death counter equals deathRageThreshold and the target is
		// not fake dead; a multiplier below 1 makes later reactions faster.
		if(!lkTarget.isFakeDead && lkTarget.deathCounter == deathRageThreshold) {
			reactTime *= deathRageMultiplier;
		}
	}

	private void Walk() {
		Vector3 myPos = zombie.GetPosition();
		// Outside the range the boss walks back inward; inside it, the direction is a coin flip.
		if(myPos.x < xMin) {
			zombie.motion.Move(Motion.Direction.Right);
		} else if(myPos.x > xMax) {
			zombie.motion.Move(Motion.Direction.Left);
		} else {
			if(UnityEngine.Random.value < 0.5f) {
				zombie.motion.Move(Motion.Direction.Left);
			} else {
				zombie.motion.Move(Motion.Direction.Right);
			}
		}
		ReadyToReact = false;
	}

	private void Pool () {
		// Below the threshold it returns without clearing ReadyToReact, so a new action is picked
		// on the next frame.
		if(lkTarget.deathCounter < poolThreshold) {
			zombie.motion.Stand();
			return;
		}

		GiveWarning(() => {
			zombie.PlayAnimation("attack_death_carpet");
		});
		
		zombie.motion.Stand();
		ReadyToReact = false;
	}

	private void DeathRay () {
		if(lkTarget.deathCounter < deathRayThreshold) {
			zombie.motion.Stand();
			return;
		}

		GiveWarning(() => {
			// After the warning, a brief Move turns the boss toward the chased player before it
			// stands and attacks.
			if(chasedPlayer != null) {
				Vector3 myPos = zombie.GetPosition();
				if(myPos.x > chasedPlayer.GetPosition().x) {
					zombie.motion.Move(Motion.Direction.Left);
				} else {
					zombie.motion.Move(Motion.Direction.Right);
				}
			}
			zombie.motion.Stand();
			zombie.Attack();

			if (deathRaySound) {
				deathRaySound.PlayOneShot();
			}
		});
		ReadyToReact = false;
	}

	private void GeneratePool (Vector3 pos) {
		GameObject obj = poolOfDarkness.Spawn(pos);
		Trap trap = obj.GetComponent<Trap>();
		trap.duration = poolDuration;
		trap.trapFunction = DrainLife;
	}

	private void DrainLife (GameObject o) {
		// Each trap catch deals the boss weapon's damage scaled by poolScale, at the victim's
		// position.
		zombie.weapon.ApplyDamage(o, o.transform.position, poolScale);
	}

	/// <summary>
	/// Decide picks actions by integer range, so DeathRay and Deciding must stay the last two
	/// values.
	/// </summary>
	private enum LichKingAction {
		Walk = 0,
		Pool = 1,
		DeathRay = 2,
		Deciding = 3
	}
}
