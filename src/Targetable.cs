/*
 * Health holder for anything that can be hit. Hurt applies dodge, invulnerability and resistance
 * before subtracting health and sending OnHit, and its bool tells attackers whether the hit
 * landed. Update regenerates while health is positive and calls Dead once it is not, and Dead
 * sends OnDead at the end of the frame. Awake sets health from the owner's modified health stat,
 * so behavior's stats must be ready by then.
 */
using UnityEngine;
using System.Collections;

public class Targetable : MonoBehaviour {
    protected DefaultBehavior behavior;
    protected SecureFloat health;
    protected bool isDead;

    public DefaultBehavior lastDmgSource { get; protected set; }

    /// <summary>
    /// Seconds left of post-hit invulnerability; started by Hurt from invulTime and counted down in
    /// Update.
    /// </summary>
    protected float _invulTime;
    protected float regenTime;
    public AudioClip[] hitSound;
    public AudioClip[] dodgeSound;
    public AudioClip[] deadSound;
    public GameObject[] hitEffect;
    public GameObject[] dodgeEffect;
    public float invulTime;
    private PRD _dodgePRD;

    /// <summary>
    /// Unlike the weapon's Hit, target here holds the attacker, taken from lastDmgSource.
    /// </summary>
    public struct Hit {
        public DefaultBehavior target;
        public float damage;
    }

    public event System.Action<float> onHeal;

    protected virtual void Awake() {
        behavior = GetComponent<DefaultBehavior>();
        UpdateHealth();
        isDead = false;
    }

    private PRD dodgePRD {
        get {
            if (_dodgePRD == null ||
                _dodgePRD.probability != Mathf.RoundToInt(behavior.stat.modified.dodge)) {
                _dodgePRD = new PRD(Mathf.RoundToInt(behavior.stat.modified.dodge));
            }
            return _dodgePRD;
        }
    }

    protected virtual void Update() {
        if (!isDead) {
            // Damage never ends life directly; a hit that takes health to zero or below is caught
            // here on the next Update.
            if ((float)health > 0) {
                Regenerate();
            }
            else {
                Dead();
            }
        }
        if (_invulTime > 0f) {
            _invulTime -= Time.deltaTime;
        }
    }
	
    protected void InvokeOnHeal(float amount) {
        if (onHeal != null) {
            onHeal(amount);
        }
    }

    protected virtual void PlayHitSound() {
        if (hitSound != null && hitSound.Length > 0) {
            hitSound.PlayOneShot();
        }
    }

    protected virtual void PlayDodgeSound()
    {
        if (dodgeSound != null && dodgeSound.Length > 0) {
            dodgeSound.PlayOneShot();
        }
    }
	
    protected virtual void PlayDeadSound()
    {
        if (deadSound != null && deadSound.Length > 0) {
            deadSound.PlayOneShot();
        }
    }
	
    protected virtual void GenerateHitEffect(Vector2 hitPos) {
        if (hitEffect != null && hitEffect.Length > 0) {
            int rand = Random.Range(0, hitEffect.Length);
            var go = hitEffect[rand].Spawn(hitPos);
            // Mirrors the effect when the hit is left of this object, then parents it here so it
            // follows.
            if ((hitPos.x - transform.position.x) < 0) {
                Vector3 scale = go.transform.localScale;
                scale.x = -1f;
                go.transform.localScale = scale;
            }
            go.transform.parent = transform;
        }
    }

    protected virtual void GenerateDodgeEffect() {
        if (dodgeEffect != null && dodgeEffect.Length > 0) {
            int rand = Random.Range(0, dodgeEffect.Length);
            dodgeEffect[rand].Spawn(transform.position);
        }
    }

    protected virtual void Regenerate() {
        if (behavior.stat.modified.regeneration > 0) {
            regenTime -= Time.deltaTime;
            if (regenTime <= 0f) {
                // Heals half the stat every half second, so regeneration is a rate per second: 4
                // heals 2 per tick. regenTime starts at 0, so the first heal comes at once.
                Heal(behavior.stat.modified.regeneration * 0.5f);
                regenTime = 0.5f;
            }
        }
    }

    protected virtual bool Dodge() {
        bool res = dodgePRD.isProc;
        if (res) {
            PlayDodgeSound();
            GenerateDodgeEffect();
            SendMessage("OnDodge", SendMessageOptions.DontRequireReceiver);
        }
        return res;
    }

    public virtual bool Hurt(float dmg, Vector2 hitPos) {
        if (Dodge()) {
            return false;
        }

        if (GetComponent<Invulnerable>()) {
            dmg = 0f;
        }

        // Inside the window damage is zeroed but the window is not extended; outside it the full
        // hit lands and opens a new window.
        if (_invulTime > 0f) {
            dmg = 0f;
        } else {
            _invulTime = invulTime;
        }
        // Example: 40 damage with resistance 0.25 removes 30 health.
        dmg *= 1f - behavior.stat.modified.resistance;
        health -= dmg;
        PlayHitSound();
        GenerateHitEffect(hitPos);
        behavior.Hurt();

        var res = new Hit();
        res.target = lastDmgSource;
        res.damage = dmg;

        SendMessage("OnHit", res, SendMessageOptions.DontRequireReceiver);

        // Returns true even when damage was zeroed, so attackers still play hit feedback and
        // knockback.
        return true;
    }
    
	public virtual bool Hurt(float dmg, Vector2 hitPos, DefaultBehavior source) {
        // Recorded before the virtual Hurt runs, so overrides and OnHit can read it.
        lastDmgSource = source;
        return Hurt(dmg, hitPos);
    }

    public virtual void Heal(float amount) {
        if (!isDead) {
            float oldHealth = health;
            // Clamped to 0..MaxHealth, and the reported amount becomes the real change: at 95 of
            // 100, healing 10 reports 5.
            health = (SecureFloat)Mathf.Clamp(health + amount, 0f, MaxHealth);
            amount = (float)health - oldHealth;
            InvokeOnHeal(amount);
            SendMessage("OnHeal", amount, SendMessageOptions.DontRequireReceiver);
        }
    }

	private IEnumerator _SendOnDeadMessage() {
		// Waiting for the end of the frame sends OnDead after this frame's other updates.
		yield return new WaitForEndOfFrame();
		SendMessage("OnDead", lastDmgSource, SendMessageOptions.DontRequireReceiver);
	}
	
	protected void SendOnDeadMessage() {
		StartCoroutine(_SendOnDeadMessage());
	}

	public virtual void Dead() {
        // Setting isDead first stops Update from calling Dead again.
        isDead = true;
        PlayDeadSound();
        behavior.Dead();
		SendOnDeadMessage();
    }

	public virtual void Dead(DefaultBehavior killer) {
        lastDmgSource = killer;
        Dead();
    }

    public virtual void UpdateHealth(float scale) {
        // Replaces the current health: scale 0.5 with a 200 health stat gives 100.
        health = MaxHealth * scale;
    }

    public virtual void UpdateHealth() {
        UpdateHealth(1f);
    }

    public bool IsDead {
        get {
            return isDead;
        }
    }

    public virtual float CurrentHealth {
        get {
            return health;
        }
    }

    public virtual float MaxHealth {
        get {
            return behavior.stat.modified.health;
        }
    }
}
