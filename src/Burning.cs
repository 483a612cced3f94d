/*
 * A Buff that deals damage over time and shows an effect parented to the character. Duplicate
 * Burning components merge into one.
 */
using UnityEngine;

/// <summary>
/// Burning buff or debuff
/// </summary>
public class Burning : Buff {
	public GameObject burningEffect;
	public float dot;
	
	private Targetable target;
	
	private GameObject _effect;
	private float burnTimer;

	/// <summary>
	/// When more than one Burning exists, this newcomer destroys itself, and each other Burning
	/// keeps the longer duration and restarts its timer. Without a DefaultBehavior, it also removes
	/// itself.
	/// </summary>
	private void Awake() {
		var burnings = GetComponents<Burning>();
		
		foreach (var burning in burnings) {
			if (burnings.Length > 1) {
				if (burning == this) {
					Destroy(burning);
				} 
				else {
					burning.duration = Mathf.Max(duration, burning.duration);
					burning.Reset();
				}
			}
		}
		
		var defaultBehavior = GetComponent<DefaultBehavior>();
		
		if (defaultBehavior == null) {
			Destroy(this);
		}
		else {
			target = defaultBehavior.target;
			burnTimer = 0.5f;
		}
	}

	/// <summary>
	/// Ticks every 0.5 s.
	/// </summary>
	protected override void ApplyOnUpdate() {
		burnTimer -= Time.deltaTime;
		
		if (burnTimer <= 0) {
			Burn();
			burnTimer = 0.5f;
		}
	}

	private void Burn() {
		if (target != null) {
			if (!target.IsDead) {
				// dot is per second, so dot 10 deals 5 per tick.
				target.Hurt(dot * 0.5f, transform.position, (DefaultBehavior) source);
			}
		}
	}

	protected override void ApplyOnStart () {
		_effect = burningEffect.Spawn<GameObject>();
		_effect.transform.parent = transform;
		_effect.transform.localPosition = burningEffect.transform.localPosition;
	}
	
	/// <summary>
	/// Recycles the effect spawned in ApplyOnStart before the base removal.
	/// </summary>
	public override void Dispose () {
		_effect.Recycle();
		base.Dispose();
	}
}
