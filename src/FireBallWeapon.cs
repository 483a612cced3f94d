/*
 * A RangedWeapon that strikes at close range when a line cast from startMelee to endMelee hits
 * something, and otherwise drops an exploding projectile straight down near origin. FindTarget
 * picks the mode by setting isMelee, which ForceAttack, ConfirmAttack and GetForceVector then
 * read, so targeting must run before them. Every successful hit goes through ApplyDamage to Burn,
 * which can add Burning and ExplodingCorpse components. The projectile's explosion can also spawn
 * a wall of fire whose trap calls Burn.
 */
using System;
using UnityEngine;

public class FireBallWeapon : RangedWeapon {

	public Transform startMelee;
	public Transform endMelee;

	public float meleeScale;

	public GameObject burningEffect;
	public GameObject fireEffect;

	public AudioClip fallingSound;
	public AudioClip meleeSound;
	public AudioClip burningSound;

	public float fallingSoundDelay;

	public float scale;
	public float dot;
	public float dotDuration;

	public float explodingCorpseDamage;

	public GameObject wallOfFire;
	public float wofDuration;

	public float anticipation;
	public float xPrecision;
	public float precision;

	public bool isMelee { get; private set; }

	private Vector3 targetPosition;

	protected override void Awake () {
		base.Awake();
	}

	protected override Vector2 FindVelocity(Vector2 target) {
		// 270 degrees points straight down; with precision 10 the direction falls between 260 and
		// 280 degrees and is scaled to projectile.speed.
		float angle = (270 + UnityEngine.Random.Range(-precision, precision)) * Mathf.Deg2Rad;
		return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * projectile.speed;
	}

	protected override Vector2 GetForceVector(Vector2 hitPos, Vector3 sourcePos) {
		if (isMelee) {
			Vector2 direction = new Vector2(1f, 0f);
			// Melee knockback is purely horizontal and points away from the source: a hit at x=3
			// from a source at x=5 gives (-1, 0).
			direction.x *= Mathf.Sign(hitPos.x - sourcePos.x);

			return direction;
		} else {
			return base.GetForceVector(hitPos, sourcePos);
		}
	}

	/// <summary>
	/// Solves accel*t² + 2*initSpeed*t - 2*dis = 0, which is dis = initSpeed*t + accel*t²/2, and
	/// returns the larger root.
	/// </summary>
	private float GetTime(float accel, float initSpeed, float dis) {
		float a = accel;
		float b = 2 * initSpeed;
		float c = -2 * dis;

		float discriminant = Mathf.Sqrt(b * b - 4 * a * c);
		float t1 = (-b + discriminant) / (2 * a);
		float t2 = (-b - discriminant) / (2 * a);

		return Mathf.Max(t1, t2);
	}

	protected override void ConfirmAttack () {
		if (isMelee) {
			for (int i = 0; i < hitCount; i++) {
				ApplyDamage(hitDatas[i].collider.gameObject, hitDatas[i].point, meleeScale);
			}
		} else {
			if (fallingSound) {
				if (fallingSoundDelay > 0) {
					this.DoAfter(fallingSoundDelay,
						() => fallingSound.PlayOneShot()
					);
				} else {
					fallingSound.PlayOneShot();
				}
			}

			Vector2 vel = GetVelocity(hitData);
			// Estimates the fall time from the spawn height down to y=0, then moves the spawn
			// point against the horizontal drift: with vel.x = 1 and t = 2, the projectile spawns
			// 2 units left and drifts back to the aimed x.
			float t = GetTime(Physics2D.gravity.y, vel.y, -targetPosition.y);
			targetPosition.x -= vel.x * t;

			// A damage scale of 1 is passed, and the projectile prefab must be an
			// ExplodingProjectile for these casts to succeed.
			BasicProjectile proj = ProduceProjectile(vel, targetPosition, 1);
			((ExplodingProjectile)proj).scale = scale;

			// A wall of fire is spawned on explosion only when wofDuration is positive.
			if (wofDuration > 0) {
				((ExplodingProjectile)proj).onExplode = SpawnWoF;
			}
		}
	}

	private bool FindTargetMelee (int layerMask) {
		// hitCount and hitDatas are shared with the base class; ConfirmAttack iterates them when
		// isMelee is set.
		hitCount = Physics2D.LinecastNonAlloc(startMelee.position, endMelee.position, hitDatas, layerMask);
		
		if(hitCount > 0) {
			isMelee = true;
			return true;
		} else {
			if(cooldown <= 0) {
				isMelee = false;
				return FindTargetRange(layerMask);
			} else {
				isMelee = false;
				return FindTargetRange(layerMask);
			}
		}
	}

	private bool FindTargetRange (int layerMask) {
		bool result = base.FindTarget(layerMask);

		// The drop point starts at origin and is jittered horizontally by up to xPrecision either
		// way; ConfirmAttack later shifts it to offset drift.
		targetPosition = origin.position;
		targetPosition.x -= UnityEngine.Random.Range(-xPrecision, xPrecision);

		isMelee = false;
		return result;
	}

	public override bool FindTarget (int layerMask) {
		return FindTargetMelee(layerMask);
	}

	public override bool ApplyDamage(GameObject o, Vector2 hitPos, float scale, Vector3 sourcePos) {
		bool result = base.ApplyDamage(o, hitPos, scale, sourcePos);

		if(result) {
			Burn(o);
		}

		return result;
	}

	public override void ForceAttack () {
		if(GetComponent<Stun>()) {
			return;
		}
		// Targeting runs before the melee sound check and before base.ForceAttack.
		FindTarget();
		if(isMelee && meleeSound) {
			meleeSound.PlayOneShot();
		}

		base.ForceAttack();
	}

	public void SpawnWoF (Vector3 pos) {
		if (burningSound) {
			burningSound.PlayOneShot();
		}

		GameObject obj = wallOfFire.Spawn();
		// Only x is taken from the explosion; the wall keeps the y it was spawned with.
		Vector3 wofPos = obj.transform.position;
		wofPos.x = pos.x;
		obj.transform.position = wofPos;
		Trap trap = obj.GetComponent<Trap>();
		trap.duration = wofDuration;
		// For wofDuration seconds the trap calls Burn on whatever it catches.
		trap.trapFunction = Burn;
	}

	public void Burn (GameObject o) {
		if (burningSound) {
			burningSound.PlayOneShot();
		}

		// Damage over time is added only when both dot and dotDuration are positive, and each call
		// adds another Burning component.
		if (dot > 0 && dotDuration > 0) {
			Burning burn = o.AddComponent<Burning>();
			burn.burningEffect = burningEffect;
			burn.dot = dot;
			burn.duration = dotDuration;
			burn.source = behavior;
		}

		if (explodingCorpseDamage > 0) {
			// The corpse copies its explosion settings from the projectile prefab, so that prefab
			// must be an ExplodingProjectile; its duration reuses dotDuration.
			ExplodingProjectile proj = projectile as ExplodingProjectile;

			ExplodingCorpse corpse = o.AddComponent<ExplodingCorpse>();
			corpse.duration = dotDuration;
			corpse.damage = explodingCorpseDamage;
			corpse.radius = proj.radius;
			corpse.centerScale = proj.centerScale;
			corpse.rimScale = proj.rimScale;
			corpse.filter = behavior.targetFilter;
			corpse.explosionEffect = proj.explosionEffect;
			corpse.explosionSound = proj.hitSound;
			corpse.shakeMagnitude = proj.shakeMagnitude;
			corpse.constantDamage = proj.constantDamage;
			corpse.simpleDistance = proj.simpleDistance;
			corpse.source = behavior;
		}
	}
}
