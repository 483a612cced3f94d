/*
 * A buff that parents an effect to the object while active and spawns afterEffect when it ends. A
 * second Invulnerable on the same object destroys itself, giving the existing one the longer
 * duration and restarting it.
 */
using UnityEngine;

public class Invulnerable : Buff {

	public GameObject effect;
	public GameObject afterEffect;
	private GameObject _effect;

	void Awake() {
		Invulnerable[] buffs = GetComponents<Invulnerable>();
		if (buffs.Length > 1) {
			foreach (Invulnerable temp in buffs) {
				if (temp == this) {
					Destroy(temp);
					continue;
				}
				temp.duration = Mathf.Max(duration, temp.duration);
				temp.Reset();
			}
		}
	}

	protected override void ApplyOnStart() {
		if (effect) {
			_effect = effect.Spawn(transform.position);
			_effect.transform.parent = transform;
		}
	}

	public override void Dispose() {
		if (_effect != null) _effect.Recycle();
		if (afterEffect) {
			afterEffect.Spawn(transform.position);
		}
		base.Dispose();
	}
}
