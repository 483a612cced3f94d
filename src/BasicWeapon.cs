/*
 * Base melee weapon. Update counts down the cooldown and may auto-attack, and Attack starts a
 * swing and reloads the cooldown. ConfirmAttack, when invoked, searches the start–end line and
 * passes each hit to ApplyDamage. ApplyDamage rolls a critical, computes random damage from the
 * owner's modified stats and calls the target's Hurt; only when Hurt returns true does it play hit
 * feedback and throw the target. FindTarget fills hitDatas and hitCount, which ConfirmAttack,
 * HaveTarget and hitData read, so a search must come before them.
 */
using UnityEngine;

public class BasicWeapon : MonoBehaviour {
    /// <summary>
    /// Sized to maxHit in Awake, so a linecast reports at most maxHit hits; changing maxHit
    /// afterwards does not resize it.
    /// </summary>
    protected RaycastHit2D[] hitDatas;
    /// <summary>
    /// Seconds left before CanAttack can be true; loaded from the cd stat by the CanAttack setter
    /// and drained in Update.
    /// </summary>
    protected float cooldown;
    protected int hitCount;
    public int maxHit = 1;
    public Transform start;
    public Transform end;
    public bool canAttackOnAir;
    public bool autoAttack;
    public float variance = 0.1f;
    public float forceVariance = 0.4f;
    public Vector2 forceVector = new Vector2(1f, 0.5f);
    public float critShake = 0.125f;
    public Vector2 critShakeVector = new Vector2(1f, 1f);
    public AudioClip[] swingSound;
    public AudioClip[] hitSound;
    public AudioClip[] critSound;
    public GameObject[] hitEffect;
    public GameObject[] critEffect;
    private PRD _critPRD;

    public DefaultBehavior behavior { get; protected set; }
    public RaycastHit2D hitData {
        get {
            // First result of the last FindTarget; holds stale or default data when hitCount is
            // zero.
            return hitDatas[0];
        }
    }

    public struct Hit {
        public Targetable target;
        public float damage;
    }

    private PRD critPRD {
        get {
            // Rebuilt only when the rounded crit chance changes: 12.4 to 12.6 rounds to 12 then 13
            // and rebuilds, while 12.4 to 12.2 keeps the same PRD and its state.
            if (_critPRD == null ||
                _critPRD.probability != Mathf.RoundToInt(behavior.stat.modified.critChance)) {
                _critPRD = new PRD(Mathf.RoundToInt(behavior.stat.modified.critChance));
            }
            return _critPRD;
        }
    }

    protected virtual void Awake() {
        behavior = GetComponent<DefaultBehavior>();
        cooldown = 0f;
        hitDatas = new RaycastHit2D[maxHit];
        hitCount = 0;
    }

    protected virtual void Update() {
        // While behavior.target reports dead nothing runs, so the cooldown also stops draining.
        if (behavior.target.IsDead) {
            return;
        }
        if (CanAttack) {
            if (autoAttack) {
                AutoAttack();
            }
        }
        else {
            // Drains whenever CanAttack is false, including while the attack animation plays and
            // blocks a new attack.
            cooldown -= Time.deltaTime;
        }
    }

    protected virtual float GetDamage(float scale) {
        // Example: damage 50, variance 0.1 and scale 0.5 give a value between 22.5 and 27.5.
        return behavior.stat.modified.damage * Random.Range(1f - variance, 1f + variance) * scale;
    }

    protected virtual float GetForce() {
        return behavior.stat.modified.force * Random.Range(1f - forceVariance, 1f + forceVariance);
    }

    protected virtual Vector2 GetForceVector(Vector2 hitPos, Vector3 sourcePos) {
        Vector2 res = forceVector;
        // Points x toward the side of the hit: with forceVector (1, 0.5), a hit left of the source
        // gives (-1, 0.5). Mathf.Sign returns 1 for zero, so a hit straight above the source
        // pushes right.
        res.x *= Mathf.Sign(hitPos.x - sourcePos.x);
        return res;
    }

    protected virtual bool IsCritical() {
        return critPRD.isProc;
    }
    
    protected virtual void AutoAttack() {
        if (FindTarget()) {
            Attack();
        }
    }
    
    protected virtual void ConfirmAttack() {
	    if (FindTarget()) {
		  	for (int i = 0; i < hitCount; i++) {
				var hit = hitDatas[i];
				ApplyDamage(hit.collider.gameObject, hit.point);
			}
	    }
    }

    protected virtual void PlaySwingSound() {
        if (swingSound != null && swingSound.Length > 0) {
            swingSound.PlayOneShot();
        }
    }

    protected virtual void PlayHitSound() {
        if (hitSound != null && hitSound.Length > 0) {
            hitSound.PlayOneShot();
        }
    }

    protected virtual void PlayCritSound() {
        if (critSound != null && critSound.Length > 0) {
            critSound.PlayOneShot();
        }
    }

