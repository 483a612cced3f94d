using UnityEngine;

public class Poison : Buff {

	public GameObject poisonEffect;
	public float strength;
	private Targetable target;

	private GameObject _effect;
	private float timer;
	private Poison existing;

	/// <summary>
	/// Adding a second Poison destroys the new one and, when it goes at the end of the frame,
	/// extends the existing one to the longer duration, which the adder has set by then.
	/// </summary>
	void Awake() {
		Poison[] buffs = GetComponents<Poison>();
		foreach (Poison temp in buffs) {
			if (buffs.Length > 1) {
				if (temp == this) {
					Destroy(temp);
					continue;
				}
				existing = temp;
			}
		}
		DefaultBehavior behavior = GetComponent<DefaultBehavior>();
		// Poison needs a DefaultBehavior to find its target. Without one it removes itself.
		if (behavior == null) {
			Destroy(this);
			return;
		} else {
			target = behavior.target;
		}
		// The first tick comes after one second, and later ticks every half second.
		timer = 1;
	}

	void OnDestroy() {
		if (existing != null) {
			existing.duration = Mathf.Max(duration, existing.duration);
			existing.Reset();
		}
	}

	protected override void ApplyOnUpdate() {
		timer -= Time.deltaTime;
		if (timer <= 0) {
			ApplyDamage();
			timer = 0.5f;	// Magic number
		}
	}

	private void ApplyDamage() {
		if (target != null && ! target.IsDead) {
			// Each tick deals a fraction of current health, so the damage shrinks as health drops.
			// With strength 0.1 and 200 health, the tick deals 20.
			target.Hurt(target.CurrentHealth * strength, transform.position, (DefaultBehavior) source);
		}
	}

	protected override void ApplyOnStart() {
		_effect = poisonEffect.Spawn();
		_effect.transform.parent = transform;
		_effect.transform.localPosition = poisonEffect.transform.localPosition;
	}

	public override void Dispose() {
		_effect.Recycle();
		base.Dispose();
	}
}
