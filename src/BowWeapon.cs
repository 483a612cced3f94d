/*
 * Bow that fires projectiles on an arc aimed at the target, with two rolled extras per shot.
 * Multi-shot fires multiShotCount arrows fanned above and below at multiShotDamage scale. Hyper
 * pierce replaces every arrow with an instant horizontal ray that damages everything in line, with
 * damage falling per target.
 */
using UnityEngine;

public class BowWeapon : RangedWeapon{
	public float hyperPierceChance;
	public AudioClip hyperPierceSound;
	public GameObject hyperPierceEffect;
	public float hyperPierceReduction = 0.3f;
	public float hyperPierceMinimum = 0.1f;
	public float multiShotChance;
	public int multiShotCount;
	public float multiShotDamage;
	private PRD _hyperPiercePRD;
	private PRD _multiShotPRD;

	/// <summary>
	/// Both PRDs are rebuilt only when their rounded chance changes.
	/// </summary>
	private PRD hyperPiercePRD {
		get {
			if (_hyperPiercePRD == null || 
			    _hyperPiercePRD.probability != Mathf.RoundToInt(hyperPierceChance)) {
				_hyperPiercePRD = new PRD(Mathf.RoundToInt(hyperPierceChance));
			}
			
			return _hyperPiercePRD;
		}
	}
	
	private PRD multiShotPRD {
		get {
			if (_multiShotPRD == null || 
			    _multiShotPRD.probability != Mathf.RoundToInt(multiShotChance)) {
				_multiShotPRD = new PRD(Mathf.RoundToInt(multiShotChance));
			}
			
			return _multiShotPRD;
		}
	}
	
	protected override Vector2 FindVelocity(Vector2 target) {
		float gravity = Physics2D.gravity.y * projectile.rigidbody2D.gravityScale;
		// Solves range = speed² · sin(2θ) / g for θ, so xRatio is sin(2θ). For example, gravity
		// -9.81, distance 5 and speed 10 give 0.49 and θ of about 0.26 rad.
		float xRatio = -gravity * (target.x - transform.position.x) / (projectile.speed * projectile.speed);
		float theta = 0f;
		// A target out of reach gets 45 degrees, or 135 degrees to the left, the angle of greatest
		// range.
		if (xRatio > 1f) {
			theta = 0.7853982f;
		} else if (xRatio < -1f) {
			theta = 2.3561945f;
		} else {
			theta = Mathf.Asin(xRatio) * 0.5f;
			// A target to the left gives a negative θ, and adding π flips it: xRatio -0.5 gives θ
			// = -π/12, which becomes 11π/12, up and to the left.
			if (theta < 0f) {
				theta += Mathf.PI;
			}
		}
		return new Vector2(Mathf.Cos(theta) * projectile.speed, Mathf.Sin(theta) * projectile.speed);
	}

	protected override void ConfirmAttack() {
		var vel = GetVelocity(hitData);
		bool hyperPierce = hyperPiercePRD.isProc;
		int cnt = 1;
		float scale = 1f;
		if (multiShotPRD.isProc) {
			cnt = multiShotCount;
			scale = multiShotDamage;
		}
		if (hyperPierce && hyperPierceSound) {
			hyperPierceSound.PlayOneShot();
		}
		int dir = (int)behavior.motion.direction;
		for (int i = 0; i < cnt; i ++) {
			var start = origin.position;
			// Arrow offsets alternate: i = 1 is 0.1 up, 2 is 0.1 down, 3 is 0.2 up, 4 is 0.2 down.
			if (i % 2 == 0) {
				start.y += -0.05f * i;
			} else {
				start.y += 0.1f * (i - (int)(i * 0.5f));
			}
			if (hyperPierce) {
				float currentScale = 1f;
				// Ray of length 100 along the facing; it reaches at most as many targets as
				// hitDatas holds.
				int blockCount = Physics2D.RaycastNonAlloc(start, new Vector2(dir, 0f), hitDatas, 100, behavior.targetFilter.value);
				for (int j = 0; j < blockCount; j ++) {
					var data = hitDatas[j];
					ApplyDamage(data.collider.gameObject, data.point, currentScale);
					// With the defaults, damage scales go 1, 0.7, 0.4, 0.1, then stay at 0.1.
					currentScale = Mathf.Max(currentScale - hyperPierceReduction, hyperPierceMinimum);
				}
				var go = hyperPierceEffect.Spawn(start);
				go.transform.localScale = new Vector3((int)behavior.motion.direction, 1, 1);
				GameCamera.Instance.Shake(new Vector2(1, 0) * 0.25f, 0.3f);
			} else {
				float radian;
				if (i % 2 == 0) {
					// Fan angles match the offsets: 3° times dir for i = 1, -3° for 2, 6° for 3,
					// -6° for 4. The next line rotates vel by that angle.
					radian = (dir * (-1.5f) * Mathf.Deg2Rad) * i;
				} else {
					radian = (dir * 3 * Mathf.Deg2Rad) * (i - (int)(i * 0.5f));
				}
				var newVel = new Vector2(vel.x * Mathf.Cos(radian) - vel.y * Mathf.Sin(radian), vel.x * Mathf.Sin(radian) + vel.y * Mathf.Cos(radian));
				ProduceProjectile(newVel, start, scale);
			}
		}
	}
}
