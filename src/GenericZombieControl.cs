/*
 * Per-frame AI for a zombie. Update counts down the react and attack-delay timers and calls
 * Decide, which attacks when the weapon finds a target and otherwise chases the nearest living
 * Player-tagged object. ReadyToReact holds each movement choice for reactTime*scale seconds, and
 * delayCooldown holds attacks until the zombie has stood still for attackDelay*scale. GiveWarning
 * shows a marker above the zombie and runs a callback after warningDelay. Init caches zombie and
 * players, so it must run before Update; subclasses override Init, Decide and the chase and attack
 * steps.
 */
using System;
using UnityEngine;

public class GenericZombieControl : MonoBehaviour {

	public float attackDelay = 0.05f;
	public float reactTime;

	public float warningDelay;
	public GameObject warning;
	public AudioClip warningSound;

	protected GameObject[] players;
	private bool searchNewOne;
	private DefaultBehavior _chasedPlayer;
	public DefaultBehavior forcedTarget;

	protected Zombie zombie;
	protected float reactCooldown;
	protected float delayCooldown;
	private GameObject warningObj;
	private float _scale = 1f;

	protected DefaultBehavior chasedPlayer {
		get {
			if(forcedTarget == null) {
				// The nearest living player is recomputed when there is no cache, the cached one
				// is dead, or searchNewOne is set. Update sets searchNewOne after each Decide, so
				// the first read in a frame recomputes and later reads in that frame reuse it.
				if(searchNewOne || _chasedPlayer == null || _chasedPlayer.target.IsDead) {
					_chasedPlayer = null;
					foreach(GameObject player in players) {
						DefaultBehavior p = player.GetComponent<DefaultBehavior>();

						if(!p.target.IsDead) {
							if(_chasedPlayer == null) {
								_chasedPlayer = p;
							} else {
								// Distances are compared by squared magnitude, and a tie keeps the
								// earlier player.
								Vector3 diff = p.GetPosition() - zombie.GetPosition();
								Vector3 diffPlayer = _chasedPlayer.GetPosition() - zombie.GetPosition();

								if(diff.sqrMagnitude < diffPlayer.sqrMagnitude) {
									_chasedPlayer = p;
								}
							}
						}
					}
					searchNewOne = false;
				}
			} else
				_chasedPlayer = forcedTarget;

			return _chasedPlayer;
		}
	}

	public float scale {
		get {
			return _scale;
		}
		set {
			// Rescales the remaining timers proportionally: a 0.4 s react cooldown at scale 1
			// becomes 0.8 s when scale is set to 2.
			reactCooldown *= (value / _scale);
			delayCooldown *= (value / _scale);
			_scale = value;
		}
	}

	private void Start() {
		Init();
	}

	private void Update() {
		if (zombie.target.IsDead) {
			return;
		}

		if (warningObj != null) {
			// Keeps the warning marker one unit above the zombie as it moves.
			warningObj.transform.localPosition = UIController.Instance.Normalize(warningObj, zombie.GetPosition() + new Vector3(0, 1f, 0));
		}

		if(!ReadyToReact) {
			reactCooldown -= Time.deltaTime;
		}

		switch(zombie.motion.state) {
			case Motion.State.Stand:
				if(delayCooldown > 0) {
					delayCooldown-= Time.deltaTime;
				}
				break;
			case Motion.State.Move:
				// Moving resets the attack delay, so an attack only lands after standing for
				// attackDelay*scale seconds.
				delayCooldown = attackDelay * scale;
				break;
		}

		Decide();

		searchNewOne = true;
	}

	protected virtual void OnDestroy() {
		RemoveWarning();

		StopAllCoroutines ();
	}

	protected virtual void OnDead() {
		RemoveWarning();
	}

	protected void GiveWarning(Action callback) {
		if (warningSound) {
			warningSound.PlayOneShot();
		}
		if (warningObj == null) {
			warningObj = UIController.Instance.ShowAndNormalize(warning, zombie.GetPosition() + new Vector3(0, 1f, 0));
		}

		// The marker is removed before the callback runs; repeated calls reuse one marker but
		// schedule separate callbacks.
		CoroutineHelper.DoAfter(this, warningDelay, () => {
				RemoveWarning();

				if(callback != null) {
					callback();
				}
			}
		);
	}

	protected void GiveWarning () {
		GiveWarning(null);
	}

	protected void GiveWarning<T>(Action<T> callback, T argument) {
		if (warningSound) {
			warningSound.PlayOneShot();
		}
		if (warningObj == null) {
			warningObj = UIController.Instance.ShowAndNormalize(warning, zombie.GetPosition() + new Vector3(0, 1f, 0));
		}

		CoroutineHelper.DoAfter(
			this, warningDelay,
			(arg) => {
				RemoveWarning();
				
				if(callback != null) {
					callback(arg);
				}
			},
			argument
		);
	}

	protected void RemoveWarning () {
		if (warningObj != null) {
			warningObj.Recycle();
			warningObj = null;
		}
	}

	protected virtual void Init() {
		players = GameObject.FindGameObjectsWithTag("Player");
		zombie = GetComponent<Zombie>();
		ReadyToReact = true;
	}

	protected virtual void Decide() {
		if(zombie.ready && zombie.weapon.FindTarget()) {
			AttackPlayer();
		} else {
			if(!zombie.weapon.isAttacking) {
				ChasePlayer();
			}
		}
	}

	protected virtual void AttackPlayer() {
		zombie.motion.Stand();
		// The zombie stands even when the attack is held back, so delayCooldown keeps counting
		// down on later frames.
		if(delayCooldown <= 0 && zombie.weapon.CanAttack) {
			zombie.weapon.Attack();
			ReadyToReact = false;
		}
	}

	protected virtual void ChasePlayer() {
		if(ReadyToReact) {
			if(chasedPlayer != null) {
				Vector3 targetPos = chasedPlayer.GetPosition();
				Vector3 myPos = zombie.GetPosition();

				if(targetPos.x < myPos.x) {
					zombie.motion.Move(Motion.Direction.Left);
				} else {
					zombie.motion.Move(Motion.Direction.Right);
				}
				ReadyToReact = false;
			} else {
				// Random.Range(0, 30) yields 0 to 29, and each remainder 0, 1 and 2 covers ten
				// values, so standing, left and right are equally likely when no living player
				// exists.
				int i = UnityEngine.Random.Range(0, 30) % 3;
				switch(i) {
					case 0:
						zombie.motion.Stand();
						break;
					case 1:
						zombie.motion.Move(Motion.Direction.Left);
						break;
					case 2:
						zombie.motion.Move(Motion.Direction.Right);
						break;
				}
				ReadyToReact = false;
			}
		}
	}

	protected virtual void FleePlayer() {
		if(ReadyToReact) {
			if(chasedPlayer != null) {
				Vector3 targetPos = chasedPlayer.GetPosition();
				Vector3 myPos = zombie.GetPosition();

				if(targetPos.x < myPos.x) {
					zombie.motion.Move(Motion.Direction.Right);
				} else {
					zombie.motion.Move(Motion.Direction.Left);
				}
			}
			ReadyToReact = false;
		}
	}

	protected bool ReadyToReact {
		get {
			return reactCooldown <= 0;
		}
		set {
			// Setting true clears the cooldown; setting false restarts it, e.g. reactTime 0.5 at
			// scale 2 gives 1 s before the next movement choice.
			if(value) {
				reactCooldown = 0f;
			} else {
				reactCooldown = reactTime * scale;
			}
		}
	}
}
