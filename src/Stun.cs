/*
 * A buff that shows an optional effect while active and ends on death; a duplicate Stun destroys
 * itself and restarts the existing one with the longer duration.
 */
using UnityEngine;

public class Stun : Buff {

	public GameObject effect;

	private GameObject _effect;

	void Awake() {
		Stun[] buffs = GetComponents<Stun>();
		if (buffs.Length > 1) {
			foreach (Stun temp in buffs) {
				if (temp == this) {
					Destroy(temp);
					continue;
				}
				temp.duration = Mathf.Max(duration, temp.duration);
				temp.Reset();
			}
		}
	}

	void OnDead() {
		Dispose();
	}

	protected override void ApplyOnStart() {
		if (effect != null) {
			_effect = effect.Spawn(transform.position);
			_effect.transform.parent = transform;
		}
	}

	public override void Dispose() {
		_effect.Recycle();
		base.Dispose();
	}
}
