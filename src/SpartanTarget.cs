/*
 * Player target with a shield. Hits landing on the side it faces are blocked for reduced damage,
 * and a rolled counter cancels damage and triggers the spear's counter. After any undodged hit, a
 * rolled barrier, gated by its own cooldown, grants five seconds of invulnerability and pushes
 * nearby targets away.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SpartanTarget : PlayerTarget {
	public float reduction;
	public float flatReduction;
	public float counterChance;
	
	public float barrierChance;
	public float barrierCooldown;
	public float barrierForce;
	public GameObject barrierEffect;
	public GameObject afterEffect;
	public Transform start;
	public Transform end;
	private float _barrierCooldown;
	private PRD _counterPRD;
	private PRD _barrierPRD;
	
	private RaycastHit2D[] hitData = new RaycastHit2D[50];

	public AudioClip[] shieldSounds;

	private PRD counterPRD {
		get {
			if (_counterPRD == null ||
			    _counterPRD.probability != Mathf.RoundToInt(counterChance)) {
				_counterPRD = new PRD(Mathf.RoundToInt(counterChance));
			}
			return _counterPRD;
		}
	}
	
	
	private PRD barrierPRD {
		get {
			if (_barrierPRD == null ||
			    _barrierPRD.probability != Mathf.RoundToInt(barrierChance)) {
				_barrierPRD = new PRD(Mathf.RoundToInt(barrierChance));
			}
			return _barrierPRD;
		}
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		// The barrier cooldown ticks after the base update and stops once it reaches zero or
		// below.
		if (_barrierCooldown > 0f) {
			_barrierCooldown -= Time.deltaTime;
		}
	}
	
	private float GetForce() {
		return barrierForce * Random.Range(0.6f, 1.4f);
	}
	
	/// <summary>
	/// Only hits strictly on the facing side count; a hit at the same x, or any other direction
	/// value, is not blocked.
	/// </summary>
	private bool CheckBlock(Vector2 hitPos) {
		switch(behavior.motion.direction) {
		case Motion.Direction.Left:
			if (hitPos.x < transform.position.x) {
				return true;
			}
			return false;
		case Motion.Direction.Right:
			if (hitPos.x > transform.position.x) {
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	public override bool Hurt(float dmg, Vector2 hitPos) {
		if (Dodge()) {
			return false;
		}

		if (GetComponent<Invulnerable>()) {
			dmg = 0f;
		}
		
		if (_invulTime > 0f) {
			dmg = 0f;
		}
		
		bool blocking = CheckBlock(hitPos);
		// A counter zeros damage and calls the spear's Counter, which requires the owner's weapon
		// to be a SpartanSpear.
		bool counter = counterPRD.isProc;
		
		if (counter) {
			((SpartanSpear)behavior.weapon).Counter();
			dmg = 0f;
		}

		if (blocking) {
			// Percent reduction comes before flat reduction: 100 with reduction 0.5 and
			// flatReduction 10 gives 40, and resistance 0.25 then leaves 30.
			dmg *= 1f - reduction;
			dmg = Mathf.Max(0f, dmg - flatReduction);
			// A fully absorbed block starts no invulnerability window.
			if (dmg > 0f && _invulTime <= 0f) {
				_invulTime = invulTime;
			}
			dmg *= 1f - behavior.stat.modified.resistance;
			health -= dmg;
			shieldSounds.PlayOneShot();
			behavior.Hurt(false);
			var res = new Hit();
			res.target = lastDmgSource;
			res.damage = dmg;
			SendMessage("OnBlock", res, SendMessageOptions.DontRequireReceiver);
		} else {
			if (_invulTime <= 0f) {
				_invulTime = invulTime;
			}
			dmg *= 1f - behavior.stat.modified.resistance;
			health -= dmg;
			PlayHitSound();
			GenerateHitEffect(hitPos);
			// A countered hit passes false to behavior.Hurt.
			behavior.Hurt(!counter);
			var res = new Hit();
			res.target = lastDmgSource;
			res.damage = dmg;
			SendMessage("OnHit", res, SendMessageOptions.DontRequireReceiver);
		}
		
		// The barrier can trigger even on blocked, countered or zero-damage hits.
		if (_barrierCooldown <= 0f && barrierPRD.isProc) {
			var inv = gameObject.AddComponent<Invulnerable>();
			inv.duration = 5f;
			inv.effect = barrierEffect;
			inv.afterEffect = afterEffect;
			
			int hitCount = Physics2D.LinecastNonAlloc(start.position, end.position, hitData, behavior.targetFilter.value);
			for (int i = 0; i < hitCount; i ++) {
				var hit = hitData[i];
				var motion = hit.collider.gameObject.GetComponent<Motion>();
				if (motion) {
					Vector3 pos = motion.transform.position;
					// Each target with a Motion is thrown horizontally away from this object, and
					// upward by half that amount.
					if ((pos.x - transform.position.x) < 0) {
						motion.Throw(new Vector2(-1, 0.5f) * GetForce());
					} else {
						motion.Throw(new Vector2(1, 0.5f) * GetForce());
					}
				}
			}
			_barrierCooldown = barrierCooldown;
		}
		// Every undodged hit returns true, so attackers still apply knockback on blocks.
		return true;
	}
}
