/*
 * Melee weapon with a combo counter. Each confirmed attack started through Attack or ForceAttack
 * advances currentCombo modulo maxCombo, and the counter falls back to 0 once the combo timer runs
 * out. The combo index selects the damage multiplier, shake vector and hit effect, and the last
 * steps use the longer reach and the final knockback. Counter excludes the bearer and plays the
 * counter animation, and ConfirmSkill later restores both. During a counter, the last damage scale
 * and reach apply.
 */
using UnityEngine;

public class SpartanSpear : BasicWeapon {

	public float comboCd;
	public float comboTimer;

	public float[] damageScales;
	public float finalForceScale;

	public float shakeAmount;
	public Vector2[] shakeVectors;

	public Transform finalEnd;

	public int currentCombo { get; private set; }
	protected bool newAttack;
	private float _comboTimer;

	public int maxCombo = 1;

	private bool isCounter {
		get {
			return behavior.CheckAnimation("counter");
		}
	}

	protected override void Update() {
		base.Update();

		// When the timer reaches zero, the next attack starts again at the first combo step.
		if(_comboTimer > 0) {
			_comboTimer -= Time.deltaTime;
		} else {
			currentCombo = 0;
		}
	}

	protected override float GetDamage (float scale) {
		// damageScales needs at least maxCombo entries; a counter always uses the last entry.
		return base.GetDamage(scale) * (!isCounter ? damageScales[currentCombo] : damageScales[damageScales.Length - 1]);
	}

	protected override float GetForce () {
		// Only the last step gets finalForceScale, and only when maxCombo is above 1: with
		// maxCombo 3, step 2 uses it while steps 0 and 1 use 1.
		return base.GetForce() * (currentCombo < maxCombo - 1 || currentCombo <= 0 ? 1 : finalForceScale);
	}

	protected override void ConfirmAttack () {
		behavior.motion.ForceThrow(new Vector2((int)behavior.motion.direction, 0) * 15);

		if(FindTarget()) {
			bool hit = false;
			for(int i = 0; i < hitCount; i++) {
				RaycastHit2D hitData = hitDatas[i];
				hit |= ApplyDamage(hitData.collider.gameObject, hitData.point);
			}

			if(hit) {
				Vector2 vector = shakeVectors[currentCombo];
				// Shake grows with the combo index, and step 0 shakes as step 1 does.
				GameCamera.Instance.Shake(vector * Mathf.Max(currentCombo, 1) * shakeAmount, 0.3f);
			}
		}

		if(newAttack) {
			// Pre-increment then modulo, so with maxCombo 3 the steps cycle 0, 1, 2, 0.
			currentCombo = ++currentCombo % maxCombo;

			newAttack = false;
		}
	}

	protected override void GenerateEffect (Vector2 hitPos) {
		if(hitEffect != null && hitEffect.Length > 0) {
			GameObject effect = hitEffect[currentCombo].Spawn(hitPos, hitEffect[currentCombo].transform.localRotation);
			effect.transform.localScale = new Vector3((int)behavior.motion.direction, 1f, 1f);
		}
	}

	private void ConfirmSkill() {
		behavior.Include();
		behavior.animator.SetBool("isCounter", false);
	}

	public override bool FindTarget (int layerMask) {
		// The last step and counters start the line at finalEnd instead of start, which changes
		// the reach.
		Vector3 startPos = currentCombo < damageScales.Length - 1 && !isCounter ? start.position : finalEnd.position;
		hitCount = Physics2D.LinecastNonAlloc(startPos, end.position, hitDatas, layerMask);

		return HaveTarget;
	}

	public override void Attack () {
		if(GetComponent<Stun>()) {
			return;
		}

		base.Attack();

		newAttack = true;
	}

	public override void ForceAttack () {
		if(GetComponent<Stun>()) {
			return;
		}
		if(!isCounter) {
			base.ForceAttack();

			newAttack = true;
		}
	}

	public void Counter () {
		behavior.Exclude();
		behavior.animator.SetBool("isCounter", true);
		behavior.PlayAnimation("counter");

		newAttack = false;
		// A counter leaves a combo window as long as the stat cooldown.
		_comboTimer = behavior.stat.modified.cd;
	}

	public override bool CanAttack {
		get {
			return cooldown <= 0 && !isCounter && (behavior.CheckAnimation("idle") || (canAttackOnAir && !behavior.motion.onGround));
		}
		protected set {
			if(!value) {
				// The last combo step gets the full stat cooldown and earlier steps the short
				// comboCd; in both cases the combo timer restarts.
				if (currentCombo >= maxCombo - 1) {
					cooldown = behavior.stat.modified.cd;
				} else {
					cooldown = comboCd;
				}
				_comboTimer = comboTimer;
			}
		}
	}

	public override bool isAttacking {
		get {
			return behavior.CheckAnimation("attack.entry_point") || behavior.CheckAnimation("attack.attack00") || behavior.CheckAnimation("attack.attack01") ||
				behavior.CheckAnimation("attack.attack02") || behavior.CheckAnimation("attack.attack03") || behavior.CheckAnimation("attack.attack04") ||
				behavior.CheckAnimation("attack.end_point");
		}
	}
}