    protected virtual void GenerateEffect(Vector2 hitPos) {
        if (hitEffect != null && hitEffect.Length > 0) {
            int rand = Random.Range(0, hitEffect.Length);
            var go = hitEffect[rand].Spawn(hitPos, hitEffect[rand].transform.localRotation);
            // Uses the integer value of the owner's facing as the x scale to orient the effect.
            go.transform.localScale = new Vector3((int)behavior.motion.direction, 1, 1);
        }
    }

    protected virtual void GenerateCritEffect(Vector2 hitPos) {
        // The shake runs even when no crit effect prefab is set.
        GameCamera.Instance.Shake(critShakeVector * critShake, 0.3f);
        if (critEffect != null && critEffect.Length > 0) {
            int rand = Random.Range(0, critEffect.Length);
            var eff = critEffect[rand].Spawn(hitPos);
            eff.transform.localScale = new Vector3((int)behavior.motion.direction, 1, 1);
        }
    }
	
    public virtual bool FindTarget(int layerMask) {
        // Overwrites hitCount on every call, so later reads of hitDatas see only this search.
        hitCount = Physics2D.LinecastNonAlloc(start.position, end.position, hitDatas, layerMask);
		return HaveTarget;
    }
	
	public bool FindTarget() {
		// Uses the owner's target filter as the layer mask.
		return FindTarget(behavior.targetFilter.value);
	}

    public virtual bool ApplyDamage(GameObject o, Vector2 hitPos, float scale, Vector3 sourcePos) {
        var targetable = o.GetComponent<Targetable>();
        var motion = o.GetComponent<Motion>();
        bool useForce = false;
        if (targetable) {
            if (targetable.IsDead) {
                return false;
            }
            // The crit roll comes before Hurt, so crit sound, effect and OnCritical run even when
            // Hurt returns false, for example on a dodge.
            bool crit = IsCritical();
            // Example: 25 damage with critDamage 2 deals 50 on a crit.
            float dmg = GetDamage(scale) * (crit ? behavior.stat.modified.critDamage : 1f);
            // Hurt's result decides the hit feedback, the OnAttack message and the knockback
            // below.
            useForce = targetable.Hurt(dmg, hitPos, behavior);
            if (useForce) {
                PlayHitSound();
                GenerateEffect(hitPos);
                var res = new Hit();
                res.target = targetable;
                res.damage = dmg;
                SendMessage("OnAttack", res, SendMessageOptions.DontRequireReceiver);
            }
            if (crit) {
                PlayCritSound();
                GenerateCritEffect(hitPos);
                SendMessage("OnCritical", SendMessageOptions.DontRequireReceiver);
            }
        }
        // Objects without a Targetable never get force, because useForce stays false.
        if (motion) {
            if (useForce) {
                motion.Throw(GetForceVector(hitPos, sourcePos) * GetForce());
            }
        }
        return useForce;
    }
    
    public bool ApplyDamage(GameObject o, Vector2 hitPos, float scale) {
        // Knockback direction is taken relative to this weapon's own position.
        return ApplyDamage(o, hitPos, scale, transform.position);
    }

    public bool ApplyDamage(GameObject o, Vector2 hitPos) {
        return ApplyDamage(o, hitPos, 1f);
    }

    public virtual void Attack() {
        // Any Stun component on the attacker cancels the attack.
        if (GetComponent<Stun>()) {
            return;
        }
        if (canAttackOnAir || behavior.motion.onGround) {
            if (CanAttack) {
                // Setting false loads the cooldown from the cd stat before the swing starts.
                CanAttack = false;
                PlaySwingSound();
                behavior.Attack();
                SendMessage("OnAttacking", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Ignores the cooldown and the ground check, but still needs the idle or walk animation, or
    /// air attack while airborne, and it reloads the cooldown.
    /// </summary>
    public virtual void ForceAttack() {
        if (GetComponent<Stun>()) {
            return;
        }
        if (behavior.CheckAnimation("idle") || behavior.CheckAnimation("walk")
            || (canAttackOnAir && !behavior.motion.onGround)) {
            CanAttack = false;
            PlaySwingSound();
            behavior.Attack();
            SendMessage("OnAttacking", SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual bool CanAttack {
        get {
            return cooldown <= 0f && (behavior.CheckAnimation("idle") || behavior.CheckAnimation("walk")
                                      || (canAttackOnAir && !behavior.motion.onGround));
        }
        protected set {
            // Setting true does nothing; only false starts a new cooldown.
            if (!value) {
                cooldown = behavior.stat.modified.cd;
            }
        }
    }
	
	public virtual bool isAttacking {
		get { return behavior.CheckAnimation("attack"); }
	}

    public virtual bool HaveTarget {
        // True when the last FindTarget found at least one hit.
        get { return hitCount > 0; }
    }
}
